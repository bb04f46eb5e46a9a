/*
 * Covers one display with an OpenGL surface and animates the theme's fragment shader until the
 * user acts. Creating the handle sets the pixel format, then the context, function table, program
 * and wordmark, and starts the timer. Destroying the handle stops the timer before the context
 * goes. Every form runs on the one UI thread, so each frame first makes its own context current.
 * Input ends the whole message loop, not just this form.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace AxiomScreensaver
{
    // One display's window of the saver: borderless and top-most
    // over that display, with its own OpenGL context. On a frame
    // timer it draws the theme's shader on a quad that fills it,
    // then the wordmark. A key, a click or a real mouse move ends
    // the saver on every display.
    internal sealed class SaverForm : Form
    {
        // Pointer travel, in pixels, that still counts as resting.
        private const int MoveTolerance = 4;

        /// <summary>
        /// Flag bits of the Windows PIXELFORMATDESCRIPTOR, ORed into dwFlags.
        /// </summary>
        private const uint PFD_DOUBLEBUFFER = 0x01, PFD_DRAW_TO_WINDOW = 0x04, PFD_SUPPORT_OPENGL = 0x20;

        private readonly string _theme;
        private readonly Rectangle _display, _canvas;
        private readonly Stopwatch _clock;
        /// <summary>
        /// A WinForms timer, so ticks arrive on the UI thread that owns the context; 16 ms aims at
        /// about 60 frames a second.
        /// </summary>
        private readonly Timer _timer = new Timer { Interval = 16 };
        private IntPtr _dc, _context;
        private uint _program;
        private int _timeLocation;
        private Watermark _watermark;
        private Point? _mouseStart;

        // The clock is shared by all displays, so they animate as one.
        public SaverForm(string theme, Rectangle display, Rectangle canvas, Stopwatch clock)
        {
            _theme = theme;
            _display = display;
            _canvas = canvas;
            _clock = clock;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            Bounds = display;
            TopMost = true;
            ShowInTaskbar = false;
            BackColor = Color.Black;
            // Reads the shared stopwatch at each tick, so a frame's time does not depend on how
            // many ticks ran.
            _timer.Tick += delegate { DrawFrame((float)_clock.Elapsed.TotalSeconds); };
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The order below matters. A context can only be created once the DC has a pixel
            // format, Load and BuildProgram need that context current, and the timer starts last
            // so no tick draws before the program exists.
            _dc = GetDC(Handle);
            // Unset fields stay zero, so iPixelType is PFD_TYPE_RGBA and no depth or stencil bits
            // are requested.
            PixelFormatDescriptor format = new PixelFormatDescriptor
            {
                nSize = (ushort)Marshal.SizeOf(typeof(PixelFormatDescriptor)),
                nVersion = 1,
                dwFlags = PFD_DRAW_TO_WINDOW | PFD_SUPPORT_OPENGL | PFD_DOUBLEBUFFER,
                cColorBits = 32
            };
            SetPixelFormat(_dc, ChoosePixelFormat(_dc, ref format), ref format);
            _context = OpenGlFunctions.wglCreateContext(_dc);
            OpenGlFunctions.wglMakeCurrent(_dc, _context);
            OpenGlFunctions.Load();
            BuildProgram();
            _watermark = new Watermark(_theme);
            _timer.Start();
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Stops ticks first so no frame draws into a deleted context. The context is unbound
            // before it is deleted, and the DC is released last.
            _timer.Stop();
            OpenGlFunctions.wglMakeCurrent(IntPtr.Zero, IntPtr.Zero);
            OpenGlFunctions.wglDeleteContext(_context);
            ReleaseDC(Handle, _dc);
            base.OnHandleDestroyed(e);
        }

        // One frame, at the given seconds since the saver started.
        public void DrawFrame(float seconds)
        {
            int width = ClientSize.Width, height = ClientSize.Height;
            // Forms share one thread, so this context is made current before any GL call.
            OpenGlFunctions.wglMakeCurrent(_dc, _context);
            OpenGlFunctions.glViewport(0, 0, width, height);
            OpenGlFunctions.UseProgram(_program);
            OpenGlFunctions.Uniform1f(_timeLocation, seconds);
            // Four corners at ±1, in counterclockwise order, each fed to attribute 0, which
            // BuildProgram binds to aPos.
            OpenGlFunctions.glBegin(OpenGlFunctions.GL_QUADS);
            OpenGlFunctions.glVertex2f(-1f, -1f);
            OpenGlFunctions.glVertex2f(1f, -1f);
            OpenGlFunctions.glVertex2f(1f, 1f);
            OpenGlFunctions.glVertex2f(-1f, 1f);
            OpenGlFunctions.glEnd();
            // Drawn after the quad so the wordmark lies on top of the shader.
            _watermark.Draw(width, height, seconds);
            SwapBuffers(_dc);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Ends the message loop Main runs, closing every display's form.
            Application.Exit();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Application.Exit();
        }

        /// <summary>
        /// Example: resting at (10,10), a move to (13,13) is 3 px per axis and keeps the saver; a
        /// move to (15,10) is 5 px and ends it.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // The first move only tells where the pointer rests.
            if (_mouseStart == null) _mouseStart = e.Location;
            else if (Math.Abs(e.X - _mouseStart.Value.X) > MoveTolerance
                     || Math.Abs(e.Y - _mouseStart.Value.Y) > MoveTolerance) Application.Exit();
        }

        // Compiles and links the theme's shader and sets the uniforms
        // that stay the same in every frame.
        private void BuildProgram()
        {
            bool spans = Shaders.SpansMonitors(_theme);
            string fragment = Shaders.FragmentFor(_theme);
            _program = OpenGlFunctions.CreateProgram();
            OpenGlFunctions.AttachShader(_program, Compile(OpenGlFunctions.GL_VERTEX_SHADER, Shaders.VERT));
            // PrepareFragment also declares uSpanOff and adds it to each gl_FragCoord, so each
            // display samples its own place on the canvas. Prepare only adds the version line and
            // drops precision statements.
            OpenGlFunctions.AttachShader(_program, Compile(OpenGlFunctions.GL_FRAGMENT_SHADER,
                spans ? Shaders.PrepareFragment(fragment) : Shaders.Prepare(fragment)));
            // aPos is attribute 0, which glVertex2f sets.
            OpenGlFunctions.BindAttribLocation(_program, 0, "aPos");
            OpenGlFunctions.LinkProgram(_program);
            int linked;
            OpenGlFunctions.GetProgramiv(_program, OpenGlFunctions.GL_LINK_STATUS, out linked);
            // Throws with GL's log, so a bad shader stops OnHandleCreated before the timer starts.
            if (linked == 0)
                throw new InvalidOperationException("Shader link failed: " + InfoLog(_program, OpenGlFunctions.GetProgramInfoLog));

            // glUniform writes to the current program, so it is bound before any uniform is set.
            OpenGlFunctions.UseProgram(_program);
            _timeLocation = Uniform("uTime");
            if (spans)
            {
                // One canvas over all displays; GL counts y up from the canvas's lower edge.
                OpenGlFunctions.Uniform2f(Uniform("uRes"), _canvas.Width, _canvas.Height);
                // Example: on canvas 0,0,240,160 the lower-right display 120,80,120,80 gets (120,
                // 160−160 = 0), while the upper-right 120,0,120,80 gets (120, 160−80 = 80).
                OpenGlFunctions.Uniform2f(Uniform("uSpanOff"), _display.Left - _canvas.Left, _canvas.Bottom - _display.Bottom);
            }
            else
            {
                // Non-spanning themes size to their own display, so each display shows the whole
                // image.
                OpenGlFunctions.Uniform2f(Uniform("uRes"), _display.Width, _display.Height);
            }
            if (_theme == "dark-fluid-rgb")
            {
                // One fixed dark palette; uLsd 1 is the hue-cycling RGB variant.
                OpenGlFunctions.Uniform3f(Uniform("uDark"), 0.010f, 0.010f, 0.030f);
                OpenGlFunctions.Uniform3f(Uniform("uC1"), 0.090f, 0.040f, 0.220f);
                OpenGlFunctions.Uniform3f(Uniform("uC2"), 0.030f, 0.180f, 0.300f);
                OpenGlFunctions.Uniform3f(Uniform("uC3"), 0.550f, 0.300f, 0.850f);
                OpenGlFunctions.Uniform3f(Uniform("uC4"), 0.120f, 0.400f, 0.480f);
                OpenGlFunctions.Uniform1f(Uniform("uLsd"), 1f);
            }
        }

        /// <summary>
        /// GL returns -1 for a name the linked program lacks, and glUniform ignores -1, so a theme
        /// may omit any uniform.
        /// </summary>
        private int Uniform(string name)
        {
            return OpenGlFunctions.GetUniformLocation(_program, name);
        }

        private static uint Compile(uint type, string source)
        {
            uint shader = OpenGlFunctions.CreateShader(type);
            OpenGlFunctions.ShaderSource(shader, 1, new[] { source }, null);
            OpenGlFunctions.CompileShader(shader);
            int compiled;
            OpenGlFunctions.GetShaderiv(shader, OpenGlFunctions.GL_COMPILE_STATUS, out compiled);
            if (compiled == 0)
                throw new InvalidOperationException("Shader compile failed: " + InfoLog(shader, OpenGlFunctions.GetShaderInfoLog));
            return shader;
        }

        private static string InfoLog(uint id, OpenGlFunctions.GetInfoLogCall getInfoLog)
        {
            // The capacity is passed as the buffer size, so longer logs are cut at 4096
            // characters.
            StringBuilder log = new StringBuilder(4096);
            int length;
            getInfoLog(id, log.Capacity, out length, log);
            return log.ToString();
        }

        /// <summary>
        /// Mirrors PIXELFORMATDESCRIPTOR field for field: 2+2+4 bytes, twenty single bytes and
        /// three uints make 40 bytes, the value Marshal.SizeOf gives nSize.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct PixelFormatDescriptor
        {
            public ushort nSize, nVersion;
            public uint dwFlags;
            public byte iPixelType, cColorBits, cRedBits, cRedShift, cGreenBits, cGreenShift, cBlueBits, cBlueShift,
                        cAlphaBits, cAlphaShift, cAccumBits, cAccumRedBits, cAccumGreenBits, cAccumBlueBits,
                        cAccumAlphaBits, cDepthBits, cStencilBits, cAuxBuffers, iLayerType, bReserved;
            public uint dwLayerMask, dwVisibleMask, dwDamageMask;
        }

        [DllImport("user32.dll")] private static extern IntPtr GetDC(IntPtr window);
        [DllImport("user32.dll")] private static extern int ReleaseDC(IntPtr window, IntPtr dc);
        [DllImport("gdi32.dll")] private static extern int ChoosePixelFormat(IntPtr dc, ref PixelFormatDescriptor format);
        [DllImport("gdi32.dll")] private static extern bool SetPixelFormat(IntPtr dc, int format, ref PixelFormatDescriptor descriptor);
        [DllImport("gdi32.dll")] private static extern bool SwapBuffers(IntPtr dc);
    }
}
