/*
 * Holds the parameters of one photo fetch and the callback to run with its result. Each non-empty
 * constructor picks one GetPhotosRequestType and stores the callback and picture size. It also
 * fills only the fields that kind uses, leaving the rest null, and takes a string key from a
 * static counter shared by all instances.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows.Forms;
using Facebook.Entity;

namespace Snap2Face
{
    public class GetPhotosRequest
    {
        public GetPhotosRequestType type;

        public string gprAid;
        public string gprUid;
        public Collection<Photo> gprPs;

        public Collection<string> aids;
        public Collection<string> coverIds;
        public Collection<Uri> links;

        public Photo photo;
        public PictureSize pSize;

        public string key;
        /// <summary>
        /// No constructor sets these, so started begins false and thread begins null.
        /// </summary>
        public bool started = false;
        public Thread thread;

        /// <summary>
        /// Shared by every request; the post-increment gives the first constructed request key "0",
        /// the next "1", and so on.
        /// </summary>
        private static int tick = 0;

        public GetPhotosDelegate GetPhotosCallback;
        public GetBigPhotosDelegate GetBigPhotosCallback;

        /// <summary>
        /// Leaves type at its enum default and key and both callbacks null.
        /// </summary>
        public GetPhotosRequest()
        { }

        public GetPhotosRequest(GetPhotosDelegate gpd, string userId, string albumId, Collection<Photo> ps, PictureSize size)
        {
            type = GetPhotosRequestType.ByAlbum;

            GetPhotosCallback = gpd;
            pSize = size;
            gprAid = albumId;
            gprUid = userId;
            // The collection reference is stored as is, so later changes the caller makes to it
            // are visible here.
            gprPs = ps;

            key = tick++ + "";
        }

        public GetPhotosRequest(GetPhotosDelegate gpd, string userId, Collection<Album> albs, PictureSize size)
        {
            type = GetPhotosRequestType.ByCover;

            GetPhotosCallback = gpd;
            pSize = size;

            gprUid = userId;

            aids = new Collection<string>();
            coverIds = new Collection<string>();
            // Builds two parallel lists where aids[i] and coverIds[i] come from the same album; an
            // empty albs gives two empty lists, and a null albs throws in the foreach.
            foreach (Album a in albs)
            {
                aids.Add(a.AlbumId);
                coverIds.Add(a.CoverPhotoId);
            }

            key = tick++ + "";
        }

        public GetPhotosRequest(GetPhotosDelegate gpd, string userId, Collection<Uri> uris, PictureSize size)
        {
            type = GetPhotosRequestType.ByUri;

            GetPhotosCallback = gpd;
            pSize = size;

            gprUid = userId;
            links = uris;

            key = tick++ + "";
        }

        public GetPhotosRequest(GetPhotosDelegate gpd, string userId, string albumId, Photo p, PictureSize size)
        {
            type = GetPhotosRequestType.ByPhoto;

            GetPhotosCallback = gpd;
            pSize = size;

            photo = p;
            gprAid = albumId;
            gprUid = userId;

            key = tick++ + "";
        }

        /// <summary>
        /// Same as the ByPhoto constructor above but sets GetBigPhotosCallback, leaving
        /// GetPhotosCallback null, so whoever runs the request must check which callback is set.
        /// </summary>
        public GetPhotosRequest(GetBigPhotosDelegate gbpd, string userId, string albumId, Photo p, PictureSize size)
        {
            type = GetPhotosRequestType.ByPhoto;

            GetBigPhotosCallback = gbpd;
            pSize = size;

            photo = p;
            gprAid = albumId;
            gprUid = userId;

            key = tick++ + "";
        }
    }
}
