/*
 * Observable collection of checkbox items built from a key-to-text dictionary, each item's checked
 * state looked up in a second dictionary.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MyTrax.ViewModel
{
    public class CheckboxNotifyList : ObservableCollection<CheckboxNotifyItem>
    {
        public CheckboxNotifyList()
            : base()
        {
        }

        public CheckboxNotifyList(Dictionary<string, string> list, Dictionary<string, bool> checks)
        {
            this.Clear();

            foreach (var item in list)
            {
                // Keys missing from checks start unchecked; keys only in checks are ignored.
                this.Add(new CheckboxNotifyItem(item.Key, item.Value, checks.ContainsKey(item.Key) ? checks[item.Key] : false));
            }
        }
    }
}
