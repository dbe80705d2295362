/*
 * Observable collection of key/value items, filled from a dictionary in its enumeration order so
 * bound views can show the entries.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MyTrax.ViewModel
{
    public class KeyValueNotifyList : ObservableCollection<KeyValueNotifyItem>
    {
        public KeyValueNotifyList()
            : base()
        {
        }

        public KeyValueNotifyList(Dictionary<string, string> list)
        {
            this.Clear();

            foreach (var item in list)
            {
                this.Add(new KeyValueNotifyItem(item.Key, item.Value));
            }
        }
    }
}
