using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace AxiomScreensaver
{
    // Corner wordmark drawn over the screensaver as a blended,
    // textured quad. The text is rendered once into a bitmap
    // (outline + fill in the theme's colours) and uploaded as a
    // texture.
    internal sealed class Watermark
    {
        private const string Text = "brand.example";

        private readonly uint _tex;
        private readonly int _texW, _texH;

        public Watermark(string theme)
        {
            Color fill, outline;
            Palette(theme, out fill, out outline);

            using (Bitmap bmp = BuildBitmap(fill, outline))
            {
                _texW = bmp.Width;
                _texH = bmp.Height;
                _tex = Upload(bmp);
            }
        }

        // Place the wordmark in the lower-right corner. The screen
        // must be at least 2 px in each axis.
        public void Draw(int screenW, int screenH, float time)
        {
            // Below 2 px the corner gap leaves no usable area, and a zero size would make the
            // divisions that follow undefined.
            if (screenW < 2 || screenH < 2) return;

            // The wordmark is visible for 12 s, then disappears so the
            // screensaver plays unobstructed.
            if (time >= 12f) return;

            float pulse = (float)Math.Sin(time * 0.85);  // subtle size/alpha pulse
            float drift = (float)Math.Sin(time * 0.55);  // subtle vertical drift

            // Height is 3% of the screen, kept within 20 to 46 px. Example: at 1080 px that is
            // 32.4 px, scaled by up to ±3.5% by the pulse.
            float quadH = Clamp(screenH * 0.03f, 20f, 46f) * (1f + 0.035f * pulse);
            // Width follows the bitmap's aspect ratio so the glyphs are never stretched.
            float quadW = quadH * ((float)_texW / _texH);

            // Lower-right corner anchored with a gap that scales with
            // the screen, so the wordmark is fully inside the visual.
            float gap = Clamp(screenH * 0.028f, 14f, 40f);
            float rightPx = screenW - gap;
            // Adding to bottomPx moves the mark down in pixel space. The drift is at most 6% of
            // quadH, which is smaller than the minimum 14 px gap, so the mark stays on screen.
            float bottomPx = screenH - gap + drift * (quadH * 0.06f);
            float leftPx = rightPx - quadW;
            float topPx = bottomPx - quadH;

            // Pixel rect -> NDC (origin at bottom-left, y up).
            float x0 = leftPx / screenW * 2f - 1f;
            float x1 = rightPx / screenW * 2f - 1f;
            // Pixel y grows downward and NDC y grows upward, so the y axis is flipped here.
            float yTop = 1f - topPx / screenH * 2f;
            float yBot = 1f - bottomPx / screenH * 2f;

            // Envelope: full strength until 10.5 s, then a linear
            // fade-out to zero at 12 s.
            float env = time > 10.5f ? (12f - time) / 1.5f : 1f;
            // Alpha swings between 0.37 and 0.63 at full strength. The height uses the same
            // pulse, so the size and the opacity rise and fall together.
            float a = (0.5f + 0.13f * pulse) * env;

            // Stateless quad: unbind any leftover GLSL program and
            // explicitly set the colour.
            OpenGlFunctions.UseProgram(0);

            // Straight-alpha blending matches the non-premultiplied alpha that the Format32bppArgb
            // bitmap holds.
            OpenGlFunctions.glEnable(OpenGlFunctions.GL_BLEND);
            OpenGlFunctions.glBlendFunc(OpenGlFunctions.GL_SRC_ALPHA, OpenGlFunctions.GL_ONE_MINUS_SRC_ALPHA);

            OpenGlFunctions.glEnable(OpenGlFunctions.GL_TEXTURE_2D);
            OpenGlFunctions.glBindTexture(OpenGlFunctions.GL_TEXTURE_2D, _tex);
            // In MODULATE mode the texel colour is multiplied by glColor4f, so white RGB keeps the
            // bitmap's colours and only alpha is scaled.
            OpenGlFunctions.glTexEnvi(OpenGlFunctions.GL_TEXTURE_ENV, OpenGlFunctions.GL_TEXTURE_ENV_MODE, OpenGlFunctions.GL_MODULATE);
            // Alpha follows the fade/pulse; colour comes from the bitmap.
            OpenGlFunctions.glColor4f(1f, 1f, 1f, a);

            OpenGlFunctions.glBegin(OpenGlFunctions.GL_QUADS);
            // Texture row 0 is the bitmap's top row, as uploaded, so v=0 is paired with the top
            // edge and the text is not drawn upside down.
            OpenGlFunctions.glTexCoord2f(0, 0); OpenGlFunctions.glVertex2f(x0, yTop);
            OpenGlFunctions.glTexCoord2f(1, 0); OpenGlFunctions.glVertex2f(x1, yTop);
            OpenGlFunctions.glTexCoord2f(1, 1); OpenGlFunctions.glVertex2f(x1, yBot);
            OpenGlFunctions.glTexCoord2f(0, 1); OpenGlFunctions.glVertex2f(x0, yBot);
            OpenGlFunctions.glEnd();

            // Texturing and blending are switched off again so other drawing is not affected by
            // them.
            OpenGlFunctions.glDisable(OpenGlFunctions.GL_TEXTURE_2D);
            OpenGlFunctions.glDisable(OpenGlFunctions.GL_BLEND);
        }

        private static float Clamp(float v, float lo, float hi)
        { return v < lo ? lo : (v > hi ? hi : v); }

        /// <summary>
        /// Any unknown theme, including null, falls through to the default colours.
        /// </summary>
        private static void Palette(string theme, out Color fill, out Color outline)
        {
            switch (theme)
            {
                default:               fill = Color.FromArgb(235, 255, 208, 120); outline = Color.FromArgb(215, 10, 12, 40); break;
                case "axiom-root":     fill = Color.FromArgb(235, 120, 235, 200); outline = Color.FromArgb(215, 4, 30, 26);  break;
                case "axiom-fractal":  fill = Color.FromArgb(235, 222, 150, 255); outline = Color.FromArgb(215, 28, 6, 44);  break;
                case "axiom-vector":   fill = Color.FromArgb(235, 150, 212, 255); outline = Color.FromArgb(215, 10, 14, 22); break;
                case "axiom-topology": fill = Color.FromArgb(235, 250, 200, 120); outline = Color.FromArgb(215, 10, 20, 18); break;
                case "axiom-tensor":   fill = Color.FromArgb(235, 150, 224, 255); outline = Color.FromArgb(215, 12, 14, 46); break;
                case "axiom-absinthe": fill = Color.FromArgb(235, 150, 255, 110); outline = Color.FromArgb(215, 2, 22, 8);   break;
                case "axiom-lilith":   fill = Color.FromArgb(235, 255, 110, 105); outline = Color.FromArgb(215, 34, 0, 6);   break;
            }
        }

        // Build the text as a vector path, stroke it with the outline
        // colour, then fill the same path on top, so the glyphs read
        // as dark outline + coloured fill.
        private static Bitmap BuildBitmap(Color fill, Color outline)
        {
            using (Font font = new Font("Segoe UI", 72f, FontStyle.Bold, GraphicsUnit.Pixel))
            {
                SizeF m;
                // A 1x1 image exists only to get a Graphics object for measuring before the real
                // bitmap's size is known.
                using (Bitmap probe = new Bitmap(1, 1))
                using (Graphics pg = Graphics.FromImage(probe))
                {
                    pg.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                    m = pg.MeasureString(Text, font, PointF.Empty, StringFormat.GenericTypographic);
                }

                // Padding on each side covers the 7 px outline pen, which reaches 3.5 px beyond
                // the glyph edge, plus spare room for anti-aliasing, giving 13 px.
                int pad = 7 + 6;
                // Bitmap width is the measured text width plus padding on both sides. Example: a
                // 500.2 px measurement gives 501 + 26 = 527 px.
                int bw = (int)Math.Ceiling(m.Width) + pad * 2;
                int bh = (int)Math.Ceiling(m.Height) + pad * 2;

                Bitmap bmp = new Bitmap(bw, bh, PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(bmp))
                using (GraphicsPath path = new GraphicsPath())
                using (Pen stroke = new Pen(outline, 7f) { LineJoin = LineJoin.Round })
                using (SolidBrush fillBrush = new SolidBrush(fill))
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.Clear(Color.Transparent);

                    // The path uses the same GenericTypographic format as the measurement, so the
                    // glyphs fit the measured box.
                    path.AddString(Text, font.FontFamily, (int)FontStyle.Bold,
                                   72f, new PointF(pad, pad), StringFormat.GenericTypographic);
                    // Outline first: crisp uniform stroke.
                    g.DrawPath(stroke, path);
                    // Fill on top of the same geometry: anti-aliased fill.
                    g.FillPath(fillBrush, path);
                }
                // Ownership of the bitmap passes to the caller, which disposes it.
                return bmp;
            }
        }

        private static uint Upload(Bitmap bmp)
        {
            int w = bmp.Width, h = bmp.Height;
            BitmapData data = bmp.LockBits(
                new Rectangle(0, 0, w, h),
                ImageLockMode.ReadOnly,
                PixelFormat.Format32bppArgb);

            byte[] px = new byte[w * h * 4];
            // Copies w*h*4 bytes in one block, which is only valid when Stride equals w*4; that
            // holds for Format32bppArgb, whose rows are 4-byte pixels with no padding.
            Marshal.Copy(data.Scan0, px, 0, px.Length);
            bmp.UnlockBits(data);

            uint id = OpenGlFunctions.GenTexture();
            OpenGlFunctions.glBindTexture(OpenGlFunctions.GL_TEXTURE_2D, id);
            // Linear filtering smooths the texture when it is scaled down to the small on-screen
            // height.
            OpenGlFunctions.glTexParameteri(OpenGlFunctions.GL_TEXTURE_2D, OpenGlFunctions.GL_TEXTURE_MIN_FILTER, OpenGlFunctions.GL_LINEAR);
            OpenGlFunctions.glTexParameteri(OpenGlFunctions.GL_TEXTURE_2D, OpenGlFunctions.GL_TEXTURE_MAG_FILTER, OpenGlFunctions.GL_LINEAR);
            OpenGlFunctions.glTexParameteri(OpenGlFunctions.GL_TEXTURE_2D, OpenGlFunctions.GL_TEXTURE_WRAP_S, OpenGlFunctions.GL_CLAMP_TO_EDGE);
            OpenGlFunctions.glTexParameteri(OpenGlFunctions.GL_TEXTURE_2D, OpenGlFunctions.GL_TEXTURE_WRAP_T, OpenGlFunctions.GL_CLAMP_TO_EDGE);
            // GDI+ stores 32bpp ARGB pixels in memory as B,G,R,A, so the upload declares GL_BGRA
            // to keep red and blue from swapping.
            OpenGlFunctions.glTexImage2D(OpenGlFunctions.GL_TEXTURE_2D, 0, OpenGlFunctions.GL_RGBA,
                            w, h, 0, OpenGlFunctions.GL_BGRA, OpenGlFunctions.GL_UNSIGNED_BYTE, px);
            return id;
        }
    }
}
