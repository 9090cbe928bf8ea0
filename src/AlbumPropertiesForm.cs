/*
 * Dialog that collects an album name and, when OK is chosen, creates the album at once through the
 * parent MainForm's FacebookService, then closes with OK. The caller reads the new album with
 * GetCreatedAlbum after the dialog returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Facebook.Entity;

namespace Snap2Face
{
    /// <summary>
    /// Asks for a new album's name; OK creates the album on the service.
    /// </summary>
    public class AlbumPropertiesForm : Form
    {
        private MainMenu mainMenu;
        private MenuItem menuItemOK;
        private MenuItem menuItemCancel;
        private Label labelName;
        private TextBox textBoxName;
        private MainForm parentForm;
        private Album createdAlbum = null;

        public AlbumPropertiesForm(MainForm inParentForm, Album album)
        {
            InitializeComponent();
            parentForm = inParentForm;
        }

        /// <summary>
        /// Returns null until OK has been chosen, and after Cancel it stays null.
        /// </summary>
        public Album GetCreatedAlbum()
        {
            return createdAlbum;
        }

        private void InitializeComponent()
        {
            this.mainMenu = new MainMenu();
            this.menuItemOK = new MenuItem();
            this.menuItemCancel = new MenuItem();
            this.labelName = new Label();
            this.textBoxName = new TextBox();
            this.SuspendLayout();
            this.mainMenu.MenuItems.Add(this.menuItemOK);
            this.mainMenu.MenuItems.Add(this.menuItemCancel);
            this.menuItemOK.Text = "OK";
            this.menuItemOK.Click += new EventHandler(this.menuItemOK_Click);
            this.menuItemCancel.Text = "Cancel";
            this.menuItemCancel.Click += new EventHandler(this.menuItemCancel_Click);
            this.labelName.Location = new Point(3, 3);
            this.labelName.Size = new Size(170, 20);
            this.labelName.Text = "Album name";
            this.textBoxName.Location = new Point(3, 25);
            this.textBoxName.Size = new Size(170, 22);
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(176, 180);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.textBoxName);
            this.Menu = this.mainMenu;
            this.Text = "New album";
            this.ResumeLayout(false);
        }

        private void menuItemOK_Click(object sender, EventArgs e)
        {
            // The service call runs on the UI thread before DialogResult is set, so the dialog
            // stays open until the call returns. If the call throws, DialogResult is never set and
            // createdAlbum keeps its earlier value.
            createdAlbum = parentForm.fs.CreateAlbum(textBoxName.Text);
            this.DialogResult = DialogResult.OK;
        }

        private void menuItemCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
