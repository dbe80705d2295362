/*
 * Tracks named on/off flags with optional labels, stored by key, plus a VisibilityCounter. Turning
 * any flag on resets the counter to 3, while turning a flag off leaves it unchanged. Unknown keys
 * read as off with an empty label, and SetState creates missing keys.
 */
using System.Collections.Generic;

namespace MyTrax.Model
{
    public class StateCollectionItem
    {
        public string Key = string.Empty;
        public bool State = false;
        public string Label = string.Empty;

        public StateCollectionItem()
        {
        }

        public StateCollectionItem(string key, bool state, string label)
        {
            Key = key;
            State = state;
            Label = label;
        }
    }

    public class StateCollection
    {
        public Dictionary<string, StateCollectionItem> States = new Dictionary<string, StateCollectionItem>();
        public int VisibilityCounter { get; set; }

        public StateCollection()
        {
            VisibilityCounter = 0;
        }

        /// <summary>
        /// Keeps an existing label. A new key gets an empty label.
        /// </summary>
        public void SetState(string key, bool state)
        {
            if (States.ContainsKey(key))
            {
                States[key].State = state;
            }
            else
            {
                States.Add(key, new StateCollectionItem(key, state, string.Empty));
            }
            // when turning on an item, turn on the button bar, too
            if (state)
            {
                VisibilityCounter = 3;
            }
        }

        /// <summary>
        /// Also replaces the label, even when the key already exists.
        /// </summary>
        public void SetState(string key, bool state, string label)
        {
            if (States.ContainsKey(key))
            {
                States[key].State = state;
                States[key].Label = label;
            }
            else
            {
                States.Add(key, new StateCollectionItem(key, state, label));
            }
            if (state)
            {
                VisibilityCounter = 3;
            }
        }

        public bool GetState(string key)
        {
            return (States.ContainsKey(key)) ? States[key].State : false;
        }

        public bool IsSomethingTrue()
        {
            foreach (KeyValuePair<string, StateCollectionItem> si in States)
            {
                if (si.Value.State)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the key of the first true entry in the dictionary's enumeration order, or an
        /// empty string when none are on.
        /// </summary>
        public string GetFirstActiveState()
        {
            foreach (KeyValuePair<string, StateCollectionItem> si in States)
            {
                if (si.Value.State)
                {
                    return si.Key;
                }
            }
            return string.Empty;
        }

        public string GetLabel(string key)
        {
            if (States.ContainsKey(key))
            {
                return States[key].Label;
            }
            return string.Empty;
        }

        /// <summary>
        /// Only the states change; VisibilityCounter is left as it is.
        /// </summary>
        public void DeselectAll()
        {
            foreach (KeyValuePair<string, StateCollectionItem> si in States)
            {
                si.Value.State = false;
            }
        }

    }
}
