/*
 * Shared enumerations: the result codes an AarResult carries, the request kinds and states used
 * for asynchronous service calls, and small choices for photo fetching, animations, gestures, form
 * kinds and thumbnail nudging.
 */
namespace Snap2Face
{
    /// <summary>
    /// MainForm treats only Success as no error; for any other code it shows the exception's
    /// message instead.
    /// </summary>
    public enum AarResultCode { Success, ExceptionWeb, ExceptionFacebook, ExceptionAbort, ExceptionUnknown }

    public enum APIReqType { RawHttp, ConnectToFacebook, LogOff, GetUserInfo, GetNotifications, GetPhotoAlbum, GetPhotoAlbums, GetPhotos, GetFriends, UploadPhoto, SetStatus, HasPermission }

    public enum APIReqStatus { Pending, Done, Failed }

    public enum GetPhotosRequestType { ByAlbum, ByCover, ByUri, ByPhoto }

    public enum PictureSize { Small, Big }

    public enum AnimatedMotions { UniformMotion, AcceleratedMotion, DeceleratedMotion }

    public enum MouseGestureTypes { NoGesture, LeftGesture, RightGesture, UpGesture, DownGesture }

    public enum FormType { BatchAddForm }

    public enum NudgeDirection { Left, Right }
}
