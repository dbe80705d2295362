/*
 * Wraps one PQData record as a selectable list row, exposing its name, count and last generation
 * date as read-only properties for binding. Selection is held locally, and changing IsSelected
 * raises change notices for both IsSelected and Background, so a bound view re-reads the row
 * colour taken from ColorSettings.
 */
using System;
using System.ComponentModel;
using MyTrax.GCLiveV6;

namespace MyTrax.Model.GCLiveAPI {
	public class GCPQItem : INotifyPropertyChanged {

		public PQData PQData { get; set; }
		protected bool mIsSelected { get; set; }

		public event PropertyChangedEventHandler PropertyChanged;

		public GCPQItem( PQData pq ) {
			this.PQData = pq;
		}

		public string Background {
			get {
				if ( !IsSelected ) return ColorSettings.ListItemBackground;
					return ColorSettings.ListItemBackgroundActive;
			}
		}

		public bool IsSelected {
			get {
				return mIsSelected;
			}
			set {
				// Setting the value it already has raises nothing, so repeated sets stay silent.
				if ( mIsSelected != value ) {
					mIsSelected = value;
					NotifyPropertyChanged( "IsSelected" );
					NotifyPropertyChanged( "Background" );
				}
			}
		}

		public string Name {
			get { return this.PQData.Name; }
		}

		public int PQCount {
			get {
				return this.PQData.PQCount;
			}
		}

		public string LastGenerated {
			get {
				return this.PQData.DateLastGenerated.ToShortDateString();
			}
		}


		private void NotifyPropertyChanged( String property ) {
			if ( PropertyChanged != null ) {
				PropertyChanged( this, new PropertyChangedEventArgs( property ) );
			}
		}
	}

}
