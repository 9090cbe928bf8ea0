/*
 * Displays one InboxMessage read-only: header rows for sender, recipient, time and subject, the
 * body in a scrolling text box, then each earlier message from im.pims as a header label plus an
 * italic text box. The constructor builds all of these controls at run time and stacks them by a
 * running Y position; ShortenString trims each header value to its label's pixel width. The menu
 * maps Back to OK and Delete to No, both of which close the form, and Reply to Yes, so the caller
 * tells the three actions apart by DialogResult. The three fonts belong to the form and are
 * released in Dispose.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
namespace Snap2Face
{
    public class MessageViewer : Form
    {
        private MainMenu mainMenu1;
        private MenuItem c_MenuOkay;
        private MenuItem c_MenuMenu;
        private MenuItem c_MenuReply;
        private MenuItem c_MenuDelete;
        private LinkLabel linkLabel1;
        /// <summary>
        /// Built with this form in the constructor and used to fit header text to a pixel width.
        /// </summary>
        private ShortenString ss;
        /// <summary>
        /// These fonts are created per instance and disposed together in Dispose.
        /// </summary>
        private Font font_bold;
        private Font font_regular;
        private Font font_italic;
        private InboxMessage im;
        private IContainer components = null;

        public bool result = false;
        public MessageViewer(InboxMessage im)
        {
            this.InitializeComponent();
            this.im = im;
            // Has to exist before the first Shorten call below.
            ss = new ShortenString(this);
            const float fontSize = 8.0f;
            font_bold = new Font(this.Font.Name, fontSize, FontStyle.Bold);
            font_regular = new Font(this.Font.Name, fontSize, FontStyle.Regular);
            font_italic = new Font(this.Font.Name, fontSize, FontStyle.Italic);

            // A shift amount of 0 or 1, so "x << density" doubles x on screens 480 or more pixels
            // wide.
            int density = (this.ClientSize.Width >= 480) ? 1 : 0;
            Label fromLabel = new Label();
            fromLabel.Text = b.ab("RgByAG8AbQA=");
            fromLabel.Font = font_bold;
            base.Controls.Add(fromLabel);

            // The caption column is 60 pixels wide (120 when doubled) and each row is 20 pixels
            // (40) tall.
            fromLabel.Size = new Size(60 << density, 0x14 << density);
            fromLabel.Location = new Point(5, 5);

            Label senderLabel = new Label();
            // The size is set before Shorten because Shorten takes Size.Width; at width 240 the
            // value label gets 240 - 60 - 20 = 160 pixels.
            senderLabel.Size = new Size(this.ClientSize.Width - fromLabel.Size.Width - (0x14 << density), 0x14 << density);
            senderLabel.Text = this.ss.Shorten(im.cim.from, senderLabel.Size.Width);
            senderLabel.Font = font_regular;
            base.Controls.Add(senderLabel);
            senderLabel.Location = new Point(fromLabel.Location.X + fromLabel.Size.Width, fromLabel.Location.Y);

            Label toLabel = new Label();
            toLabel.Text = b.ab("VABvAA==");
            toLabel.Font = font_bold;
            base.Controls.Add(toLabel);
            toLabel.Size = new Size(60 << density, 0x14 << density);
            // Each row's Y is the row above's Y plus its height, so with density 0 the rows sit at
            // 5, 25, 45, 65 and 85.
            toLabel.Location = new Point(fromLabel.Location.X, fromLabel.Location.Y + fromLabel.Size.Height);

            Label toLabel2 = new Label();
            toLabel2.Size = new Size(this.ClientSize.Width - toLabel.Size.Width - (0x14 << density), 0x14 << density);
            toLabel2.Text = this.ss.Shorten(im.cim.to, toLabel2.Size.Width);
            toLabel2.Font = font_regular;
            base.Controls.Add(toLabel2);
            toLabel2.Location = new Point(toLabel.Location.X + toLabel.Size.Width, toLabel.Location.Y);

            Label whenLabel = new Label();
            whenLabel.Text = b.ab("VwBoAGUAbgA=");
            whenLabel.Font = font_bold;
            base.Controls.Add(whenLabel);
            whenLabel.Size = new Size(60 << density, 0x14 << density);
            whenLabel.Location = new Point(fromLabel.Location.X, toLabel.Location.Y + toLabel.Size.Height);

            Label whenLabel2 = new Label();
            whenLabel2.Size = new Size(this.ClientSize.Width - whenLabel.Size.Width - (0x14 << density), 0x14 << density);
            whenLabel2.Text = this.ss.Shorten(im.cim.when, whenLabel2.Size.Width);
            whenLabel2.Font = font_regular;
            base.Controls.Add(whenLabel2);
            whenLabel2.Location = new Point(whenLabel.Location.X + whenLabel.Size.Width, whenLabel.Location.Y);
            
            Label subjectLabel = new Label();
            subjectLabel.Text = b.ab("UwB1AGIAagBlAGMAdAA=");
            subjectLabel.Font = font_bold;
            base.Controls.Add(subjectLabel);
            subjectLabel.Size = new Size(60 << density, 0x14 << density);
            subjectLabel.Location = new Point(fromLabel.Location.X, whenLabel.Location.Y + whenLabel.Size.Height);

            Label subjectLabel2 = new Label();
            subjectLabel2.Size = new Size(this.ClientSize.Width - subjectLabel.Size.Width - (0x14 << density), 0x14 << density);
            subjectLabel2.Text = this.ss.Shorten(im.subject, subjectLabel2.Size.Width);
            subjectLabel2.Font = font_regular;
            base.Controls.Add(subjectLabel2);
            subjectLabel2.Location = new Point(subjectLabel.Location.X + subjectLabel.Size.Width, subjectLabel.Location.Y);

            Label messageLabel = new Label();
            messageLabel.Text = b.ab("");
            messageLabel.Font = font_bold;
            base.Controls.Add(messageLabel);
            messageLabel.Size = new Size(60 << density, 0x14 << density);
            messageLabel.Location = new Point(fromLabel.Location.X, subjectLabel.Location.Y + subjectLabel.Size.Height);

            // A read-only multiline box with a vertical scroll bar, so a long body scrolls inside
            // a fixed height of 80 pixels (160 when doubled).
            TextBox messageLabel2 = new TextBox();
            messageLabel2.Text = im.messageBody;
            messageLabel2.Font = font_regular;
            messageLabel2.Multiline = true;
            messageLabel2.ScrollBars = ScrollBars.Vertical;
            base.Controls.Add(messageLabel2);
            
            messageLabel2.Size = new Size(this.ClientSize.Width - (0x23 << density), 0x50 << density);
            // Indented 10 pixels past the caption column; this offset is not doubled.
            messageLabel2.Location = new Point(fromLabel.Location.X + 10, messageLabel.Location.Y + messageLabel.Size.Height);
            messageLabel2.ReadOnly = true;
            
            // pos is the next free Y; everything added below is placed at pos and then advances it
            // by its own height.
            int pos = messageLabel2.Location.Y + messageLabel2.Size.Height;
            
            // The history section, with its separator, is added only when there are earlier
            // messages.
            if (im.pims.Count > 0)
            {
                Label separatorLabel = new Label();
                separatorLabel.Text = b.ab("");
                separatorLabel.Font = font_bold;
                base.Controls.Add(separatorLabel);
                separatorLabel.Size = new Size(this.ClientSize.Width - (0x23 << density), 0x14 << density);
                // Placed at the body's bottom edge, which is also the current pos, so advancing
                // pos by its height keeps the stack contiguous.
                separatorLabel.Location = new Point(fromLabel.Location.X, messageLabel2.Location.Y + messageLabel2.Size.Height);
                pos += separatorLabel.Size.Height;
                // Each earlier message takes a 20-pixel header label plus a 40-pixel italic box,
                // 60 pixels per entry at density 0. Content running past the 266-pixel client
                // height is reached through the form's AutoScroll.
                foreach (PrevInboxMessage pim in im.pims)
                {
                    Label senderNameTimeLabel = new Label();
                    senderNameTimeLabel.Text = pim.senderNameTime;
                    senderNameTimeLabel.Font = font_regular;
                    base.Controls.Add(senderNameTimeLabel);
                    senderNameTimeLabel.Size = new Size(this.ClientSize.Width - (0x23 << density), 0x14 << density);
                    senderNameTimeLabel.Location = new Point(fromLabel.Location.X + 10, pos);
                    pos += senderNameTimeLabel.Size.Height;

                    TextBox pmessageLabel2 = new TextBox();
                    pmessageLabel2.Text = pim.messageBody;
                    pmessageLabel2.Font = font_italic;
                    pmessageLabel2.Multiline = true;
                    pmessageLabel2.ScrollBars = ScrollBars.Vertical;
                    base.Controls.Add(pmessageLabel2);
                    pmessageLabel2.Size = new Size(this.ClientSize.Width - (0x23 << density), 0x28 << density);
                    pmessageLabel2.Location = new Point(fromLabel.Location.X + 10, pos);
                    pmessageLabel2.ReadOnly = true;
                    pos += pmessageLabel2.Size.Height;
                }
            }
        }

        /// <summary>
        /// The fonts are disposed only on an explicit Dispose (disposing true), after the base form
        /// has released its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            if (disposing)
            {
                font_bold.Dispose();
                font_regular.Dispose();
                font_italic.Dispose();
            }
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new MainMenu();
            this.c_MenuOkay = new MenuItem();
            this.c_MenuMenu = new MenuItem();
            this.c_MenuReply = new MenuItem();
            this.c_MenuDelete = new MenuItem();
            this.linkLabel1 = new LinkLabel();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.c_MenuOkay);
            this.mainMenu1.MenuItems.Add(this.c_MenuMenu);
            // 
            // c_MenuOkay
            // 
            this.c_MenuOkay.Text = b.ab("QgBhAGMAawA=");
            this.c_MenuOkay.Click += new EventHandler(this.c_MenuOkay_Click);
            // 
            // c_MenuMenu
            // 
            this.c_MenuMenu.MenuItems.Add(this.c_MenuReply);
            this.c_MenuMenu.MenuItems.Add(this.c_MenuDelete);
            this.c_MenuMenu.Text = b.ab("TQBlAG4AdQA=");
            // 
            // c_MenuReply
            // 
            this.c_MenuReply.Text = b.ab("UgBlAHAAbAB5AA==");
            this.c_MenuReply.Click += new EventHandler(this.c_MenuReply_Click);
            // 
            // c_MenuDelete
            // 
            this.c_MenuDelete.Text = b.ab("");
            this.c_MenuDelete.Click += new EventHandler(this.c_MenuDelete_Click);
            // 
            // linkLabel1
            // 
            this.linkLabel1.Location = new Point(0, 0);
            this.linkLabel1.Name = b.ab("");
            this.linkLabel1.Size = new Size(1, 1);
            this.linkLabel1.TabIndex = 0;
            // 
            // MessageViewer
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.AutoScroll = true;
            this.ClientSize = new Size(240, 266);
            this.Controls.Add(this.linkLabel1);
            this.Menu = this.mainMenu1;
            this.Name = b.ab("TQBlAHMAcwBhAGcAZQBWAGkAZQB3AGUAcgA=");
            this.Text = b.ab("UwBuAGEAcAAyAEYAYQBjAGUAIABbAEkAbgBiAG8AeABdAA==");
            this.ResumeLayout(false);
        }

        /// <summary>
        /// AutoScrollPosition reads back as a negative offset but is set with a positive one. Down:
        /// at offset 0 with a height of 266 the new position is 266 - 0 = 266, and the next press
        /// gives 266 - (-266) = 532. Up: from -532 the new position is 532 - 266 = 266, one page
        /// back.
        /// </summary>
        protected void KeyUpHandler(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Down)
            {
                this.AutoScrollPosition = new Point(0x00, base.ClientSize.Height - base.AutoScrollPosition.Y);
            }
            else if (e.KeyCode == Keys.Up)
            {
                this.AutoScrollPosition = new Point(0x00, -base.AutoScrollPosition.Y - base.ClientSize.Height);
            }
        }

        /// <summary>
        /// Back ends the dialog with OK.
        /// </summary>
        private void c_MenuOkay_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            base.Close();
        }

        /// <summary>
        /// Yes is the value that marks a reply request apart from the OK and No results.
        /// </summary>
        private void c_MenuReply_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Yes;
        }

        /// <summary>
        /// No marks a delete request, and the form closes.
        /// </summary>
        private void c_MenuDelete_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.No;
            base.Close();
        }
    }
}
