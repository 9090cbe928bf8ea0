/*
 * Main window that, once loaded, chains three asynchronous requests (connect, fetch the signed-in
 * user, fetch friends), each started from the previous one's callback on the UI thread. Its menu
 * is enabled only after the last request succeeds. It also owns the FacebookService and
 * AsyncAPIRequest that the other forms use through public fields, and keeps a per-user XML album
 * cache that AlbumsListForm reads and writes through LoadMyAlbums and SaveMyAlbums.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.Win32;
using Facebook.Components;
using Facebook.Entity;

namespace Snap2Face
{
    /// <summary>
    /// The main window: connects to the service through AsyncAPIRequest (the session, then the
    /// logged-in user, then the friends) and opens the photo screens from its menu.
    /// </summary>
    public class MainForm : Form
    {
        public bool ppc = true;
        public float fontSize = 8.0f;
        public User currUser;
        /// <summary>
        /// Set by UserInfoReceived and used to build the album cache path, so the cache cannot be
        /// used while this is still null.
        /// </summary>
        public User me;
        public string appDir;
        public string cacheDir;
        public string ownerDir;
        public string userDir;
        public FacebookService fs;
        public AsyncAPIRequest aar;
        public Collection<User> friends;
        public AlbumsListForm alf;
        public WaitControl wc;
        private BatchAddForm batchAddForm;
        private MainMenu mainMenu;
        private MenuItem menuItemAddPhotos;
        private MenuItem menuItemAlbums;
        private Label labelUser;

        public MainForm()
        {
            InitializeComponent();

            // Cache paths are built under the executable's folder, but the directories are created
            // only when SaveMyAlbums first writes.
            appDir = AppDomain.CurrentDomain.BaseDirectory;
            cacheDir = Path.Combine(appDir, "Cache");
            ownerDir = Path.Combine(cacheDir, "Owners");
            userDir = Path.Combine(cacheDir, "Users");

            // The program's own key, which an installer makes on the device.
            Registry.LocalMachine.CreateSubKey(b.ab("UwBvAGYAdAB3AGEAcgBlAFwAUwBuAGEAcAAyAEYAYQBjAGUA")).Close();

            // Created once here and shared with the other forms through these public fields.
            fs = new FacebookService();
            aar = new AsyncAPIRequest(fs);
            alf = new AlbumsListForm(this);
        }

        private void InitializeComponent()
        {
            this.mainMenu = new MainMenu();
            this.menuItemAddPhotos = new MenuItem();
            this.menuItemAlbums = new MenuItem();
            this.labelUser = new Label();
            this.wc = new WaitControl();
            this.SuspendLayout();
            this.mainMenu.MenuItems.Add(this.menuItemAddPhotos);
            this.mainMenu.MenuItems.Add(this.menuItemAlbums);
            this.menuItemAddPhotos.Text = "Add photos";
            this.menuItemAddPhotos.Enabled = false;
            this.menuItemAddPhotos.Click += new EventHandler(this.menuItemAddPhotos_Click);
            this.menuItemAlbums.Text = "Albums";
            this.menuItemAlbums.Enabled = false;
            this.menuItemAlbums.Click += new EventHandler(this.menuItemAlbums_Click);
            this.labelUser.Location = new Point(3, 3);
            this.labelUser.Size = new Size(170, 40);
            this.wc.Location = new Point(13, 65);
            this.wc.Size = new Size(150, 50);
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.White;
            this.ClientSize = new Size(176, 180);
            this.Controls.Add(this.labelUser);
            this.Controls.Add(this.wc);
            this.Menu = this.mainMenu;
            this.Text = "Photos";
            this.Load += new EventHandler(this.MainForm_Load);
            this.ResumeLayout(false);
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            wc.Show("Connecting...");
            // The callback wraps Connected in Invoke so that it runs on the UI thread, where wc
            // and labelUser may be touched. Connected then starts the next request in the
            // sequence.
            aar.NewRequest(APIReqType.ConnectToFacebook, new ConnectToFacebookDelegate(ar => Invoke(new ConnectToFacebookDelegate(Connected), ar)));
        }

        private bool Failed(AarResult ar)
        {
            // Expects ar.exception to be non-null whenever the code is not Success.
            if (ar.code == AarResultCode.Success) return false;
            // The chain stops here: the message stays on screen and the menus stay disabled.
            wc.Show("Could not connect: " + ar.exception.Message);
            return true;
        }

        private void Connected(AarResult ar)
        {
            if (Failed(ar)) return;
            aar.NewRequest(APIReqType.GetUserInfo, new GetUserInfoDelegate((u, r) => Invoke(new GetUserInfoDelegate(UserInfoReceived), u, r)));
        }

        private void UserInfoReceived(User u, AarResult ar)
        {
            if (Failed(ar)) return;
            me = u;
            currUser = u;
            labelUser.Text = u.FirstName + " " + u.LastName;
            aar.NewRequest(APIReqType.GetFriends, new GetFriendsDelegate((us, r) => Invoke(new GetFriendsDelegate(FriendsReceived), us, r)));
        }

        private void FriendsReceived(Collection<User> us, AarResult ar)
        {
            if (Failed(ar)) return;
            friends = us;
            // For example, Ann Lee with 12 friends is shown as "Ann Lee, 12 friends".
            labelUser.Text += ", " + us.Count + " friends";
            // The menus are enabled only at this point, so the album and upload screens never open
            // before me and friends are set.
            wc.Hide("");
            menuItemAddPhotos.Enabled = true;
            menuItemAlbums.Enabled = true;
        }

        private string AlbumCacheFile
        {
            // For example, user id 42 gives <appDir>\Cache\Owners\42\albums.xml. Reading this
            // before me is set throws a NullReferenceException.
            get { return Path.Combine(Path.Combine(ownerDir, me.UserId), "albums.xml"); }
        }

        /// <summary>
        /// The logged-in user's albums from the album cache, fetched from the service when the
        /// cache has none.
        /// </summary>
        public Collection<Album> LoadMyAlbums()
        {
            // On a cache miss the albums are fetched synchronously on the calling thread and
            // written to disk, so the file is read back in every case. An existing cache file is
            // never refreshed here.
            if (!File.Exists(AlbumCacheFile)) SaveMyAlbums(fs.GetPhotoAlbums(me.UserId));
            using (Stream s = File.OpenRead(AlbumCacheFile))
            {
                // Each call returns a freshly deserialized collection, so callers may change it
                // freely; the cache changes only when they call SaveMyAlbums.
                return (Collection<Album>)new XmlSerializer(typeof(Collection<Album>)).Deserialize(s);
            }
        }

        public void SaveMyAlbums(Collection<Album> albums)
        {
            // Creates the owner's folder on the first save. File.Create then replaces any earlier
            // cache file.
            Directory.CreateDirectory(Path.GetDirectoryName(AlbumCacheFile));
            using (Stream s = File.Create(AlbumCacheFile))
            {
                new XmlSerializer(typeof(Collection<Album>)).Serialize(s, albums);
            }
        }

        private void menuItemAddPhotos_Click(object sender, EventArgs e)
        {
            // The batch form is created once and reused, so it keeps its state between openings.
            if (batchAddForm == null) batchAddForm = new BatchAddForm(this);
            batchAddForm.Show();
        }

        private void menuItemAlbums_Click(object sender, EventArgs e)
        {
            // Shows the cached list rather than a fresh fetch from the service.
            alf.RefreshAlbumList(false);
            alf.Show();
        }
    }
}
