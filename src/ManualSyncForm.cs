/*
 * Shows a modal dialog that lists the Outlook contacts of the given session in a combo box and
 * reports which one the user picked. The constructor first runs InitializeComponent, then restyles
 * and repositions every control, doubling sizes on wide screens, and fills the combo from
 * session.Contacts.Items. The OK and Cancel menu items set DialogResult and close the form. After
 * ShowDialog returns, the caller reads GetResult, whose index follows the order in which the
 * contacts were enumerated.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;
using Facebook;
using Facebook.Entity;
namespace Snap2Face
{
    /// <summary>
    /// This dialog allows user to select a Facebook friend and sync with a Outlook Contact
    /// </summary>
    public class ManualSyncForm : Form
    {
        private MainMenu mainMenu1;
        private MenuItem menuItemOK;
        private MenuItem menuItemCancel;
        private Label label1;
        private Label label2;
        private ComboBox c_ContactsCombo;
        private Label label4;
        private Label label3;
        /// <summary>
        /// Base row height of 20 pixels; every use shifts it by density, so rows are 20 or 40
        /// pixels tall.
        /// </summary>
        int storedHeight = 0x14;
        private IContainer components = null;

        public ManualSyncForm(User u, OutlookSession session)
        {
            this.InitializeComponent();
            const float fontSize = 8.0f;
            // A shift amount, not a scale factor: 0 below a width of 480 and 1 at 480 or more, so
            // each "x << density" keeps x or doubles it (0x14 << 1 = 40).
            int density = (this.ClientSize.Width >= 480) ? 1 : 0;

            Font font_bold = new Font(this.Font.Name, fontSize, FontStyle.Bold);
            Font font_regular = new Font(this.Font.Name, fontSize, FontStyle.Regular);
            label3.Font = font_bold;
            label1.Font = font_regular;
            label2.Font = font_regular;
            label4.Font = font_regular;
            c_ContactsCombo.Font = font_regular;

            // Labels span the client width minus a right margin of 20 or 40 pixels; at the
            // designer width of 240 that gives 220.
            label3.Size = new Size(this.ClientSize.Width - (0x14 << density), storedHeight << density);
            label3.Location = new Point(3, 0x00 << density);
            label1.Size = new Size(this.ClientSize.Width - (0x14 << density), storedHeight << density);
            // Labels are stacked vertically: each Y is the previous label's bottom plus a gap. The
            // gaps (10, 30) are not shifted by density.
            label1.Location = new Point(0x00 << density, label3.Location.Y + label3.Size.Height + 0x0A);
            label1.Text = b.ab("RgBhAGMAZQBiAG8AbwBrACAARgByAGkAZQBuAGQAIAAiAA==") + u.FirstName + b.ab("IAA=") + u.LastName + b.ab("IgA=");
            label2.Size = new Size(this.ClientSize.Width - (0x14 << density), storedHeight << density);
            label2.Location = new Point(0x00 << density, label1.Location.Y + label1.Size.Height + 0x1E);
            label4.Size = new Size(0x5A << density, storedHeight << density);
            label4.Location = new Point(0x00 << density, label2.Location.Y + label2.Size.Height + 0x1E);
            // The combo fills what remains to the right of label4. At width 240 with density 0
            // that is 240 - 90 - 0 - 20 = 130 pixels, starting at X = 92, just past label4's
            // 90-pixel width.
            c_ContactsCombo.Size = new Size(((this.ClientSize.Width - label4.Size.Width) - label4.Location.X) - (0x14 << density), storedHeight << density);
            c_ContactsCombo.Location = new Point(0x5C << density, label4.Location.Y);
            // Items are added in enumeration order, so the selected index maps back to a position
            // in session.Contacts.Items only while that collection keeps the same order.
            foreach (Contact c in session.Contacts.Items)
            {
                c_ContactsCombo.Items.Add(c.FirstName + b.ab("IAA=") + c.LastName);
            }
            // With no contacts, nothing is selected and SelectedIndex stays -1.
            if (c_ContactsCombo.Items.Count > 0)
            {
                c_ContactsCombo.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Returns -1 when the combo is empty or nothing is selected; otherwise the index within
        /// the order the contacts were listed.
        /// </summary>
        public int GetResult()
        {
            return c_ContactsCombo.SelectedIndex;
        }

        private void MenuItemCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            base.Close();
        }

        private void MenuItemOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            base.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new MainMenu();
            this.menuItemOK = new MenuItem();
            this.menuItemCancel = new MenuItem();
            this.label1 = new Label();
            this.label2 = new Label();
            this.c_ContactsCombo = new ComboBox();
            this.label4 = new Label();
            this.label3 = new Label();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemOK);
            this.mainMenu1.MenuItems.Add(this.menuItemCancel);
            // 
            // menuItemOK
            // 
            this.menuItemOK.Text = b.ab("TwBLAA==");
            this.menuItemOK.Click += new EventHandler(this.MenuItemOK_Click);
            // 
            // menuItemCancel
            // 
            this.menuItemCancel.Text = b.ab("");
            this.menuItemCancel.Click += new EventHandler(this.MenuItemCancel_Click);
            // 
            // label1
            // 
            this.label1.Location = new Point(3, 42);
            this.label1.Name = b.ab("");
            this.label1.Size = new Size(234, 20);
            this.label1.Text = b.ab("RgBhAGMAZQBiAG8AbwBrACAARgByAGkAZQBuAGQAIAAtACAA");
            this.label1.TextAlign = ContentAlignment.TopCenter;
            // 
            // label2
            // 
            this.label2.Location = new Point(3, 74);
            this.label2.Name = b.ab("bABhAGIAZQBsAEMAbwByAHIAZQBzAHAAbwBuAGQAcwBUAG8A");
            this.label2.Size = new Size(234, 20);
            this.label2.Text = b.ab("");
            this.label2.TextAlign = ContentAlignment.TopCenter;
            // 
            // c_ContactsCombo
            // 
            this.c_ContactsCombo.BackColor = Color.Beige;
            this.c_ContactsCombo.Location = new Point(127, 110);
            this.c_ContactsCombo.Name = b.ab("YwBvAG0AYgBvAEIAbwB4AEMAbwBuAHQAYQBjAHQAcwA=");
            this.c_ContactsCombo.Size = new Size(110, 22);
            this.c_ContactsCombo.TabIndex = 4;
            // 
            // label4
            // 
            this.label4.Location = new Point(3, 110);
            this.label4.Name = b.ab("bABhAGIAZQBsAEMAbwBuAHQAYQBjAHQA");
            this.label4.Size = new Size(97, 20);
            this.label4.Text = b.ab("TwB1AHQAbABvAG8AawAgAEMAbwBuAHQAYQBjAHQA");
            this.label4.TextAlign = ContentAlignment.TopRight;
            // 
            // label3
            // 
            this.label3.Font = new Font(b.ab(""), 9F, FontStyle.Bold);
            this.label3.ForeColor = SystemColors.ActiveBorder;
            this.label3.Location = new Point(3, 0);
            this.label3.Name = b.ab("");
            this.label3.Size = new Size(177, 20);
            this.label3.Text = b.ab("");
            // 
            // ManualSyncForm
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(240, 268);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.c_ContactsCombo);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Menu = this.mainMenu1;
            this.Name = b.ab("");
            this.Text = b.ab("UwBuAGEAcAAyAEYAYQBjAGUAIABbAE0AYQBuAHUAYQBsACAAUwB5AG4AYwBdAA==");
            this.ResumeLayout(false);
        }
    }
}
