using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Facebook.Entity;

namespace Snap2Face
{
    /// <summary>
    /// Lists the logged-in user's albums with their sizes, from the album cache that
    /// MainForm.LoadMyAlbums reads. Closing it only hides it.
    /// </summary>
    public class AlbumsListForm : Form
    {
        private MainForm parentForm;
        private ListBox listBoxAlbums;

        public AlbumsListForm(MainForm inParentForm)
        {
            parentForm = inParentForm;
            listBoxAlbums = new ListBox();
            listBoxAlbums.Dock = DockStyle.Fill;
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(176, 180);
            this.Controls.Add(listBoxAlbums);
            this.Text = "Albums";
        }

        /// <summary>
        /// Fills the list from the service (and saves that in the cache), or from the cache.
        /// </summary>
        public void RefreshAlbumList(bool fromService)
        {
            Collection<Album> albums;
            if (fromService)
            {
                albums = parentForm.fs.GetPhotoAlbums(parentForm.me.UserId);
                parentForm.SaveMyAlbums(albums);
            }
            else albums = parentForm.LoadMyAlbums();

            listBoxAlbums.Items.Clear();
            foreach (Album a in albums)
            {
                listBoxAlbums.Items.Add(a.Name + " (" + a.Size + ")");
            }
        }

        public void SaveUploadedAlbum(Album a)
        {
            SaveAlbum(a);
        }

        public void SaveCreatedAlbum(Album a)
        {
            SaveAlbum(a);
        }

        /// <summary>
        /// Puts the album in the cache in place of the one with its id, or at the end.
        /// </summary>
        private void SaveAlbum(Album a)
        {
            Collection<Album> albums = parentForm.LoadMyAlbums();
            int i = 0;
            while (i < albums.Count && albums[i].AlbumId != a.AlbumId) i++;
            if (i < albums.Count) albums[i] = a;
            else albums.Add(a);
            parentForm.SaveMyAlbums(albums);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            this.Hide();
        }
    }
}
