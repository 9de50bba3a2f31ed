// Stand-in for the Outlook object model (Microsoft.Office.Interop.Outlook), which needs Outlook
// itself: plain objects holding state, with only the members the add-in and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType { olMailItem = 0, olAppointmentItem = 1 }
    public enum OlMeetingStatus { olNonMeeting = 0, olMeeting = 1 }
    public enum OlDefaultFolders { olFolderCalendar = 9 }
    public enum OlAddressEntryUserType { olExchangeUserAddressEntry = 0, olExchangeDistributionListAddressEntry = 1, olSmtpAddressEntry = 30 }

    public class Application
    {
        private Inspector _activeInspector;

        public Application()
        {
            Session = new NameSpace();
        }

        public NameSpace Session { get; private set; }

        public Inspector ActiveInspector()
        {
            return _activeInspector;
        }

        public object CreateItem(OlItemType itemType)
        {
            // Only appointments are made; other types give null here, whereas Outlook creates a
            // mail item for olMailItem.
            return itemType == OlItemType.olAppointmentItem ? new AppointmentItem(this) : null;
        }

        /// <summary>
        /// Opens a window on the item; it becomes the active inspector.
        /// </summary>
        public Inspector Open(object item)
        {
            _activeInspector = new Inspector(item);
            return _activeInspector;
        }
    }

    public class Inspector
    {
        public Inspector(object currentItem)
        {
            CurrentItem = currentItem;
        }

        public object CurrentItem { get; private set; }
    }

    public class NameSpace
    {
        public NameSpace()
        {
            Stores = new List<Store>();
        }

        public List<Store> Stores { get; private set; }
    }

    public class Store
    {
        private readonly Folder _calendar = new Folder();

        public MAPIFolder GetDefaultFolder(OlDefaultFolders folderType)
        {
            // The folder type is ignored: every request gets the calendar, where Outlook returns
            // the folder asked for.
            return _calendar;
        }
    }

    public class MAPIFolder
    {
        public MAPIFolder()
        {
            Items = new Items();
        }

        public Items Items { get; private set; }
    }

    public class Folder : MAPIFolder
    {
    }

    public interface _Items : IEnumerable
    {
        bool IncludeRecurrences { get; set; }
        int Count { get; }
        void Sort(string property);
        Items Restrict(string filter);
    }

    public class Items : _Items
    {
        private List<AppointmentItem> _items = new List<AppointmentItem>();

        /// <summary>
        /// IncludeRecurrences is stored but has no effect here; Outlook expands recurring
        /// appointments into occurrences when it is set.
        /// </summary>
        public bool IncludeRecurrences { get; set; }

        public int Count
        {
            get { return _items.Count; }
        }

        public void Add(AppointmentItem item)
        {
            _items.Add(item);
        }

        public void Sort(string property)
        {
            // The property name is ignored and items are always ordered by Start, unlike Outlook,
            // which sorts by the named property.
            _items = _items.OrderBy(x => x.Start).ToList();
        }

        /// <summary>
        /// Understands the filters the add-in writes: "[Start] &gt;= 'date' AND [End] &lt;= 'date'".
        /// </summary>
        public Items Restrict(string filter)
        {
            var result = new Items();
            foreach (AppointmentItem item in _items)
            {
                bool match = true;
                foreach (string term in filter.Split(new[] { " AND " }, StringSplitOptions.None))
                {
                    string[] parts = term.Split(new[] { ' ' }, 3);
                    DateTime value = parts[0] == "[Start]" ? item.Start : item.End;
                    DateTime limit = DateTime.Parse(parts[2].Trim('\''));
                    match &= parts[1] == ">=" ? value >= limit : value <= limit;
                }
                if (match)
                {
                    result.Add(item);
                }
            }
            return result;
        }

        public IEnumerator GetEnumerator()
        {
            return _items.ToList().GetEnumerator();
        }
    }

    public class AppointmentItem
    {
        private readonly Application _application;

        public AppointmentItem(Application application)
        {
            _application = application;
            Recipients = new Recipients();
        }

        public string Subject { get; set; }
        public string Body { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public OlMeetingStatus MeetingStatus { get; set; }
        public Recipients Recipients { get; private set; }

        public void Display(object modal)
        {
            // The modal argument is ignored and the call returns at once, unlike Outlook, where
            // Display(true) blocks until the window closes.
            _application.Open(this);
        }
    }

    /// <summary>
    /// Indexed from 1. Enumerating walks a copy, so recipients may be added meanwhile.
    /// </summary>
    public class Recipients : IEnumerable
    {
        private readonly List<Recipient> _recipients = new List<Recipient>();

        public int Count
        {
            get { return _recipients.Count; }
        }

        /// <summary>
        /// The typed text is resolved to one address; a trailing separator is dropped.
        /// </summary>
        public Recipient Add(string name)
        {
            var recipient = new Recipient(name.Trim().TrimEnd(';'));
            _recipients.Add(recipient);
            return recipient;
        }

        public void Remove(int index)
        {
            _recipients.RemoveAt(index - 1);
        }

        public IEnumerator GetEnumerator()
        {
            return _recipients.ToList().GetEnumerator();
        }
    }

    public class Recipient
    {
        public Recipient(string address)
        {
            Address = address;
            Sendable = true;
            AddressEntry = new AddressEntry(address);
        }

        public string Address { get; private set; }
        public bool Sendable { get; set; }
        public AddressEntry AddressEntry { get; private set; }
    }

    public class AddressEntry
    {
        public AddressEntry(string address)
        {
            Address = address;
            AddressEntryUserType = OlAddressEntryUserType.olSmtpAddressEntry;
            Members = new List<AddressEntry>();
        }

        public string Address { get; private set; }
        public OlAddressEntryUserType AddressEntryUserType { get; set; }

        /// <summary>
        /// The members when this entry is a distribution list.
        /// </summary>
        public List<AddressEntry> Members { get; private set; }

        public ExchangeDistributionList GetExchangeDistributionList()
        {
            // A wrapper is returned even when the entry is no distribution list, where Outlook
            // gives null.
            return new ExchangeDistributionList(this);
        }
    }

    public class ExchangeDistributionList
    {
        private readonly AddressEntry _entry;

        public ExchangeDistributionList(AddressEntry entry)
        {
            _entry = entry;
        }

        public AddressEntries GetExchangeDistributionListMembers()
        {
            return new AddressEntries(_entry.Members);
        }
    }

    public class AddressEntries : IEnumerable
    {
        private readonly List<AddressEntry> _entries;

        public AddressEntries(List<AddressEntry> entries)
        {
            _entries = entries;
        }

        public IEnumerator GetEnumerator()
        {
            return _entries.ToList().GetEnumerator();
        }
    }
}
