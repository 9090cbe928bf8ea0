using System;
using System.Drawing;

namespace Snap2Face
{
    /// <summary>
    /// This class holds friend connection which belongs to user who was found in Snap2Face recognition.
    /// </summary>
    public class FriendsFriend
    {
        /// <summary>
        /// Plain public fields with no constructor; every member starts null until the caller
        /// assigns it.
        /// </summary>
        public String link;
        public String imgLink;
        /// <summary>
        /// Bitmap is disposable; whoever loads this picture must dispose it.
        /// </summary>
        public Bitmap img;
        public String uid;
        public String name;
        public String network;
    }
}
