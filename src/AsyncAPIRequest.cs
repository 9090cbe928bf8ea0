/*
 * Runs calls to a FacebookService on background threads and hands each result to a callback the
 * caller supplies. Every NewRequest overload waits until lockThread is true, then stores the
 * request type, parameters and callback in shared fields, clears the flag and starts a thread on
 * ProcessRequest. That thread copies the fields into locals and sets the flag again, so requests
 * are handed over one at a time. ProcessRequest dispatches on the type and reports success, or a
 * web, Facebook or abort error, through the matching callback. Photo requests go through the
 * locked gprs queue instead.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Drawing;
using System.IO;
using System.Net;
using System.Collections.ObjectModel;
using Facebook.Components;
using Facebook.Entity;
using Facebook.Exceptions;
using Facebook.Types.Enums;

namespace Snap2Face
{
    public class AsyncAPIRequest
    {
        /// <summary>
        /// Groups the HttpWebRequest of a RawHttp call with its response and response stream. The
        /// constructor also allocates a 4096-byte BufferRead.
        /// </summary>
        public class RequestState
        {
            const int BUFFER_SIZE = 4096;
            public byte[] BufferRead;
            public HttpWebRequest request;
            public HttpWebResponse response;
            public Stream streamResponse;
            public RequestState()
            {
                BufferRead = new byte[BUFFER_SIZE];
                request = null;
                streamResponse = null;
            }
        }
        /// <summary>
        /// Checked only by the single-photo overload that takes a GetPhotosDelegate, which counts
        /// the ByPhoto entries in gprs.
        /// </summary>
        private const int MAX_CALLS_PARALLEL = 3;                               //The max number of calls that are performed in parallel.
        /// <summary>
        /// Shared by every worker thread, and every API call in ProcessRequest goes through this
        /// one instance.
        /// </summary>
        private FacebookService fbService;
        private APIReqType currentReqType;
        /// <summary>
        /// Body of the latest RawHttp response, written by the worker before rawHttpCallback
        /// receives it.
        /// </summary>
        private string currentResponse;
        /// <summary>
        /// User ids for GetPhotoAlbums. The worker iterates this same collection instance, not a
        /// copy of it.
        /// </summary>
        private Collection<string> gfiUids;
        /// <summary>
        /// Holds pending and running photo requests. A request is removed once it finishes or
        /// fails. Each use locks it, since the workers remove requests while the caller adds them.
        /// </summary>
        private Collection<GetPhotosRequest> gprs;                              //The requests for getting album images.
        /// <summary>
        /// Files for UploadPhoto, uploaded in collection order, and the zero-based position of each
        /// is what upPCallback receives.
        /// </summary>
        private Collection<FileInfo> ufPs;
        /// <summary>
        /// This field and those down to currentPerm hold the latest request's parameters only until
        /// its worker copies them, after which a later NewRequest overwrites them.
        /// </summary>
        private string currentAid;
        private string currentUid;
        private string uphCaption;
        private Album uphAlb;
        private string currentMsg;
        private Extended_Permissions currentPerm;
        /// <summary>
        /// Status flags shared by all requests. StartThread clears all three whenever a thread
        /// starts, and whichever worker finishes sets one, so IsDone describes the most recent
        /// change rather than a particular request.
        /// </summary>
        private bool done = false;
        private bool failed = false;
        private bool aborted = false;
        /// <summary>
        /// Handoff flag between NewRequest and the worker thread. NewRequest sets it false before
        /// starting a thread, and ProcessRequest sets it true once it has copied the request's type,
        /// parameters and callbacks.
        /// A new request waits until then.
        /// </summary>
        private bool lockThread = true;
        #region Delegates
        /// <summary>
        /// One callback per request type, set by the matching NewRequest and copied by the worker
        /// before the handoff. Photo callbacks travel inside each GetPhotosRequest instead.
        /// </summary>
        private RawHttpDelegate rawHttpCallback;
        private ConnectToFacebookDelegate connectToFacebookCallback;
        private LogOffDelegate logOffCallback;
        private GetUserInfoDelegate getUserInfoCallback;
        private GetNotificationsDelegate getNotificationsCallback;
        private GetPhotoAlbumDelegate getPhotoAlbumCallback;
        private GetPhotoAlbumsDelegate getPhotoAlbumsCallback;
        private GetPhotosDelegate getPhotosCallback;
        private GetBigPhotosDelegate getBigPhotosCallback;
        private GetFriendsDelegate getFriendsCallback;
        private UploadPhotoDelegate upPCallback;
        private SetStatusDelegate ssCallback;
        private HasPermissionDelegate hasPermCallback;
        #endregion
        /// <summary>
        /// Only gprs is created here, and every other collection comes from a caller.
        /// </summary>
        public AsyncAPIRequest(FacebookService inFs)
        {
            fbService = inFs;
            gprs = new Collection<GetPhotosRequest>();
        }
        #region Blocking methods
        /// <summary>
        /// Raises a ThreadAbortException on t. If t is inside ProcessRequest, its abort handler
        /// reports ExceptionAbort to the request's callback and sets aborted.
        /// </summary>
        public void AbortReq(Thread t)
        {
            t.Abort();
        }
        /// <summary>
        /// done is tested first, so Done wins even when failed or aborted was also set by another
        /// thread. Before any request finishes, the result is Pending.
        /// </summary>
        public APIReqStatus IsDone()
        {
            if (done) { return APIReqStatus.Done; }
            if (failed || aborted) { return APIReqStatus.Failed; }
            return APIReqStatus.Pending;
        }
        #endregion
        #region Non-blocking methods
        /// <summary>
        /// Every non-photo overload keeps this order: wait for the flag, write the fields, clear
        /// the flag, then start the thread. Clearing the flag before StartRequestThread makes the
        /// next caller wait until this worker has copied the fields.
        /// </summary>
        public void NewRequest(APIReqType wrt, RawHttpDelegate rhd)
        {
            while (!lockThread) { Thread.Sleep(100); }          //Else the current thread might be aborted before passing the request information to the new thread.
            currentReqType = wrt;
            rawHttpCallback = rhd;
            lockThread = false;
            StartRequestThread();
        }
        public void NewRequest(APIReqType wrt, ConnectToFacebookDelegate cfd)
        {
            while (!lockThread) { Thread.Sleep(100); }          //Else the current thread might be aborted before passing the request information to the new thread.
            currentReqType = wrt;
            connectToFacebookCallback = cfd;
            lockThread = false;
            StartRequestThread();
        }
        public void NewRequest(APIReqType wrt, LogOffDelegate lod)
        {
            while (!lockThread) { Thread.Sleep(100); }          //Else the current thread might be aborted before passing the request information to the new thread.
            currentReqType = wrt;
            logOffCallback = lod;
            lockThread = false;
            StartRequestThread();
        }
        public void NewRequest(APIReqType wrt, GetUserInfoDelegate guid)
        {
            while (!lockThread) { Thread.Sleep(100); }          //Else the current thread might be aborted before passing the request information to the new thread.
            currentReqType = wrt;
            getUserInfoCallback = guid;
            // The shared fields hold only the latest request's parameters. The worker copies them
            // before the handoff.
            currentUid = null;              //Not passed a certain user Id => Get information from that user that is logged in.
            lockThread = false;
            StartRequestThread();
        }
        /// <summary>
        /// Even the logged-in user's own id goes through the id-based lookup, which returns a
        /// collection, and the worker keeps only its first element.
        /// </summary>
        public void NewRequest(APIReqType wrt, string id, GetUserInfoDelegate guid)
        {
            while (!lockThread) { Thread.Sleep(100); }          //Else the current thread might be aborted before passing the request information to the new thread.
            currentReqType = wrt;
            getUserInfoCallback = guid;
            currentUid = id;                //Get information for user with this id (can also be the current user).
            lockThread = false;
            StartRequestThread();
        }
        public void NewRequest(APIReqType wrt, GetNotificationsDelegate gnd)
        {
            while (!lockThread) { Thread.Sleep(100); }          //Else the current thread might be aborted before passing the request information to the new thread.
            currentReqType = wrt;
            getNotificationsCallback = gnd;
            lockThread = false;
            StartRequestThread();
        }
        /// <summary>
        /// albumId chooses the photos fetched. userId plays no part in the fetch and is only passed
        /// back to getPhotoAlbumCallback with the results.
        /// </summary>
        public void NewRequest(APIReqType wrt, GetPhotoAlbumDelegate gpad, string userId, string albumId)
        {
            while (!lockThread) { Thread.Sleep(100); }          //Else the current thread might be aborted before passing the request information to the new thread.
            currentReqType = wrt;
            getPhotoAlbumCallback = gpad;
            currentUid = userId;
            currentAid = albumId;
            lockThread = false;
            StartRequestThread();
        }
        /// <summary>
        /// The worker calls getPhotoAlbumsCallback once per id in order, then once more with a null
        /// id and null albums to mark the end. An empty collection gives only that final call.
        /// </summary>
        public void NewRequest(APIReqType wrt, GetPhotoAlbumsDelegate gpasd, Collection<string> userIds)
        {
            while (!lockThread) { Thread.Sleep(100); }          //Else the current thread might be aborted before passing the request information to the new thread.
            currentReqType = wrt;
            getPhotoAlbumsCallback = gpasd;
            gfiUids = userIds;
            lockThread = false;
            StartRequestThread();
        }
        /// <summary>
        /// A request whose album is already in gprs, running or waiting, is dropped with no
        /// callback. Here and in the photo overloads below, the callback is kept in the
        /// GetPhotosRequest rather than in a field.
        /// </summary>
        public void NewRequest(APIReqType wrt, GetPhotosDelegate gpd, string userId, string albumId, Collection<Photo> ps, PictureSize size)
        {
            while (!lockThread) { Thread.Sleep(100); }          //Else the current thread might be aborted before passing the request information to the new thread.
            currentReqType = wrt;
            lock (gprs) foreach (GetPhotosRequest gpr in gprs)  //Filter: Don't accept any new requests that are already executed
            {
                // The comparison uses gprAid alone, so an entry of any request type with the same
                // album id blocks this one.
                if (gpr.gprAid == albumId) { return; }
            }
            GetPhotosRequest r = new GetPhotosRequest(gpd, userId, albumId, ps, size);
            // The request is added before its thread starts, since the worker scans gprs for the
            // first request that has not started.
            lock (gprs) gprs.Add(r);
            lockThread = false;
            // The started thread is recorded on the request so the single-photo overload can abort
            // it later.
            Thread t = StartRequestThread();
            r.thread = t;
        }
        /// <summary>
        /// Unlike the album-id overload, this one and the URI overload make no duplicate check, so
        /// the same list can be queued more than once.
        /// </summary>
        public void NewRequest(APIReqType wrt, GetPhotosDelegate gpd, string userId, Collection<Album> albs, PictureSize size)
        {
            while (!lockThread) { Thread.Sleep(100); }          //Else the current thread might be aborted before passing the request information to the new thread.
            currentReqType = wrt;
            GetPhotosRequest r = new GetPhotosRequest(gpd, userId, albs, size);
            lock (gprs) gprs.Add(r);
            lockThread = false;
            Thread t = StartRequestThread();
            r.thread = t;
        }
        /// <summary>
        /// The worker turns each Uri into a Photo and sets its small or big URL according to size.
        /// </summary>
        public void NewRequest(APIReqType wrt, GetPhotosDelegate gpd, string userId, Collection<Uri> uris, PictureSize size)
        {
            while (!lockThread) { Thread.Sleep(100); }          //Else the current thread might be aborted before passing the request information to the new thread.
            currentReqType = wrt;
            GetPhotosRequest r = new GetPhotosRequest(gpd, userId, uris, size);
            lock (gprs) gprs.Add(r);
            lockThread = false;
            Thread t = StartRequestThread();
            r.thread = t;
        }
        /// <summary>
        /// cnt counts the ByPhoto entries in list order, and every entry after the third has its
        /// thread aborted. Because Add appends, with five queued the fourth and fifth, the newest,
        /// are the ones aborted. A matching PhotoId ends the scan at once with no callback, after
        /// any aborts already made.
        /// </summary>
        public void NewRequest(APIReqType wrt, GetPhotosDelegate gpd, string userId, string albumId, Photo p, PictureSize size)
        {
            while (!lockThread) { Thread.Sleep(100); }          //Else the current thread might be aborted before passing the request information to the new thread.
            int cnt = 0;
            currentReqType = wrt;
            lock (gprs) foreach (GetPhotosRequest gpr in gprs)  //Filter: Don't accept any new requests that are already executed
            {
                if (gpr.type == GetPhotosRequestType.ByPhoto)
                {
                    if (gpr.photo != null &&
                        gpr.photo.PhotoId == p.PhotoId)
                    {
                        return;                                 //There is already a similar request executed => Don't launch this one.
                    }
                    cnt++;
                    if (cnt > MAX_CALLS_PARALLEL)
                    {
                        // This aborts the thread started for that entry. A worker takes the first
                        // unstarted entry, so the thread may be running another request, and its
                        // abort handler reports on whatever it took.
                        AbortReq(gpr.thread);                   //The total number of running threads is already the max.  
                    }
                }
            }
            GetPhotosRequest r = new GetPhotosRequest(gpd, userId, albumId, p, size);
            lock (gprs) gprs.Add(r);
            lockThread = false;
            Thread t = StartRequestThread();
            r.thread = t;
        }
        /// <summary>
        /// Uses the same PhotoId duplicate filter as the overload above but puts no cap on running
        /// requests. For a Big size, the worker downloads the raw picture bytes.
        /// </summary>
        public void NewRequest(APIReqType wrt, GetBigPhotosDelegate gbpd, string userId, string albumId, Photo p, PictureSize size)
        {
            while (!lockThread) { Thread.Sleep(100); }          //Else the current thread might be aborted before passing the request information to the new thread.
            currentReqType = wrt;
            lock (gprs) foreach (GetPhotosRequest gpr in gprs)  //Filter: Don't accept any new requests that are already executed
            {
                if (gpr.type == GetPhotosRequestType.ByPhoto)
                {
                    if (gpr.photo != null &&
                        gpr.photo.PhotoId == p.PhotoId)
                    {
                        return;                                 //There is already a similar request executed => Don't launch this one.
                    }
                }
            }
            GetPhotosRequest r = new GetPhotosRequest(gbpd, userId, albumId, p, size);
            lock (gprs) gprs.Add(r);
            lockThread = false;
            Thread t = StartRequestThread();
            r.thread = t;
        }
        /// <summary>
        /// The worker gathers all friends in batches of 10 and hands them to the callback in one
        /// call.
        /// </summary>
        public void NewRequest(APIReqType wrt, GetFriendsDelegate gfd)
        {
            while (!lockThread) { Thread.Sleep(100); }          //Else the current thread might be aborted before passing the request information to the new thread.
            currentReqType = wrt;
            getFriendsCallback = gfd;
            lockThread = false;
            StartRequestThread();
        }
        /// <summary>
        /// Every file is uploaded to album a with the same caption.
        /// </summary>
        public void NewRequest(APIReqType wrt, UploadPhotoDelegate upd, Album a, Collection<FileInfo> f, string caption)
        {
            while (!lockThread) { Thread.Sleep(100); }          //Else the current thread might be aborted before passing the request information to the new thread.
            currentReqType = wrt;
            upPCallback = upd;
            uphAlb = a;
            uphCaption = caption;
            ufPs = f;
            lockThread = false;
            StartRequestThread();
        }
        /// <summary>
        /// msg is handed back to ssCallback on success and null is handed back on any caught
        /// failure.
        /// </summary>
        public void NewRequest(APIReqType wrt, string msg, SetStatusDelegate ssd)
        {
            while (!lockThread) { Thread.Sleep(100); }          //Else the current thread might be aborted before passing the request information to the new thread.
            currentReqType = wrt;
            currentMsg = msg;
            ssCallback = ssd;
            lockThread = false;
            StartRequestThread();
        }
        /// <summary>
        /// On any caught error hasPermCallback receives false, so false alone does not tell a
        /// missing permission apart from a failed call.
        /// </summary>
        public void NewRequest(APIReqType wrt, Extended_Permissions perm, HasPermissionDelegate hpd)
        {
            while (!lockThread) { Thread.Sleep(100); }          //Else the current thread might be aborted before passing the request information to the new thread.
            currentReqType = wrt;
            currentPerm = perm;
            hasPermCallback = hpd;
            lockThread = false;
            StartRequestThread();
        }
        #endregion
        #region Private methods
        /// <summary>
        /// All requests run at BelowNormal priority.
        /// </summary>
        private Thread StartRequestThread()
        {
            return StartThread(ThreadPriority.BelowNormal);
        }
        /// <summary>
        /// Clearing the flags here means a new request hides an unfinished earlier request's
        /// outcome from IsDone. IsBackground keeps these threads from holding the process open at
        /// exit.
        /// </summary>
        private Thread StartThread(ThreadPriority Priority)
        {
            done = false;
            failed = false;
            aborted = false;
            Thread t = new Thread(new ThreadStart(ProcessRequest));
            t.IsBackground = true;
            t.Priority = Priority;
            t.Start();
            return t;
        }
        /// <summary>
        /// Runs on the worker thread. It snapshots the shared fields, releases lockThread, performs
        /// one request synchronously and invokes the callback on this same thread, not the UI
        /// thread. Exceptions other than WebException, FacebookException and ThreadAbortException
        /// are not caught here.
        /// </summary>
        private void ProcessRequest()
        {
            // The type, parameters and callbacks are copied before lockThread is released, because
            // the next NewRequest may overwrite the fields as soon as the flag is set. The locals
            // shadow the fields.
            APIReqType currReqType = currentReqType;
            string currentUid = this.currentUid, currentAid = this.currentAid, currentMsg = this.currentMsg;
            Extended_Permissions currentPerm = this.currentPerm;
            Collection<string> gfiUids = this.gfiUids;
            RawHttpDelegate rawHttpCallback = this.rawHttpCallback;
            ConnectToFacebookDelegate connectToFacebookCallback = this.connectToFacebookCallback;
            LogOffDelegate logOffCallback = this.logOffCallback;
            GetUserInfoDelegate getUserInfoCallback = this.getUserInfoCallback;
            GetNotificationsDelegate getNotificationsCallback = this.getNotificationsCallback;
            GetPhotoAlbumDelegate getPhotoAlbumCallback = this.getPhotoAlbumCallback;
            GetPhotoAlbumsDelegate getPhotoAlbumsCallback = this.getPhotoAlbumsCallback;
            GetFriendsDelegate getFriendsCallback = this.getFriendsCallback;
            UploadPhotoDelegate upPCallback = this.upPCallback;
            SetStatusDelegate ssCallback = this.ssCallback;
            HasPermissionDelegate hasPermCallback = this.hasPermCallback;
            //Create the web request.
            HttpWebRequest httpWebRequest;
            // An empty placeholder, so the catch handlers can read gpr.type even when no photo
            // request has been taken.
            GetPhotosRequest gpr = new GetPhotosRequest();
            // These name the user id being processed, so a failing GetPhotoAlbums call reports
            // that id.
            Collection<string> gfupUids = null;
            int gfupIdx = 0;
            // Set before the album fetch, so the catch handlers can pass back the album and user
            // of the failed call.
            string gpaUid = null;
            string gpaAid = null;
            // These locals shadow the fields, so a later NewRequest cannot change the files, album
            // or caption mid-upload.
            Collection<FileInfo> uphFs = ufPs;
            string uphCaption = this.uphCaption;
            Album uphAlb = this.uphAlb;
            // From here the next NewRequest may overwrite the fields, so everything this thread
            // needs has already been copied above.
            lockThread = true;
            try
            {
                //Fetch image and name from the web.
                if (currReqType == APIReqType.RawHttp)
                {
                    httpWebRequest = (HttpWebRequest)(HttpWebRequest.Create(b.ab(@"aAB0AHQAcAA6AC8ALwB3AHcAdwAuAGYAYQBrAGUALgBjAG8AbQA=")));
                    // The response is read fully and synchronously on this thread, and the reader
                    // and response are closed before the callback runs.
                    RequestState reqState = new RequestState();
                    reqState.request = httpWebRequest;
                    reqState.response = (HttpWebResponse)(httpWebRequest.GetResponse());
                    Stream responseStream = reqState.response.GetResponseStream();
                    reqState.streamResponse = responseStream;
                    StreamReader streamReader = new StreamReader(responseStream);
                    currentResponse = streamReader.ReadToEnd();
                    streamReader.Close();
                    reqState.response.Close();
                    // done is set before the callback, so IsDone can already report Done while the
                    // callback is still running.
                    done = true;
                    rawHttpCallback(currentResponse, new AarResult(AarResultCode.Success, null));
                }
                else if (currReqType == APIReqType.GetUserInfo)
                {
                    User newUser = null;
                    if (currentUid == null)                 //Get info about the current user.
                    {
                        newUser = fbService.GetUserInfo();
                    }
                    else                                    //Use the user specified by parameter.
                    {
                        Collection<User> us = fbService.GetUserInfo(currentUid);
                        // An id with no matching user leaves newUser null, and the callback still
                        // reports Success.
                        if (us.Count > 0) newUser = us[0];
                    }
                    done = true;
                    getUserInfoCallback(newUser, new AarResult(AarResultCode.Success, null));
                }
                else if (currReqType == APIReqType.GetNotifications)
                {
                    Notifications notes = fbService.GetNotifications();
                    done = true;
                    getNotificationsCallback(notes, new AarResult(AarResultCode.Success, null));
                }
                else if (currReqType == APIReqType.GetPhotoAlbum)
                {
                    gpaAid = currentAid;
                    gpaUid = currentUid;
                    Collection<Photo> photos = fbService.GetPhotos(gpaAid);
                    getPhotoAlbumCallback(gpaUid, gpaAid, photos, new AarResult(AarResultCode.Success, null));
                    // Unlike the other branches, done is set here only after the callback returns.
                    done = true;
                }
                else if (currReqType == APIReqType.GetPhotoAlbums)
                {
                    gfupUids = gfiUids;
                    gfupIdx = 0;
                    // gfupIdx advances only after a uid's callback, so on an exception it indexes
                    // the uid whose call failed.
                    foreach (string uid in gfupUids)
                    {
                        Collection<Album> albums = fbService.GetPhotoAlbums(uid);
                        getPhotoAlbumsCallback(uid, albums, new AarResult(AarResultCode.Success, null));
                        gfupIdx++;
                    }
                    // The terminating call, with a null id and null albums, tells the receiver the
                    // list is finished.
                    getPhotoAlbumsCallback(null, null, new AarResult(AarResultCode.Success, null));
                    done = true;
                }
                else if (currReqType == APIReqType.GetPhotos)
                {
                    Collection<Photo> ps = new Collection<Photo>();
                    bool found = false;
                    int i;

                    // A worker picks the first entry not yet started, in list order, which need
                    // not be the request it was started for.
                    lock (gprs)
                    {
                        for (i = 0; i < gprs.Count; i++)
                        {
                            if (gprs[i].started == false)
                            {
                                found = true;
                                break;
                            }
                        }
                        // If every entry has already started, the thread ends with no callback and
                        // leaves done false.
                        if (!found) { return; }
                        gpr = gprs[i];
                        // Marking the request started, under the lock, stops other worker threads
                        // from picking it up too.
                        gpr.started = true;
                    }
                    // ByAlbum reuses the photos given to NewRequest, ByCover fetches by cover ids,
                    // ByPhoto wraps the single photo and ByUri builds one Photo per link.
                    if (gpr.type == GetPhotosRequestType.ByAlbum)
                    {
                        ps = gpr.gprPs;
                    }
                    else if (gpr.type == GetPhotosRequestType.ByCover)
                    {
                        ps = fbService.GetPhotos(gpr.coverIds);
                    }
                    else if (gpr.type == GetPhotosRequestType.ByPhoto)
                    {
                        ps.Add(gpr.photo);
                    }
                    else if (gpr.type == GetPhotosRequestType.ByUri)
                    {
                        foreach (Uri link in gpr.links)
                        {
                            Photo p = new Photo();
                            if (gpr.pSize == PictureSize.Small) p.PictureSmallUrl = link;
                            else p.PictureBigUrl = link;
                            ps.Add(p);
                        }
                    }
                    if (gpr.type == GetPhotosRequestType.ByPhoto && gpr.pSize == PictureSize.Big) //Single big photo => Call back the Big one.
                    {
                        // The big picture is downloaded as raw bytes and handed to
                        // GetBigPhotosCallback, and no end-of-list call follows.
                        WebClient webClient = new WebClient();
                        gpr.GetBigPhotosCallback(gpr.gprUid, gpr.gprAid, gpr.photo, webClient.DownloadData(gpr.photo.PictureBigUrl), new AarResult(AarResultCode.Success, null));
                    }
                    else
                    {
                        // idx walks gpr.aids in step with ps, so for covers each photo is reported
                        // under the album id at the same position; the second cover goes with
                        // aids[1].
                        int idx = 0;
                        foreach (Photo p in ps)
                        {
                            Image img;
                            if (gpr.pSize == PictureSize.Small) img = p.PictureSmall;
                            else img = p.PictureBig;
                            if (gpr.type == GetPhotosRequestType.ByCover)
                            {
                                gpr.GetPhotosCallback(gpr.gprUid, gpr.aids[idx], p, new AarResult(AarResultCode.Success, null));
                            }
                            else
                            {
                                gpr.GetPhotosCallback(gpr.gprUid, gpr.gprAid, p, new AarResult(AarResultCode.Success, null));
                            }
                            idx++;
                        }
                        // A last call with a null photo marks the end of the list, and for covers
                        // the album id is null as well.
                        if (gpr.type == GetPhotosRequestType.ByCover)
                            gpr.GetPhotosCallback(gpr.gprUid, null, null, new AarResult(AarResultCode.Success, null));
                        else
                            gpr.GetPhotosCallback(gpr.gprUid, gpr.gprAid, null, new AarResult(AarResultCode.Success, null));
                    }
                    done = true;
                    // The entry is removed only after all callbacks, so a repeat request for the
                    // same album or photo is still rejected while they run.
                    lock (gprs) gprs.Remove(gpr);
                }
                else if (currReqType == APIReqType.GetFriends)
                {
                    // For 23 friend ids the batches are ids 0-9, 10-19 and 20-22, because the
                    // inner loop also stops at frIds.Count.
                    Collection<string> frIds = fbService.GetFriendIds();
                    Collection<User> us = new Collection<User>();
                    Collection<string> us1BatchIds = new Collection<string>();
                    Collection<User> us1Batch = new Collection<User>();
                    for (int i = 0; i < frIds.Count; i += 10)     //Retrieve the friends in batches of 10 users.
                    {
                        us1BatchIds.Clear();
                        us1Batch.Clear();
                        for (int j = i; j < i + 10 && j < frIds.Count; j++) us1BatchIds.Add(frIds[j]);
                        us1Batch = fbService.GetFriends(us1BatchIds);
                        if (us1Batch.Count != us1BatchIds.Count)       //GetFriends may return the wrong number of results => retry.
                        {
                            // The fallback asks for each id of the batch alone and skips ids that
                            // return no user, so the final list can be shorter than frIds.
                            foreach (string uid in us1BatchIds)
                            {
                                Collection<User> us2 = fbService.GetUserInfo(uid);
                                if (us2.Count > 0)
                                {
                                    us.Add(us2[0]);
                                }
                            }
                        }
                        else
                        {
                            foreach (User u in us1Batch)
                            {
                                us.Add(u);
                            }
                        }
                    }
                    done = true;
                    getFriendsCallback(us, new AarResult(AarResultCode.Success, null));
                }
                else if (currReqType == APIReqType.UploadPhoto)
                {
                    // i is the zero-based index of the file just uploaded. No end call follows the
                    // last file, and only done is set.
                    int i = 0;
                    foreach (FileInfo f in uphFs)
                    {
                        fbService.UploadPhoto(uphAlb.AlbumId, f, uphCaption);
                        upPCallback(uphAlb, i, new AarResult(AarResultCode.Success, null));
                        i++;
                    }
                    done = true;
                }
                else if (currReqType == APIReqType.ConnectToFacebook)
                {
                    fbService.ConnectToFacebook();
                    done = true;
                    connectToFacebookCallback(new AarResult(AarResultCode.Success, null));
                }
                else if (currReqType == APIReqType.SetStatus)
                {
                    fbService.SetStatus(currentMsg);
                    done = true;
                    ssCallback(currentMsg, new AarResult(AarResultCode.Success, null));
                }
                else if (currReqType == APIReqType.HasPermission)
                {
                    bool ret = fbService.HasPermission(currentPerm);
                    done = true;
                    hasPermCallback(ret, new AarResult(AarResultCode.Success, null));
                }
                else
                {
                    // Any request type not matched above is treated as LogOff.
                    fbService.LogOff();
                    done = true;
                    logOffCallback(new AarResult(AarResultCode.Success, null));
                }
            }
            catch (WebException e)
            {
                // Each failed request gets its usual callback with null or false data and an
                // ExceptionWeb result carrying the exception. done stays false and failed is set
                // afterwards.
                if (currReqType == APIReqType.RawHttp)
                {
                    rawHttpCallback(null, new AarResult(AarResultCode.ExceptionWeb, e));
                }
                else if (currReqType == APIReqType.GetUserInfo)
                {
                    getUserInfoCallback(null, new AarResult(AarResultCode.ExceptionWeb, e));
                }
                else if (currReqType == APIReqType.GetNotifications)
                {
                    getNotificationsCallback(null, new AarResult(AarResultCode.ExceptionWeb, e));
                }
                else if (currReqType == APIReqType.GetPhotoAlbum)
                {
                    getPhotoAlbumCallback(gpaUid, gpaAid, null, new AarResult(AarResultCode.ExceptionWeb, e));
                }
                else if (currReqType == APIReqType.GetPhotoAlbums)
                {
                    // gfupIdx still points at the uid whose album call threw.
                    getPhotoAlbumsCallback(gfupUids[gfupIdx], null, new AarResult(AarResultCode.ExceptionWeb, e));
                }
                else if (currReqType == APIReqType.GetPhotos)
                {
                    // Any ByPhoto failure is reported through GetBigPhotosCallback, whatever the
                    // size.
                    if (gpr.type == GetPhotosRequestType.ByPhoto)
                        gpr.GetBigPhotosCallback(gpr.gprUid, gpr.gprAid, null, null, new AarResult(AarResultCode.ExceptionWeb, e));
                    else if (gpr.type == GetPhotosRequestType.ByCover)
                        gpr.GetPhotosCallback(gpr.gprUid, null, null, new AarResult(AarResultCode.ExceptionWeb, e));
                    else
                        gpr.GetPhotosCallback(gpr.gprUid, gpr.gprAid, null, new AarResult(AarResultCode.ExceptionWeb, e));
                    // Removing the failed entry lets a later request for the same album or photo
                    // be queued again.
                    lock (gprs) gprs.Remove(gpr);
                }
                else if (currReqType == APIReqType.GetFriends)
                {
                    getFriendsCallback(null, new AarResult(AarResultCode.ExceptionWeb, e));
                }
                else if (currReqType == APIReqType.UploadPhoto)
                {
                    // Index -1 signals that the upload stopped, and the files before it were
                    // already reported.
                    upPCallback(uphAlb, -1, new AarResult(AarResultCode.ExceptionWeb, e));
                }
                else if (currReqType == APIReqType.ConnectToFacebook)
                {
                    connectToFacebookCallback(new AarResult(AarResultCode.ExceptionWeb, e));
                }
                else if (currReqType == APIReqType.SetStatus)
                {
                    ssCallback(null, new AarResult(AarResultCode.ExceptionWeb, e));
                }
                else if (currReqType == APIReqType.HasPermission)
                {
                    hasPermCallback(false, new AarResult(AarResultCode.ExceptionWeb, e));
                }
                else
                { }
                // A failed LogOff, the final branch, gets no callback, and only failed is set.
                failed = true;
            }
            catch (FacebookException e)
            {
                // Same dispatch as the web handler, with ExceptionFacebook as the code.
                if (currReqType == APIReqType.RawHttp)
                {
                    rawHttpCallback(null, new AarResult(AarResultCode.ExceptionFacebook, e));
                }
                else if (currReqType == APIReqType.GetUserInfo)
                {
                    getUserInfoCallback(null, new AarResult(AarResultCode.ExceptionFacebook, e));
                }
                else if (currReqType == APIReqType.GetNotifications)
                {
                    getNotificationsCallback(null, new AarResult(AarResultCode.ExceptionFacebook, e));
                }
                else if (currReqType == APIReqType.GetPhotoAlbum)
                {
                    getPhotoAlbumCallback(gpaUid, gpaAid, null, new AarResult(AarResultCode.ExceptionFacebook, e));
                }
                else if (currReqType == APIReqType.GetPhotoAlbums)
                {
                    getPhotoAlbumsCallback(gfupUids[gfupIdx], null, new AarResult(AarResultCode.ExceptionFacebook, e));
                }
                else if (currReqType == APIReqType.GetPhotos)
                {
                    if (gpr.type == GetPhotosRequestType.ByPhoto)
                        gpr.GetBigPhotosCallback(gpr.gprUid, gpr.gprAid, null, null, new AarResult(AarResultCode.ExceptionFacebook, e));
                    else if (gpr.type == GetPhotosRequestType.ByCover)
                        gpr.GetPhotosCallback(gpr.gprUid, null, null, new AarResult(AarResultCode.ExceptionFacebook, e));
                    else
                        gpr.GetPhotosCallback(gpr.gprUid, gpr.gprAid, null, new AarResult(AarResultCode.ExceptionFacebook, e));
                    lock (gprs) gprs.Remove(gpr);
                }
                else if (currReqType == APIReqType.GetFriends)
                {
                    getFriendsCallback(null, new AarResult(AarResultCode.ExceptionFacebook, e));
                }
                else if (currReqType == APIReqType.UploadPhoto)
                {
                    upPCallback(uphAlb, -1, new AarResult(AarResultCode.ExceptionFacebook, e));
                }
                else if (currReqType == APIReqType.ConnectToFacebook)
                {
                    connectToFacebookCallback(new AarResult(AarResultCode.ExceptionFacebook, e));
                }
                else if (currReqType == APIReqType.SetStatus)
                {
                    ssCallback(null, new AarResult(AarResultCode.ExceptionFacebook, e));
                }
                else if (currReqType == APIReqType.HasPermission)
                {
                    hasPermCallback(false, new AarResult(AarResultCode.ExceptionFacebook, e));
                }
                else
                { }
                failed = true;
            }
            catch (ThreadAbortException e)
            {
                // Reached when AbortReq aborts this thread, and reports ExceptionAbort through the
                // same callbacks.
                if (currReqType == APIReqType.RawHttp)
                {
                    rawHttpCallback(null, new AarResult(AarResultCode.ExceptionAbort, e));
                }
                else if (currReqType == APIReqType.GetUserInfo)
                {
                    getUserInfoCallback(null, new AarResult(AarResultCode.ExceptionAbort, e));
                }
                else if (currReqType == APIReqType.GetNotifications)
                {
                    getNotificationsCallback(null, new AarResult(AarResultCode.ExceptionAbort, e));
                }
                else if (currReqType == APIReqType.GetPhotoAlbum)
                {
                    getPhotoAlbumCallback(gpaUid, gpaAid, null, new AarResult(AarResultCode.ExceptionAbort, e));
                }
                else if (currReqType == APIReqType.GetPhotoAlbums)
                {
                    getPhotoAlbumsCallback(gfupUids[gfupIdx], null, new AarResult(AarResultCode.ExceptionAbort, e));
                }
                else if (currReqType == APIReqType.GetPhotos)
                {
                    if (gpr.type == GetPhotosRequestType.ByPhoto)
                        gpr.GetBigPhotosCallback(gpr.gprUid, gpr.gprAid, null, null, new AarResult(AarResultCode.ExceptionAbort, e));
                    else if (gpr.type == GetPhotosRequestType.ByCover)
                        gpr.GetPhotosCallback(gpr.gprUid, null, null, new AarResult(AarResultCode.ExceptionAbort, e));
                    else
                        gpr.GetPhotosCallback(gpr.gprUid, gpr.gprAid, null, new AarResult(AarResultCode.ExceptionAbort, e));
                    lock (gprs) gprs.Remove(gpr);
                }
                else if (currReqType == APIReqType.GetFriends)
                {
                    getFriendsCallback(null, new AarResult(AarResultCode.ExceptionAbort, e));
                }
                else if (currReqType == APIReqType.UploadPhoto)
                {
                    upPCallback(uphAlb, -1, new AarResult(AarResultCode.ExceptionAbort, e));
                }
                else if (currReqType == APIReqType.ConnectToFacebook)
                {
                    connectToFacebookCallback(new AarResult(AarResultCode.ExceptionAbort, e));
                }
                else if (currReqType == APIReqType.SetStatus)
                {
                    ssCallback(null, new AarResult(AarResultCode.ExceptionAbort, e));
                }
                else if (currReqType == APIReqType.HasPermission)
                {
                    hasPermCallback(false, new AarResult(AarResultCode.ExceptionAbort, e));
                }
                else
                { }
                // The runtime raises the ThreadAbortException again at the end of this handler, so
                // the thread ends after setting aborted.
                aborted = true;
            }
        }
        #endregion
    }
}
