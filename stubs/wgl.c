/* Stand-in for Windows' OpenGL context layer, for running the saver under Mono on Linux; not
 * part of the Windows build. It serves only the user32, gdi32 and opengl32 wgl* functions the
 * program calls, over Xlib and GLX. Under Mono a form's Handle is its X window id, so a device
 * context here is that window. Every gl* call goes on to Mesa's libGL, which this is linked with. */
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <GL/glx.h>

/* A connection of its own, beside the one Mono's WinForms draws with. */
static Display *display;

void *GetDC(void *window)
{
    if (!display) display = XOpenDisplay(NULL);
    return window;
}

int ReleaseDC(void *window, void *dc)
{
    return 1;
}

/* The window's own visual decides the format, so there is one format to choose. */
int ChoosePixelFormat(void *dc, const void *descriptor)
{
    return 1;
}

int SetPixelFormat(void *dc, int format, const void *descriptor)
{
    return 1;
}

void *wglCreateContext(void *dc)
{
    XWindowAttributes attributes;
    XVisualInfo wanted, *info;
    GLXContext context;
    int count;

    XGetWindowAttributes(display, (Window)dc, &attributes);
    wanted.visualid = XVisualIDFromVisual(attributes.visual);
    info = XGetVisualInfo(display, VisualIDMask, &wanted, &count);
    if (!info) return NULL;
    context = glXCreateContext(display, info, NULL, True);
    XFree(info);
    return context;
}

int wglMakeCurrent(void *dc, void *context)
{
    return glXMakeCurrent(display, (Window)dc, (GLXContext)context);
}

int wglDeleteContext(void *context)
{
    glXDestroyContext(display, (GLXContext)context);
    return 1;
}

void *wglGetProcAddress(const char *name)
{
    return (void *)glXGetProcAddress((const GLubyte *)name);
}

int SwapBuffers(void *dc)
{
    glXSwapBuffers(display, (Window)dc);
    return 1;
}
