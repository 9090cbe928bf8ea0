// Stand-in for Facebook's client library and its server: no such library or server can be had here.
// The "server" is a local folder that the setting FACEBOOK_DIR (an environment variable, default
// ./facebook) names; README.md shows how to fill it. Sign-in is a plain stand-in: ConnectToFacebook
// starts the session of the user whose id the file "session" holds.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Net;
using Facebook.Entity;
using Facebook.Exceptions;
using Facebook.Types.Enums;

namespace Facebook.Types.Enums
{
    public enum Extended_Permissions { photo_upload, status_update }
}

namespace Facebook.Exceptions
{
    public class FacebookException : Exception
    {
        public FacebookException(string message) : base(message) { }
    }
}

namespace Facebook.Entity
{
    public class User
    {
        public string UserId;
        public string FirstName;
        public string LastName;
    }

    public class Album
    {
        public string AlbumId;
        public string Name;
        public string OwnerUserId;
        public string CoverPhotoId;
        public int Size;
        public DateTime ModifiedDate;
    }

    public class Photo
    {
        public string PhotoId;
        public Uri PictureSmallUrl;
        public Uri PictureBigUrl;

        public Image PictureSmall { get { return Load(PictureSmallUrl); } }
        public Image PictureBig { get { return Load(PictureBigUrl); } }

        private static Image Load(Uri url)
        {
            return Image.FromStream(new MemoryStream(new WebClient().DownloadData(url)));
        }
    }

    public class Notifications
    {
        public Collection<string> Items;
    }
}

namespace Facebook.Components
{
    /// <summary>
    /// Folder layout: session (the id of the user who signs in); users (one "id|first name|last name"
    /// a line); friends (the signed-in user's friends' ids); permissions (granted permission names);
    /// notifications (one a line); status (written by SetStatus); albums/ID/album ("owner id|name")
    /// with the album's photos ID_N.jpg and their captions ID_N.txt.
    /// </summary>
    public class FacebookService
    {
        private string dir = Environment.GetEnvironmentVariable("FACEBOOK_DIR") ?? "facebook";
        private string uid;

        private string AlbumsDir { get { return Path.Combine(dir, "albums"); } }

        private string[] Lines(string name)
        {
            string path = Path.Combine(dir, name);
            if (!File.Exists(path)) return new string[0];
            return File.ReadAllLines(path);
        }

        private string Session()
        {
            if (uid == null) throw new FacebookException("No session: connect first");
            return uid;
        }

        public void ConnectToFacebook()
        {
            string[] session = Lines("session");
            if (session.Length == 0) throw new FacebookException("No user to sign in");
            uid = session[0].Trim();
        }

        public void LogOff()
        {
            Session();
            uid = null;
        }

        public User GetUserInfo()
        {
            Collection<User> us = GetUserInfo(Session());
            if (us.Count == 0) throw new FacebookException("Unknown user " + uid);
            return us[0];
        }

        public Collection<User> GetUserInfo(string id)
        {
            return GetFriends(new Collection<string>(new string[] { id }));
        }

        public Collection<string> GetFriendIds()
        {
            Session();
            return new Collection<string>(Lines("friends"));
        }

        public Collection<User> GetFriends(Collection<string> ids)
        {
            Session();
            Collection<User> us = new Collection<User>();
            foreach (string line in Lines("users"))
            {
                string[] parts = line.Split('|');
                if (parts.Length < 3 || !ids.Contains(parts[0])) continue;
                User u = new User();
                u.UserId = parts[0];
                u.FirstName = parts[1];
                u.LastName = parts[2];
                us.Add(u);
            }
            return us;
        }

        public Notifications GetNotifications()
        {
            Session();
            Notifications notes = new Notifications();
            notes.Items = new Collection<string>(Lines("notifications"));
            return notes;
        }

        public void SetStatus(string status)
        {
            Session();
            File.WriteAllText(Path.Combine(dir, "status"), status);
        }

        public bool HasPermission(Extended_Permissions perm)
        {
            Session();
            return Array.IndexOf(Lines("permissions"), perm.ToString()) >= 0;
        }

        public Collection<Album> GetPhotoAlbums(string owner)
        {
            Session();
            Collection<Album> albums = new Collection<Album>();
            if (!Directory.Exists(AlbumsDir)) return albums;
            string[] aids = Directory.GetDirectories(AlbumsDir);
            Array.Sort(aids);
            foreach (string aid in aids)
            {
                Album a = GetAlbum(Path.GetFileName(aid));
                if (a.OwnerUserId == owner) albums.Add(a);
            }
            return albums;
        }

        public Album CreateAlbum(string name)
        {
            string aid = DateTime.Now.Ticks.ToString();
            Directory.CreateDirectory(Path.Combine(AlbumsDir, aid));
            File.WriteAllText(Path.Combine(Path.Combine(AlbumsDir, aid), "album"), Session() + "|" + name);
            return GetAlbum(aid);
        }

        private Album GetAlbum(string aid)
        {
            string albumDir = Path.Combine(AlbumsDir, aid);
            string file = Path.Combine(albumDir, "album");
            if (!File.Exists(file)) throw new FacebookException("No album " + aid);
            string[] parts = File.ReadAllText(file).Trim().Split('|');
            string[] photos = PhotoFiles(albumDir);
            Album a = new Album();
            a.AlbumId = aid;
            a.OwnerUserId = parts[0];
            a.Name = parts.Length > 1 ? parts[1] : aid;
            a.Size = photos.Length;
            a.ModifiedDate = Directory.GetLastWriteTime(albumDir);
            if (photos.Length > 0) a.CoverPhotoId = Path.GetFileNameWithoutExtension(photos[0]);
            return a;
        }

        private static string[] PhotoFiles(string albumDir)
        {
            string[] photos = Directory.GetFiles(albumDir, "*.jpg");
            Array.Sort(photos);
            return photos;
        }

        private static Photo MakePhoto(string file)
        {
            Photo p = new Photo();
            p.PhotoId = Path.GetFileNameWithoutExtension(file);
            p.PictureSmallUrl = new Uri(Path.GetFullPath(file));
            p.PictureBigUrl = p.PictureSmallUrl;
            return p;
        }

        public Collection<Photo> GetPhotos(string aid)
        {
            Session();
            GetAlbum(aid);
            Collection<Photo> ps = new Collection<Photo>();
            foreach (string file in PhotoFiles(Path.Combine(AlbumsDir, aid))) ps.Add(MakePhoto(file));
            return ps;
        }

        public Collection<Photo> GetPhotos(Collection<string> photoIds)
        {
            Session();
            Collection<Photo> ps = new Collection<Photo>();
            foreach (string pid in photoIds)
            {
                if (pid == null || !Directory.Exists(AlbumsDir)) continue;
                foreach (string file in Directory.GetFiles(AlbumsDir, pid + ".jpg", SearchOption.AllDirectories)) ps.Add(MakePhoto(file));
            }
            return ps;
        }

        public void UploadPhoto(string aid, FileInfo f, string caption)
        {
            Session();
            string albumDir = Path.Combine(AlbumsDir, aid);
            string pid = aid + "_" + (GetAlbum(aid).Size + 1);
            f.CopyTo(Path.Combine(albumDir, pid + ".jpg"));
            File.WriteAllText(Path.Combine(albumDir, pid + ".txt"), caption);
        }
    }
}
