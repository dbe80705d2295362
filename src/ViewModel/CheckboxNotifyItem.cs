/*
 * Two bindable data holders: a key/value pair with a check flag, and a plain key/value pair. Each
 * setter stores the new value and then raises PropertyChanged with the property's name, so
 * listeners can refresh.
 */
using System.ComponentModel;


namespace MyTrax.ViewModel{

	#region Notifiable Data Classes
	public class CheckboxNotifyItem : INotifyPropertyChanged {
	
		public event PropertyChangedEventHandler PropertyChanged;
		protected string mKey = string.Empty;
		protected string mValue = string.Empty;
		protected bool mChecked;
	
		public CheckboxNotifyItem() {
			
		}
		
		/// <summary>
		/// Assigns through the properties, so each one raises a change notice, though no handler
		/// can be attached yet during construction.
		/// </summary>
		public CheckboxNotifyItem(string key, string value, bool check) {
			Key = key;
			Value = value;
			Checked = check;
		}
	
		public string Key { 
			get { return mKey; }
			// Raises the event even when the new value equals the old one.
			set { 
				mKey = value;
				NotifyPropertyChanged("Key");
			}
		}
		public string Value { 
			get { return mValue; }
			set { 
				mValue = value;
				NotifyPropertyChanged("Value");
			}
		}
		public bool Checked { 
			get { return mChecked; }
			set { 
				mChecked = value;
				NotifyPropertyChanged("Checked");
			}
		}
		
		/// <summary>
		/// Skips raising when no handler is attached.
		/// </summary>
		public void NotifyPropertyChanged(string property) {
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(property));
		}		
	}
	
	public class KeyValueNotifyItem : INotifyPropertyChanged {
	
		public event PropertyChangedEventHandler PropertyChanged;
		protected string mKey = string.Empty;
		protected string mValue = string.Empty;
	
		public KeyValueNotifyItem() {
			
		}
		
		public KeyValueNotifyItem(string key, string value) {
			Key = key;
			Value = value;
		}
	
		public string Key { 
			get { return mKey; }
			set { 
				mKey = value;
				NotifyPropertyChanged("Key");
			}
		}
		public string Value { 
			get { return mValue; }
			set { 
				mValue = value;
				NotifyPropertyChanged("Value");
			}
		}
		
		/// <summary>
		/// Same pattern as the checkbox item, without the Checked flag.
		/// </summary>
		public void NotifyPropertyChanged(string property) {
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(property));
		}		
	}
	#endregion

}
