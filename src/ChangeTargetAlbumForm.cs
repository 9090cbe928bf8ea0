/*
 * Dialog that shows a preview image and lets the user pick an upload album from the parent
 * BatchAddForm's albums and type a caption. When it closes with OK, the caller reads the choice
 * from the public comboBoxAlbums and textBoxCaption.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Facebook.Entity;

namespace Snap2Face
{
    /// <summary>
    /// Asks for the album to upload to, with the last one chosen preselected, and a caption.
    /// </summary>
    public class ChangeTargetAlbumForm : Form
    {
        private MainMenu mainMenu;
        private MenuItem menuItemOK;
        private MenuItem menuItemCancel;
        private PictureBox pictureBoxPreview;
        public ComboBox comboBoxAlbums;
        public TextBox textBoxCaption;

        public ChangeTargetAlbumForm(BatchAddForm inParentForm, string lastAlbumId, Bitmap preview)
        {
            InitializeComponent();
            foreach (Album a in inParentForm.albums)
            {
                comboBoxAlbums.Items.Add(a.Name);
                // Names are added in the same order as albums, so a selected index maps back to
                // the album at that position. If several albums share lastAlbumId, the last match
                // is the one selected.
                if (a.AlbumId == lastAlbumId) comboBoxAlbums.SelectedIndex = comboBoxAlbums.Items.Count - 1;
            }
            // When nothing matched, the first album is chosen. This requires albums to be
            // non-empty, since setting index 0 on an empty list throws.
            if (comboBoxAlbums.SelectedIndex < 0) comboBoxAlbums.SelectedIndex = 0;
            // The form takes ownership of the bitmap: OnClosed disposes it, so the caller must not
            // use it after the dialog closes.
            pictureBoxPreview.Image = preview;
        }

        private void InitializeComponent()
        {
            this.mainMenu = new MainMenu();
            this.menuItemOK = new MenuItem();
            this.menuItemCancel = new MenuItem();
            this.comboBoxAlbums = new ComboBox();
            this.textBoxCaption = new TextBox();
            this.pictureBoxPreview = new PictureBox();
            this.SuspendLayout();
            this.mainMenu.MenuItems.Add(this.menuItemOK);
            this.mainMenu.MenuItems.Add(this.menuItemCancel);
            this.menuItemOK.Text = "OK";
            this.menuItemOK.Click += new EventHandler(this.menuItemOK_Click);
            this.menuItemCancel.Text = "Cancel";
            this.menuItemCancel.Click += new EventHandler(this.menuItemCancel_Click);
            this.comboBoxAlbums.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxAlbums.Location = new Point(3, 3);
            this.comboBoxAlbums.Size = new Size(170, 22);
            this.textBoxCaption.Location = new Point(3, 30);
            this.textBoxCaption.Size = new Size(170, 22);
            this.textBoxCaption.Text = b.ab("QQBkAGQAIABwAGgAbwB0AG8AIABjAGEAcAB0AGkAbwBuACAAaABlAHIAZQA=");
            this.textBoxCaption.Enter += new EventHandler(this.textBoxCaption_Enter);
            this.pictureBoxPreview.Location = new Point(3, 57);
            this.pictureBoxPreview.Size = new Size(170, 120);
            this.pictureBoxPreview.SizeMode = PictureBoxSizeMode.Zoom;
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(176, 180);
            this.Controls.Add(this.comboBoxAlbums);
            this.Controls.Add(this.textBoxCaption);
            this.Controls.Add(this.pictureBoxPreview);
            this.Menu = this.mainMenu;
            this.Text = "Upload to album";
            this.ResumeLayout(false);
        }

        private void textBoxCaption_Enter(object sender, EventArgs e)
        {
            // Clears the box on entry only while it still holds the same text that
            // InitializeComponent put there, so text the user typed is kept when the box is
            // entered again.
            if (textBoxCaption.Text == b.ab("QQBkAGQAIABwAGgAbwB0AG8AIABjAGEAcAB0AGkAbwBuACAAaABlAHIAZQA=")) textBoxCaption.Text = "";
        }

        protected override void OnClosed(EventArgs e)
        {
            // The preview is read from the file being uploaded; disposing it lets the file go.
            if (pictureBoxPreview.Image != null) pictureBoxPreview.Image.Dispose();
            base.OnClosed(e);
        }

        private void menuItemOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        private void menuItemCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
