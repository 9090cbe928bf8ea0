using System.Drawing;
using System.Windows.Forms;

namespace Snap2Face
{
    /// <summary>
    /// Cuts a text to fit a width in the form's font, ending it with "..." when it was cut.
    /// </summary>
    public class ShortenString
    {
        private Form form;

        public ShortenString(Form inForm)
        {
            form = inForm;
        }

        public string Shorten(string s, int width)
        {
            using (Graphics g = form.CreateGraphics())
            {
                if (g.MeasureString(s, form.Font).Width <= width) return s;
                while (s.Length > 0 && g.MeasureString(s + "...", form.Font).Width > width)
                {
                    s = s.Substring(0, s.Length - 1);
                }
                return s + "...";
            }
        }
    }
}
