namespace Snap2Face
{
    /// <summary>
    /// The string hider's counterpart: decodes nothing and hands each literal back as it is.
    /// </summary>
    public class b
    {
        public static string ab(string s)
        {
            return s;
        }
    }
}
