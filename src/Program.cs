using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace AxiomScreensaver
{
    internal static class Program
    {
        // Windows starts a screensaver with "/s" to run it, "/p NNN"
        // for the preview box, and "/c", "/c:NNN" or nothing to
        // configure it.
        [STAThread]
        private static void Main(string[] args)
        {
            string mode = args.Length > 0 ? args[0].ToLowerInvariant() : "";
            string theme = Shaders.ThemeFromExeName();
            if (mode.StartsWith("/p")) return;
            if (mode != "/s")
            {
                MessageBox.Show("This screensaver has no settings.", Shaders.ThemeLabel(theme));
                return;
            }

            Rectangle canvas = SystemInformation.VirtualScreen;
            Stopwatch clock = Stopwatch.StartNew();
            foreach (Screen screen in Screen.AllScreens)
            {
                new SaverForm(theme, screen.Bounds, canvas, clock).Show();
            }
            Application.Run();
        }
    }
}
