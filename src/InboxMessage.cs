using System.Collections.ObjectModel;

namespace Snap2Face
{
    /// <summary>
    /// An inbox message: its header (cim), subject and body, and the earlier messages of its thread.
    /// </summary>
    public class InboxMessage
    {
        public class CurrentInboxMessage
        {
            public string from;
            public string to;
            public string when;
        }

        public CurrentInboxMessage cim = new CurrentInboxMessage();
        public string subject;
        public string messageBody;
        public Collection<PrevInboxMessage> pims = new Collection<PrevInboxMessage>();
    }
}
