/*
 * Declares the callback signatures for the program. The first group serves the thumbnail grid,
 * photo nudging and animations. The rest are request callbacks named after the APIReqType values,
 * plus GetBigPhotosDelegate, which has no request type of its own; each of these receives an
 * AarResult beside its data, so the data should be used only when the result's code is Success.
 */
using System.Collections.ObjectModel;
using Facebook.Entity;

namespace Snap2Face
{
    public delegate void AnimationStateChangedEventHandler(object sender);

    public delegate void ShowThumbsDelegate();
    public delegate void HighlightThumbDelegate();
    public delegate void ThumbClickDelegate();
    public delegate void NudgePhotoDelegate(NudgeDirection nd);
    /// <summary>
    /// Unlike the request callbacks below, this carries no AarResult, only the album and index.
    /// </summary>
    public delegate void UploadPhotosCompleteDelegate(Album a, int index);

    /// <summary>
    /// MainForm marshals each callback it uses onto the UI thread with Invoke before it touches any
    /// controls.
    /// </summary>
    public delegate void RawHttpDelegate(string response, AarResult ar);
    public delegate void ConnectToFacebookDelegate(AarResult ar);
    public delegate void LogOffDelegate(AarResult ar);
    public delegate void GetUserInfoDelegate(User u, AarResult ar);
    public delegate void GetNotificationsDelegate(Notifications notes, AarResult ar);
    public delegate void GetPhotoAlbumDelegate(string uid, string aid, Collection<Photo> photos, AarResult ar);
    public delegate void GetPhotoAlbumsDelegate(string uid, Collection<Album> albums, AarResult ar);
    public delegate void GetPhotosDelegate(string uid, string aid, Photo p, AarResult ar);
    public delegate void GetBigPhotosDelegate(string uid, string aid, Photo p, byte[] data, AarResult ar);
    public delegate void GetFriendsDelegate(Collection<User> friends, AarResult ar);
    public delegate void UploadPhotoDelegate(Album a, int index, AarResult ar);
    public delegate void SetStatusDelegate(string status, AarResult ar);
    public delegate void HasPermissionDelegate(bool granted, AarResult ar);
}
