/*
 * Gives the saver one static entry point to OpenGL. Constants and direct imports cover the
 * window-context, texture and immediate-mode calls. The shader and uniform delegate fields stay
 * null until Load fills them, so a caller must create a context, make it current and only then
 * call Load. After that, every form in the process shares those delegates.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace AxiomScreensaver
{
    // The OpenGL calls the saver makes. What opengl32.dll exports
    // (OpenGL 1.1 and the wgl context calls) is imported under its
    // own name; later functions are loaded by Load once a context
    // is current and called through the PascalCase members.
    internal static class OpenGlFunctions
    {
        private const string Library = "opengl32.dll";

        /// <summary>
        /// Standard GL enum values. They are int constants while the imports take uint, which
        /// compiles without a cast only because a non-negative constant converts implicitly.
        /// </summary>
        public const int GL_QUADS = 0x0007;
        public const int GL_BLEND = 0x0BE2;
        public const int GL_SRC_ALPHA = 0x0302;
        public const int GL_ONE_MINUS_SRC_ALPHA = 0x0303;
        public const int GL_TEXTURE_2D = 0x0DE1;
        public const int GL_TEXTURE_ENV = 0x2300;
        public const int GL_TEXTURE_ENV_MODE = 0x2200;
        public const int GL_MODULATE = 0x2100;
        public const int GL_TEXTURE_MAG_FILTER = 0x2800;
        public const int GL_TEXTURE_MIN_FILTER = 0x2801;
        public const int GL_TEXTURE_WRAP_S = 0x2802;
        public const int GL_TEXTURE_WRAP_T = 0x2803;
        public const int GL_LINEAR = 0x2601;
        public const int GL_CLAMP_TO_EDGE = 0x812F;
        public const int GL_RGBA = 0x1908;
        public const int GL_BGRA = 0x80E1;
        public const int GL_UNSIGNED_BYTE = 0x1401;
        public const int GL_FRAGMENT_SHADER = 0x8B30;
        public const int GL_VERTEX_SHADER = 0x8B31;
        public const int GL_COMPILE_STATUS = 0x8B81;
        public const int GL_LINK_STATUS = 0x8B82;

        [DllImport(Library)] public static extern IntPtr wglCreateContext(IntPtr dc);
        [DllImport(Library)] public static extern bool wglMakeCurrent(IntPtr dc, IntPtr context);
        [DllImport(Library)] public static extern bool wglDeleteContext(IntPtr context);
        /// <summary>
        /// Private because only Get calls it. It answers only while a context is current and
        /// returns zero for a name that context does not provide.
        /// </summary>
        [DllImport(Library)] private static extern IntPtr wglGetProcAddress(string name);

        [DllImport(Library)] public static extern void glViewport(int x, int y, int width, int height);
        [DllImport(Library)] public static extern void glEnable(uint cap);
        [DllImport(Library)] public static extern void glDisable(uint cap);
        [DllImport(Library)] public static extern void glBlendFunc(uint sfactor, uint dfactor);
        /// <summary>
        /// Private because GenTexture is its only caller and always asks for exactly one name.
        /// </summary>
        [DllImport(Library)] private static extern void glGenTextures(int n, out uint textures);
        [DllImport(Library)] public static extern void glBindTexture(uint target, uint texture);
        [DllImport(Library)] public static extern void glTexParameteri(uint target, uint pname, int param);
        [DllImport(Library)] public static extern void glTexEnvi(uint target, uint pname, int param);
        /// <summary>
        /// The array goes to GL as a pointer to its first element and must hold width × height
        /// pixels of the given format. For example, 64 × 32 with GL_BGRA and GL_UNSIGNED_BYTE needs
        /// 64 × 32 × 4 = 8192 bytes, because 4-byte pixels leave no row padding at the default
        /// unpack alignment.
        /// </summary>
        [DllImport(Library)]
        public static extern void glTexImage2D(uint target, int level, int internalFormat, int width, int height,
                                               int border, uint format, uint type, byte[] pixels);
        [DllImport(Library)] public static extern void glColor4f(float r, float g, float b, float a);
        [DllImport(Library)] public static extern void glBegin(uint mode);
        [DllImport(Library)] public static extern void glEnd();
        [DllImport(Library)] public static extern void glTexCoord2f(float s, float t);
        [DllImport(Library)] public static extern void glVertex2f(float x, float y);

        /// <summary>
        /// Only reserves a texture name; the caller still binds it and uploads pixels.
        /// </summary>
        public static uint GenTexture()
        {
            uint id;
            glGenTextures(1, out id);
            return id;
        }

        /// <summary>
        /// Each delegate shape must match its GL signature, because GetDelegateForFunctionPointer
        /// trusts the type it is given.
        /// </summary>
        public delegate uint CreateCall();
        public delegate uint CreateShaderCall(uint type);
        public delegate void ObjectCall(uint id);
        public delegate void AttachShaderCall(uint program, uint shader);
        /// <summary>
        /// A null lengths array tells GL that each source string ends at its terminator.
        /// </summary>
        public delegate void ShaderSourceCall(uint shader, int count, string[] sources, int[] lengths);
        public delegate void GetivCall(uint id, uint pname, out int value);
        /// <summary>
        /// The StringBuilder is the output buffer and maxLength its size.
        /// </summary>
        public delegate void GetInfoLogCall(uint id, int maxLength, out int length, StringBuilder log);
        public delegate void BindAttribLocationCall(uint program, uint index, string name);
        public delegate int GetUniformLocationCall(uint program, string name);
        public delegate void Uniform1fCall(int location, float x);
        public delegate void Uniform2fCall(int location, float x, float y);
        public delegate void Uniform3fCall(int location, float x, float y, float z);

        /// <summary>
        /// Null until Load succeeds, so calling any of these earlier throws NullReferenceException.
        /// </summary>
        public static CreateShaderCall CreateShader;
        public static ShaderSourceCall ShaderSource;
        public static ObjectCall CompileShader;
        public static GetivCall GetShaderiv;
        public static GetInfoLogCall GetShaderInfoLog;
        public static CreateCall CreateProgram;
        public static AttachShaderCall AttachShader;
        public static BindAttribLocationCall BindAttribLocation;
        public static ObjectCall LinkProgram;
        public static GetivCall GetProgramiv;
        public static GetInfoLogCall GetProgramInfoLog;
        public static ObjectCall UseProgram;
        public static GetUniformLocationCall GetUniformLocation;
        public static Uniform1fCall Uniform1f;
        public static Uniform2fCall Uniform2f;
        public static Uniform3fCall Uniform3f;

        // Needs a current context; the functions are loaded once.
        public static void Load()
        {
            // UseProgram is set last, so it becomes non-null only after every Get has succeeded.
            // If one throws, the next Load resolves them all again instead of returning with some
            // still null.
            if (UseProgram != null) return;
            // Each Get throws EntryPointNotFoundException naming the function the context lacks,
            // and that ends Load at once.
            CreateShader = Get<CreateShaderCall>("glCreateShader");
            ShaderSource = Get<ShaderSourceCall>("glShaderSource");
            CompileShader = Get<ObjectCall>("glCompileShader");
            GetShaderiv = Get<GetivCall>("glGetShaderiv");
            GetShaderInfoLog = Get<GetInfoLogCall>("glGetShaderInfoLog");
            CreateProgram = Get<CreateCall>("glCreateProgram");
            AttachShader = Get<AttachShaderCall>("glAttachShader");
            BindAttribLocation = Get<BindAttribLocationCall>("glBindAttribLocation");
            LinkProgram = Get<ObjectCall>("glLinkProgram");
            GetProgramiv = Get<GetivCall>("glGetProgramiv");
            GetProgramInfoLog = Get<GetInfoLogCall>("glGetProgramInfoLog");
            GetUniformLocation = Get<GetUniformLocationCall>("glGetUniformLocation");
            Uniform1f = Get<Uniform1fCall>("glUniform1f");
            Uniform2f = Get<Uniform2fCall>("glUniform2f");
            Uniform3f = Get<Uniform3fCall>("glUniform3f");
            UseProgram = Get<ObjectCall>("glUseProgram");
        }

        private static T Get<T>(string name)
        {
            IntPtr address = wglGetProcAddress(name);
            // Turns a zero address into an exception rather than a delegate that would fail when
            // called.
            if (address == IntPtr.Zero) throw new EntryPointNotFoundException(name);
            return Marshal.GetDelegateForFunctionPointer<T>(address);
        }
    }
}
