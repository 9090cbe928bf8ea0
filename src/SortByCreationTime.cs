using System.Collections;
using System.IO;

namespace Snap2Face
{
    /// <summary>
    /// Orders FileInfo objects by their creation time, oldest first.
    /// </summary>
    public class SortByCreationTime : IComparer
    {
        public int Compare(object x, object y)
        {
            return ((FileInfo)x).CreationTime.CompareTo(((FileInfo)y).CreationTime);
        }
    }
}
