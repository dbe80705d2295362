/*
 * Represents a trackable as a list row for logging, either blank from the default constructor or
 * filled from a Trackable record. Code, tracking number, title and log fields are settable copies,
 * while Name, Description, Goal, Owner, DateCreated and Logs read through to the wrapped
 * Trackable. The selection and upload flags raise property change notices, so a bound view
 * refreshes the row's colour and upload icon.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using MyTrax.GCLiveV6;

namespace MyTrax.Model.GCLiveAPI {
	public class GCTrackable : INotifyPropertyChanged {

		public event PropertyChangedEventHandler PropertyChanged;
		public Trackable Trackable { get; set; }
		
		public string GCCode { get; set; }
		public string Comment { get; set; }
		public string TBCode { get; set; }
		public string TrackingNumber { get; set; }
		public string Title { get; set; }

		public DateTime LogDate { get; set; }
		public long LogTypeID { get; set; }
		
		protected bool mIsSelected { get; set; }
		protected bool mIsUploaded;

		public GCTrackable() {

			this.GCCode = String.Empty;
			this.Comment = String.Empty;
			this.TBCode  = String.Empty;
			this.TrackingNumber = String.Empty;
			this.Title = String.Empty;
			this.LogDate = DateTime.Now;
			this.LogTypeID = 48;
		}

		/// <summary>
		/// IsSelected is already false here, so this set raises no event. LogTypeID 0 matches no
		/// branch in IconUrl, which then falls back to the generic trackable icon when the record
		/// has no images.
		/// </summary>
		public GCTrackable( Trackable tr ) {
			this.Trackable = tr;
			this.Title = tr.Name;
			this.GCCode = tr.CurrentGeocacheCode;
			this.TrackingNumber = tr.TrackingCode;
			this.TBCode = tr.Code;
			this.IsSelected = false;
			this.LogDate = DateTime.Now;
			this.LogTypeID = 0;
		}

		public string Background {
			get {
				if ( !IsSelected )
					return ColorSettings.ListItemBackground;
				return ColorSettings.ListItemBackgroundActive;
			}
		}

		public bool IsUploaded {
			get {
				return mIsUploaded;
			}
			// Raises IsUploaded, IconUploaded and Background on every set, even when the value is unchanged.
			set {
				mIsUploaded = value;

				this.NotifyPropertyChanged( "IsUploaded" );
				this.NotifyPropertyChanged( "IconUploaded" );
				this.NotifyPropertyChanged( "Background" );
			}
		}

		public bool IsSelected {
			get {
				return mIsSelected;
			}
			set {
				if ( mIsSelected != value ) {
					mIsSelected = value;
					NotifyPropertyChanged( "IsSelected" );
					NotifyPropertyChanged( "Background" );
				}
			}
		}

		/// <summary>
		/// Unlike the read-through properties further down, this one tolerates a null Trackable and
		/// yields an empty string.
		/// </summary>
		public string Name {
			get {
				if ( Trackable != null )
					return Trackable.Name;
				return String.Empty;				
			}
		}
		
		public string IconUploaded {
			get {
				if ( !IsUploaded )
					return "";
				return "/MyTrax;component/Images/icon_ok_green.png";
			}
		}

		public string IconUrl {
			get {
				// A record with at least one image shows its first image's mobile URL. Otherwise
				// the log type picks a bundled icon, and an unmatched type falls through to the
				// generic one.
				if ( Trackable != null && Trackable.Images.Count > 0 ) {
					return Trackable.Images[ 0 ].MobileUrl;
				}
				else {
					if ( LogTypeID == 13 )
						return "/MyTrax;component/Images/icon_tr_pickup.png";
					if ( LogTypeID == 48 )
						return "/MyTrax;component/Images/icon_tr_discovered.png";
					if ( LogTypeID == 75 )
						return "/MyTrax;component/Images/icon_tr_visit.png";
					if ( LogTypeID == 14 )
						return "/MyTrax;component/Images/icon_tr_drop.png";
					if ( LogTypeID == 4 )
						return "/MyTrax;component/Images/icon_tr_note.png";
				
				}
				return "/MyTrax;component/Images/icon_trackable.png";
			}
		}

		public string LocalDateString {
			get {
				// Formats the date with the current culture's short date pattern.
				return String.Format( "{0}", LogDate.ToShortDateString() );
			}
		}

		/// <summary>
		/// This getter and the ones after it dereference Trackable without a check, so they need an
		/// instance built from a Trackable.
		/// </summary>
		public string Description {
			get { return this.Trackable.Description; }
		}

		public string Goal {
			get { return this.Trackable.CurrentGoal; }
		}

		public string Owner {
			get { return this.Trackable.OriginalOwner.UserName; }
		}

		public string DateCreated {
			get { return this.Trackable.DateCreated.ToShortDateString(); }
		}

		public ObservableCollection<TrackableLog> Logs {
			get { return this.Trackable.TrackableLogs; }
		}

		private void NotifyPropertyChanged( String property ) {
			if ( PropertyChanged != null ) {
				PropertyChanged( this, new PropertyChangedEventArgs( property ) );
			}
		}

	}
}
