// Stand-in for the device's Outlook contacts (Microsoft.WindowsMobile.PocketOutlook), which can't
// be had here: the contacts are read from the file "contacts" ("first name|last name" a line) in
// the local folder that the setting OUTLOOK_DIR (an environment variable, default ./outlook) names.
using System.Collections.ObjectModel;
using System.IO;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public class Contact
    {
        public string FirstName;
        public string LastName;
    }

    public class ContactFolder
    {
        public Collection<Contact> Items = new Collection<Contact>();
    }

    public class OutlookSession
    {
        public ContactFolder Contacts = new ContactFolder();

        public OutlookSession()
        {
            string file = Path.Combine(System.Environment.GetEnvironmentVariable("OUTLOOK_DIR") ?? "outlook", "contacts");
            if (!File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split('|');
                Contact c = new Contact();
                c.FirstName = parts[0];
                c.LastName = parts.Length > 1 ? parts[1] : "";
                Contacts.Items.Add(c);
            }
        }
    }
}
