/*
 * Paints every form derived from it with a vertical gradient from white at the top to the form's
 * BackColor at the bottom.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SelbeBex
{
    /// <summary>
    /// Form base dei dialoghi HERO: sfondo sfumato.
    /// </summary>
    public class BaseFormGradient : Form
    {
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // LinearGradientBrush throws on a zero-sized rectangle, as with a minimized form, so
            // the default background painting is used instead.
            if (ClientRectangle.Width <= 0 || ClientRectangle.Height <= 0) { base.OnPaintBackground(e); return; }
            using (LinearGradientBrush brush = new LinearGradientBrush(ClientRectangle, Color.White, BackColor, LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(brush, ClientRectangle);
            }
        }
    }
}
