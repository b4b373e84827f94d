// Stand-in for the DirectX drawing surface, which cannot be had here: it draws with GDI+ into an
// off-screen bitmap and copies the bitmap to the control when a frame ends.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Chart
{
    /// <summary>
    /// Draws the chart into an off-screen bitmap and copies it to the control.
    /// </summary>
    public class BufferedRenderEngine : GdiRenderEngine, IDisposable
    {
        private Control _control;
        internal Bitmap _bitmap;

        /// <summary>Initializes an engine for a control.</summary>
        public BufferedRenderEngine(Control control)
        {
            _control = control;
        }

        /// <summary>Starts a frame the size of the control, cleared to the colour when asked.</summary>
        public void BeginRendering(bool clear, Color backColor)
        {
            var size = _control.ClientSize;
            if (_bitmap == null || _bitmap.Size != size)
            {
                Dispose();
                _bitmap = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height));
            }
            Attach(Graphics.FromImage(_bitmap));
            if (clear)
                _grfx.Clear(backColor);
        }

        /// <summary>Ends the frame and copies it to the control.</summary>
        public void EndRendering()
        {
            _grfx.Dispose();
            using (var g = _control.CreateGraphics())
                g.DrawImage(_bitmap, 0, 0);
        }

        /// <summary>Turns anti-aliasing on or off.</summary>
        public void AntiAlias(bool on)
        {
            _grfx.SmoothingMode = on ? System.Drawing.Drawing2D.SmoothingMode.AntiAlias : System.Drawing.Drawing2D.SmoothingMode.None;
        }

        /// <summary>Frees the bitmap.</summary>
        public void Dispose()
        {
            if (_bitmap != null)
                _bitmap.Dispose();
            _bitmap = null;
        }
    }

    /// <summary>
    /// Helpers of the buffered engine.
    /// </summary>
    public static class DXRenderEngine
    {
        /// <summary>Draws a background image over w by h pixels as the layout says.</summary>
        public static void DrawImage(GdiRenderEngine engine, Image image, int w, int h, ImageLayout layout)
        {
            var g = engine._grfx;
            float k = Math.Min((float)w / image.Width, (float)h / image.Height);
            switch (layout)
            {
                case ImageLayout.Tile:
                    using (var brush = new TextureBrush(image))
                        g.FillRectangle(brush, 0, 0, w, h);
                    break;
                case ImageLayout.Center:
                    g.DrawImage(image, (w - image.Width) / 2, (h - image.Height) / 2, image.Width, image.Height);
                    break;
                case ImageLayout.Stretch:
                    g.DrawImage(image, 0, 0, w, h);
                    break;
                case ImageLayout.Zoom:
                    g.DrawImage(image, (w - image.Width * k) / 2, (h - image.Height * k) / 2, image.Width * k, image.Height * k);
                    break;
                default:
                    g.DrawImage(image, 0, 0, image.Width, image.Height);
                    break;
            }
        }
    }
}
