/*
 * Exercises AsyncAPIRequest one request type at a time over a service folder made fresh for each
 * test. A request names its APIReqType, its arguments and a typed delegate. Results arrive later
 * through the delegate, so each test connects, waits with Helpers.Pump, then checks the delegate's
 * values, the AarResult code or IsDone. Several photo and album requests end with a last delegate
 * call carrying null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using Facebook.Components;
using Facebook.Entity;
using Facebook.Types.Enums;
using Snap2Face;
using Xunit;

namespace Snap2Face.Tests
{
    /// <summary>
    /// Each service call through AsyncAPIRequest over the stand-in service.
    /// </summary>
    public class ServiceTests
    {
        /// <summary>
        /// Field initialisers run in order, so FACEBOOK_DIR names the new folder before the request
        /// object below is made.
        /// </summary>
        string dir = Helpers.NewService();
        AsyncAPIRequest aar = new AsyncAPIRequest(new FacebookService());

        void Connected()
        {
            AarResult result = null;
            aar.NewRequest(APIReqType.ConnectToFacebook, new ConnectToFacebookDelegate(ar => result = ar));
            Helpers.Pump(() => result != null);
            Assert.Equal(AarResultCode.Success, result.code);
        }

        [Fact]
        public void UserInfoOfTheLoggedInUserAndById()
        {
            Connected();
            List<User> users = new List<User>();
            // Without an id the signed-in user u1 (Ann) comes back; with "u3" that user (Lee)
            // comes back.
            aar.NewRequest(APIReqType.GetUserInfo, new GetUserInfoDelegate((u, ar) => users.Add(u)));
            Helpers.Pump(() => users.Count == 1);
            aar.NewRequest(APIReqType.GetUserInfo, "u3", new GetUserInfoDelegate((u, ar) => users.Add(u)));
            Helpers.Pump(() => users.Count == 2);
            Assert.Equal("Ann", users[0].FirstName);
            Assert.Equal("Lee", users[1].LastName);
            Assert.Equal(APIReqStatus.Done, aar.IsDone());
        }

        [Fact]
        public void LogOffEndsTheSessionSoAFailureReachesTheDelegate()
        {
            Connected();
            AarResult off = null;
            aar.NewRequest(APIReqType.LogOff, new LogOffDelegate(ar => off = ar));
            Helpers.Pump(() => off != null);
            Assert.Equal(AarResultCode.Success, off.code);

            AarResult failed = null;
            aar.NewRequest(APIReqType.GetNotifications, new GetNotificationsDelegate((n, ar) => failed = ar));
            // Waits for IsDone to leave Pending as well, since Failed is checked next.
            Helpers.Pump(() => failed != null && aar.IsDone() != APIReqStatus.Pending);
            Assert.Equal(AarResultCode.ExceptionFacebook, failed.code);
            Assert.Equal(APIReqStatus.Failed, aar.IsDone());
        }

        [Fact]
        public void Notifications()
        {
            Connected();
            Notifications notes = null;
            aar.NewRequest(APIReqType.GetNotifications, new GetNotificationsDelegate((n, ar) => notes = n));
            Helpers.Pump(() => notes != null);
            Assert.Equal("Bob poked you", notes.Items[0]);
        }

        [Fact]
        public void OneAlbumsPhotosAndAMissingAlbum()
        {
            Connected();
            Collection<Photo> photos = null;
            aar.NewRequest(APIReqType.GetPhotoAlbum, new GetPhotoAlbumDelegate((u, a, ps, ar) => photos = ps), "u1", "a1");
            Helpers.Pump(() => photos != null);
            Assert.Equal("a1_1", photos[0].PhotoId);

            AarResult missing = null;
            // An album id missing from the folder reaches the same delegate as ExceptionFacebook.
            aar.NewRequest(APIReqType.GetPhotoAlbum, new GetPhotoAlbumDelegate((u, a, ps, ar) => missing = ar), "u1", "zz");
            Helpers.Pump(() => missing != null);
            Assert.Equal(AarResultCode.ExceptionFacebook, missing.code);
        }

        [Fact]
        public void AlbumsOfSeveralUsersClosedByANullCall()
        {
            Connected();
            List<string> calls = new List<string>();
            // Each user gets one call with its album count (u1 has a1, u2 none), then a call with
            // a null user marks the end.
            aar.NewRequest(APIReqType.GetPhotoAlbums, new GetPhotoAlbumsDelegate((u, albums, ar) =>
                calls.Add(u == null ? "end" : u + ":" + albums.Count)), new Collection<string> { "u1", "u2" });
            Helpers.Pump(() => calls.Contains("end"));
            Assert.Equal(new[] { "u1:1", "u2:0", "end" }, calls);
        }

        List<string> GetPhotos(Action<GetPhotosDelegate> request)
        {
            List<string> calls = new List<string>();
            request(new GetPhotosDelegate((u, a, p, ar) =>
            {
                // The lock guards against calls from other threads. A null photo is the closing
                // call, and 80 is the width of a1_1.jpg from NewService.
                lock (calls) calls.Add(p == null ? "end" : a + ":" + p.PhotoId + ":" + p.PictureSmall.Width);
            }));
            Helpers.Pump(() => calls.Contains("end"));
            return calls;
        }

        [Fact]
        public void PhotosByAlbumByCoverByLinkAndOnePhoto()
        {
            Connected();
            Collection<Photo> ps = null;
            aar.NewRequest(APIReqType.GetPhotoAlbum, new GetPhotoAlbumDelegate((u, a, x, ar) => ps = x), "u1", "a1");
            Helpers.Pump(() => ps != null);

            Assert.Equal(new[] { "a1:a1_1:80", "end" },
                GetPhotos(d => aar.NewRequest(APIReqType.GetPhotos, d, "u1", "a1", ps, PictureSize.Small)));

            // By album cover, where only CoverPhotoId names the photo.
            Album cover = new Album { AlbumId = "a1", CoverPhotoId = "a1_1" };
            Assert.Equal(new[] { "a1:a1_1:80", "end" },
                GetPhotos(d => aar.NewRequest(APIReqType.GetPhotos, d, "u1", new Collection<Album> { cover }, PictureSize.Small)));

            // By URL alone, so album and photo id come back empty, giving "::80".
            Assert.Equal(new[] { "::80", "end" },
                GetPhotos(d => aar.NewRequest(APIReqType.GetPhotos, d, "u1", new Collection<Uri> { ps[0].PictureSmallUrl }, PictureSize.Small)));

            Assert.Equal(new[] { "a1:a1_1:80", "end" },
                GetPhotos(d => aar.NewRequest(APIReqType.GetPhotos, d, "u1", "a1", ps[0], PictureSize.Small)));
            // Two requests with identical arguments still get different keys.
            Assert.NotEqual(new GetPhotosRequest(null, "u1", "a1", ps, PictureSize.Small).key, new GetPhotosRequest(null, "u1", "a1", ps, PictureSize.Small).key);
        }

        [Fact]
        public void OneBigPhotoAsBytes()
        {
            Connected();
            byte[] data = null;
            // PictureBigUrl is a file URI whose LocalPath gives the file back for the byte
            // comparison.
            Photo p = new Photo { PhotoId = "a1_1", PictureBigUrl = new Uri(Path.Combine(dir, "albums", "a1", "a1_1.jpg")) };
            aar.NewRequest(APIReqType.GetPhotos, new GetBigPhotosDelegate((u, a, ph, bytes, ar) => data = bytes), "u1", "a1", p, PictureSize.Big);
            Helpers.Pump(() => data != null);
            Assert.Equal(File.ReadAllBytes(p.PictureBigUrl.LocalPath), data);
        }

        [Fact]
        public void DuplicatePhotoRequestsAreDroppedWhileTheFirstRuns()
        {
            Connected();
            Photo p = new Photo { PhotoId = "a1_1", PictureSmallUrl = new Uri(Path.Combine(dir, "albums", "a1", "a1_1.jpg")) };
            int calls = 0;
            ManualResetEvent release = new ManualResetEvent(false);
            // The delegate blocks until release is set. The waits below complete only if it runs
            // off this thread, since release is set from here.
            GetPhotosDelegate slow = (u, a, ph, ar) => { Interlocked.Increment(ref calls); release.WaitOne(); };
            Action[] twice = {
                () => aar.NewRequest(APIReqType.GetPhotos, slow, "u1", "a1", new Collection<Photo> { p }, PictureSize.Small),
                () => aar.NewRequest(APIReqType.GetPhotos, slow, "u1", "a1", p, PictureSize.Small) };
            // Run once with a collection of one photo and once with the photo alone.
            foreach (Action request in twice)
            {
                release.Reset();
                int before = calls;
                request();
                Helpers.Pump(() => calls == before + 1);
                // Sent while the first request is held inside its delegate.
                request();
                release.Set();
                // The first request alone gives two calls, the photo and the closing null. A
                // duplicate that ran would add two more, which the 300 ms wait gives time to show.
                Helpers.Pump(() => calls == before + 2 && aar.IsDone() == APIReqStatus.Done);
                Thread.Sleep(300);
                Assert.Equal(before + 2, calls);
            }
        }

        [Fact]
        public void FriendsInBatchesOneByOneWhereABatchComesBackShort()
        {
            List<string> ids = new List<string>();
            List<string> users = new List<string>();
            // Twelve friend ids, f10 to f21, with no user record for f12.
            for (int i = 10; i < 22; i++)
            {
                ids.Add("f" + i);
                if (i != 12) users.Add("f" + i + "|F|" + i);
            }
            File.WriteAllLines(Path.Combine(dir, "friends"), ids);
            File.WriteAllLines(Path.Combine(dir, "users"), users);
            Connected();
            Collection<User> friends = null;
            aar.NewRequest(APIReqType.GetFriends, new GetFriendsDelegate((us, ar) => friends = us));
            Helpers.Pump(() => friends != null);
            // The friend without a record is left out: 11 of 12.
            Assert.Equal(11, friends.Count);
            Assert.DoesNotContain(friends, u => u.UserId == "f12");
        }

        [Fact]
        public void UploadReportsTheIndexOfEachFileAndMinusOneOnFailure()
        {
            Connected();
            string a = Path.Combine(dir, "a.jpg"), c = Path.Combine(dir, "c.jpg");
            Helpers.Jpeg(a, 10, 10, System.Drawing.Color.Blue);
            Helpers.Jpeg(c, 10, 10, System.Drawing.Color.Green);
            Collection<FileInfo> files = new Collection<FileInfo> { new FileInfo(a), new FileInfo(c) };
            List<int> done = new List<int>();
            UploadPhotoDelegate upd = (al, i, ar) => done.Add(i);
            // a1 already holds a1_1. The delegate gets index 0 and then 1, and the second file
            // lands as a1_3 with its caption in a1_3.txt.
            aar.NewRequest(APIReqType.UploadPhoto, upd, new Album { AlbumId = "a1" }, files, "Sea");
            Helpers.Pump(() => done.Count == 2);
            Assert.Equal(new[] { 0, 1 }, done);
            Assert.Equal("Sea", File.ReadAllText(Path.Combine(dir, "albums", "a1", "a1_3.txt")));
            Assert.Equal(3, Directory.GetFiles(Path.Combine(dir, "albums", "a1"), "*.jpg").Length);

            aar.NewRequest(APIReqType.UploadPhoto, upd, new Album { AlbumId = "none" }, files, "");
            // An unknown album gives a single call with -1.
            Helpers.Pump(() => done.Count == 3);
            Assert.Equal(-1, done[2]);

            // A second upload asked for while the first runs leaves the first its album and callback.
            List<string> first = new List<string>(), second = new List<string>();
            ManualResetEvent secondDone = new ManualResetEvent(false);
            // The first callback waits up to 5 s for the second to report, so the second upload is
            // requested while the first is still running. Entries are album id plus index, as in
            // a10.
            aar.NewRequest(APIReqType.UploadPhoto, (al, i, ar) => { lock (first) first.Add(al.AlbumId + i); secondDone.WaitOne(5000); }, new Album { AlbumId = "a1" }, files, "");
            aar.NewRequest(APIReqType.UploadPhoto, (al, i, ar) => { lock (second) second.Add(al.AlbumId + i); secondDone.Set(); }, new Album { AlbumId = "none" }, files, "");
            Helpers.Pump(() => first.Count + second.Count == 3);
            // The first keeps a1 and both its calls; the second fails once on none.
            Assert.Equal(new[] { "a10", "a11" }, first);
            Assert.Equal(new[] { "none-1" }, second);
        }

        [Fact]
        public void SetStatusAndHasPermission()
        {
            Connected();
            string status = null;
            aar.NewRequest(APIReqType.SetStatus, "Out", new SetStatusDelegate((s, ar) => status = s));
            Helpers.Pump(() => status != null);
            // The status text is written to the folder's status file.
            Assert.Equal("Out", File.ReadAllText(Path.Combine(dir, "status")));

            List<bool> granted = new List<bool>();
            // photo_upload is in the permissions file and status_update is not, giving true then
            // false.
            aar.NewRequest(APIReqType.HasPermission, Extended_Permissions.photo_upload, new HasPermissionDelegate((g, ar) => granted.Add(g)));
            Helpers.Pump(() => granted.Count == 1);
            aar.NewRequest(APIReqType.HasPermission, Extended_Permissions.status_update, new HasPermissionDelegate((g, ar) => granted.Add(g)));
            Helpers.Pump(() => granted.Count == 2);
            Assert.Equal(new[] { true, false }, granted);
        }
    }
}
