namespace Snap2Face
{
    /// <summary>
    /// An earlier message of an inbox thread.
    /// </summary>
    public class PrevInboxMessage
    {
        public string senderNameTime;
        public string messageBody;
    }
}
