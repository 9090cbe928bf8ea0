using System;
using System.Drawing;
using System.Windows.Forms;

namespace Snap2Face
{
    /// <summary>
    /// Lays a form's items out in a grid inside Bounds, with a vertical scroll bar on the form.
    /// The arrow keys and clicks move currPhotoIndex; a click on the current item, or Enter,
    /// calls the click handler.
    /// </summary>
    public class PhotoPanelView : IMessageFilter
    {
        private const int GAP = 4;
        private const int WM_KEYDOWN = 0x100;

        public int currPhotoIndex = 0;

        private Form form;
        private Control[] header;
        private ShowThumbsDelegate showThumbs;
        private HighlightThumbDelegate highlightThumb;
        private ThumbClickDelegate thumbClick;
        private VScrollBar vs = new VScrollBar();
        private Size itemSize;
        private Rectangle bounds;
        private int count = 0;

        public PhotoPanelView(Form inForm, ShowThumbsDelegate std, HighlightThumbDelegate htd, ThumbClickDelegate tcd, Delegate d1, Delegate d2, NudgePhotoDelegate npd, Delegate d3, FormType ft, float fontSize)
        {
            form = inForm;
            showThumbs = std;
            highlightThumb = htd;
            thumbClick = tcd;
            header = new Control[form.Controls.Count];
            form.Controls.CopyTo(header, 0);
            vs.ValueChanged += new EventHandler(ScrollHandler);
            form.Controls.Add(vs);
            Application.AddMessageFilter(this);
        }

        public Rectangle Bounds
        {
            get { return bounds; }
            set
            {
                bounds = value;
                vs.Bounds = new Rectangle(bounds.Right - vs.Width, bounds.Y, vs.Width, bounds.Height);
            }
        }

        private int Columns
        {
            get { return Math.Max(1, (bounds.Width - vs.Width - GAP) / (itemSize.Width + GAP)); }
        }

        public void SetItemSize(Size s)
        {
            itemSize = s;
        }

        public Point GetPhotoLocation(int index)
        {
            return new Point(bounds.X + GAP + (index % Columns) * (itemSize.Width + GAP),
                bounds.Y + GAP + (index / Columns) * (itemSize.Height + GAP) - vs.Value);
        }

        /// <summary>
        /// Sets the scroll range for count items, back at the first one.
        /// </summary>
        public void UpdateVs(int n)
        {
            count = n;
            currPhotoIndex = 0;
            vs.Value = 0;
            vs.LargeChange = Math.Max(1, bounds.Height);
            vs.SmallChange = itemSize.Height + GAP;
            vs.Maximum = ((n + Columns - 1) / Columns) * (itemSize.Height + GAP) + GAP - 1;
            showThumbs();
            if (n > 0) highlightThumb();
        }

        /// <summary>
        /// Lays the items out again, then brings what lies above Bounds among the form's own
        /// controls (its header) back in front of them.
        /// </summary>
        private void ScrollHandler(object sender, EventArgs e)
        {
            showThumbs();
            foreach (Control c in header)
                if (c.Bottom <= bounds.Y) c.BringToFront();
        }

        private void Select(int index)
        {
            if (index < 0 || index >= count) return;
            currPhotoIndex = index;
            int top = (index / Columns) * (itemSize.Height + GAP);
            int bottom = top + itemSize.Height + 2 * GAP;
            if (top < vs.Value) vs.Value = top;
            else if (bottom > vs.Value + bounds.Height) vs.Value = Math.Min(vs.Maximum, bottom - bounds.Height);
            highlightThumb();
        }

        public void ClickHandler(object sender, EventArgs e)
        {
            Control c = (Control)sender;
            int column = (c.Left + c.Width / 2 - bounds.X - GAP) / (itemSize.Width + GAP);
            int row = (c.Top + c.Height / 2 - bounds.Y - GAP + vs.Value) / (itemSize.Height + GAP);
            int index = row * Columns + column;
            if (index == currPhotoIndex) thumbClick();
            else Select(index);
        }

        /// <summary>
        /// Takes the arrow keys and Enter while the form is active, before its controls move the
        /// focus with them.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg != WM_KEYDOWN || Form.ActiveForm != form) return false;
            Keys key = (Keys)(int)m.WParam & Keys.KeyCode;
            if (key == Keys.Left) Select(currPhotoIndex - 1);
            else if (key == Keys.Right) Select(currPhotoIndex + 1);
            else if (key == Keys.Up) Select(currPhotoIndex - Columns);
            else if (key == Keys.Down) Select(currPhotoIndex + Columns);
            else if (key == Keys.Enter && count > 0) thumbClick();
            else return false;
            return true;
        }
    }
}
