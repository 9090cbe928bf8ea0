/*
 * Plain data holder for a friend request, every field starting null.
 */
using System.Drawing;
namespace Snap2Face
{
	public class FriendRequest
	{
		public string imgLink = null;
		public Bitmap img = null;
		public string uid = null;
		public string name = null;
		public string network = null;
	}
}
