using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace AxiomScreensaver.Tests
{
    // Runs in Xvfb: every saver form draws into a real window, and
    // its frame is read back from the screen.
    public sealed class SaverTests
    {
        private static readonly Stopwatch Clock = Stopwatch.StartNew();

        [Fact]
        public void PrepareDropsPrecisionAndPrepareFragmentOffsetsEveryFragCoord()
        {
            string source = "\r\n#ifdef GL_FRAGMENT_PRECISION_HIGH\r\nprecision highp float;\r\n#else\r\n"
                            + "precision mediump float;\r\n#endif\r\n    precision highp float;\r\n"
                            + "uniform vec2 uRes;\r\n    void main(){ gl_FragColor = vec4(gl_FragCoord.xy / uRes, gl_FragCoord.z, 1.0); }";

            Assert.Equal("#version 120\n\nuniform vec2 uRes;\n"
                         + "    void main(){ gl_FragColor = vec4(gl_FragCoord.xy / uRes, gl_FragCoord.z, 1.0); }\n",
                         Shaders.Prepare(source));
            Assert.Equal("#version 120\nuniform vec2 uSpanOff;\n\nuniform vec2 uRes;\n"
                         + "    void main(){ gl_FragColor = vec4((gl_FragCoord + vec4(uSpanOff, 0.0, 0.0)).xy / uRes, "
                         + "(gl_FragCoord + vec4(uSpanOff, 0.0, 0.0)).z, 1.0); }\n",
                         Shaders.PrepareFragment(source));
        }

        [Fact]
        public void EveryThemeCompilesAndDrawsAPictureOfItsOwn()
        {
            string[] themes =
            {
                "axiom-pi", "axiom-root", "axiom-fractal", "axiom-vector", "axiom-topology",
                "axiom-tensor", "dark-fluid-rgb", "axiom-absinthe", "axiom-lilith"
            };
            Rectangle display = new Rectangle(0, 0, 160, 90);
            // At 13 s the wordmark is gone, so the colours are the shader's alone.
            int[][] frames = themes.Select(theme => Pixels(Frame(theme, display, display, 13f))).ToArray();

            for (int i = 0; i < themes.Length; i++)
            {
                Assert.True(frames[i].Distinct().Count() > 1, themes[i] + " draws one flat colour");
                for (int j = 0; j < i; j++)
                {
                    Assert.False(frames[i].SequenceEqual(frames[j]), themes[i] + " draws what " + themes[j] + " draws");
                }
            }
            // Fluid RGB's colours come only from the palette the host sets: without it, it is grey.
            Assert.Contains(frames[6], pixel =>
            {
                Color c = Color.FromArgb(pixel);
                return Math.Max(c.R, Math.Max(c.G, c.B)) - Math.Min(c.R, Math.Min(c.G, c.B)) > 32;
            });
        }

        [Fact]
        public void SpanningThemesShareOneCanvasAndTheOthersRepeatTheImage()
        {
            Rectangle canvas = new Rectangle(0, 0, 240, 160);
            Rectangle[] displays =
            {
                new Rectangle(0, 0, 120, 80), new Rectangle(120, 0, 120, 80),
                new Rectangle(0, 80, 120, 80), new Rectangle(120, 80, 120, 80)
            };

            // Each display of a spanning theme shows its own part of the canvas, as one
            // display over the whole canvas draws it.
            using (Bitmap whole = Frame("axiom-root", canvas, canvas, 13f))
            {
                foreach (Rectangle display in displays)
                {
                    Assert.Equal(Pixels(whole.Clone(display, whole.PixelFormat)),
                                 Pixels(Frame("axiom-root", display, canvas, 13f)));
                }
            }
            // Pi draws the whole image on every display.
            Assert.Equal(Pixels(Frame("axiom-pi", displays[0], canvas, 13f)),
                         Pixels(Frame("axiom-pi", displays[3], canvas, 13f)));
        }

        [Fact]
        public void WordmarkShowsInTheThemesColoursUntilTwelveSeconds()
        {
            Rectangle display = new Rectangle(0, 0, 320, 180);
            int[] shown = Pixels(Frame("axiom-pi", display, display, 1f));
            int[] gone = Pixels(Frame("axiom-pi", display, display, 13f));
            // Pi's fill colour at 1 s: alpha 235 times the pulse, over Pi's corner, which is
            // dark blue and still, so the frame at 13 s gives it.
            Color fill = Color.FromArgb(255, 208, 120);
            float alpha = 235f / 255f * (0.5f + 0.13f * (float)Math.Sin(0.85));
            int filled = 0;
            for (int y = display.Height - 36; y < display.Height - 10; y++)
            {
                for (int x = display.Width - 110; x < display.Width - 12; x++)
                {
                    Color now = Color.FromArgb(shown[y * display.Width + x]), under = Color.FromArgb(gone[y * display.Width + x]);
                    if (Math.Abs(now.R - (fill.R * alpha + under.R * (1 - alpha))) <= 3
                        && Math.Abs(now.G - (fill.G * alpha + under.G * (1 - alpha))) <= 3
                        && Math.Abs(now.B - (fill.B * alpha + under.B * (1 - alpha))) <= 3) filled++;
                    // Nothing gold is left there at 13 s.
                    Assert.True(under.B > under.R, "wordmark at 13 s");
                }
            }
            Assert.True(filled > 100, "wordmark fill pixels at 1 s: " + filled);
        }

        [Fact]
        public void KeyClickOrMouseMoveEndsTheSaverButAFewPixelsDoNot()
        {
            // The pointer comes to rest at 10,10 in the first window; 3 px on from there is still rest.
            Assert.False(Ends("mousemove --window {0} 10 10 mousemove --window {0} 13 13"));
            Assert.True(Ends("key --window {0} space"));
            Assert.True(Ends("click --window {0} 1"));
            Assert.True(Ends("mousemove --window {0} 13 13 mousemove --window {0} 40 13"));
        }

        [Fact]
        public void ConfigureShowsTheLabelOfTheThemeInTheFileNameAndPreviewEndsAtOnce()
        {
            string scr = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "Axiom Fractal.scr");
            Directory.CreateDirectory(Path.GetDirectoryName(scr));
            File.Copy(typeof(SaverForm).Assembly.Location, scr);

            using (Process preview = Process.Start("mono", "\"" + scr + "\" /p 0"))
            {
                Assert.True(preview.WaitForExit(20000), "/p 0 is still running");
            }
            using (Process configure = Process.Start("mono", "\"" + scr + "\" /c"))
            using (Process search = Process.Start("timeout", "20 xdotool search --sync --name ^Fractal$"))
            {
                search.WaitForExit();
                configure.Kill();
                Assert.Equal(0, search.ExitCode);
            }
        }

        // Shows one display's saver form, draws a frame at the given
        // seconds and reads it back from the screen.
        private static Bitmap Frame(string theme, Rectangle display, Rectangle canvas, float seconds)
        {
            using (SaverForm form = new SaverForm(theme, display, canvas, Clock))
            {
                form.Show();
                Application.DoEvents();
                form.DrawFrame(seconds);
                Bitmap shot = new Bitmap(display.Width, display.Height);
                using (Graphics screen = Graphics.FromImage(shot))
                {
                    screen.CopyFromScreen(display.Location, Point.Empty, display.Size);
                }
                return shot;
            }
        }

        // Runs the message loop of one saver form, sends it xdotool's
        // input and tells whether that ended the saver.
        private static bool Ends(string input)
        {
            Rectangle display = new Rectangle(0, 0, 160, 90);
            SaverForm form = new SaverForm("axiom-pi", display, display, Clock);
            bool ended = true;
            Timer send = new Timer { Interval = 500 };
            send.Tick += delegate { send.Stop(); Process.Start("xdotool", string.Format(input, form.Handle)).WaitForExit(); };
            Timer wait = new Timer { Interval = 3000 };
            wait.Tick += delegate { ended = false; Application.Exit(); };
            form.Show();
            send.Start();
            wait.Start();
            Application.Run();
            send.Dispose();
            wait.Dispose();
            return ended && form.IsDisposed;
        }

        private static int[] Pixels(Bitmap image)
        {
            using (image)
            {
                return Enumerable.Range(0, image.Width * image.Height)
                                 .Select(i => image.GetPixel(i % image.Width, i / image.Width).ToArgb()).ToArray();
            }
        }
    }
}
