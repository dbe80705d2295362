using System;
using System.Collections.Generic;
using System.Device.Location;
using System.IO.IsolatedStorage;
using System.Windows;
using Microsoft.Devices.Sensors;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Maps.Services;
using Microsoft.Phone.Shell;
using MyTrax.Model.Track;
using System.Windows.Controls;
using Microsoft.Phone.Maps.Controls;



namespace MyTrax.Model.WayPoint
{
    /// <summary>
    /// Base class for managing MapWaypoints visible on the map
    /// </summary>
    public class MapWayPointManager : MapWaypoints
    {
        #region ---------- Properties ----------
        /// <summary>
        /// The type of waypoints being managed
        /// </summary>
        public WayPointTypes WayPointTypes { get; set; }

        /// <summary>
        /// Indicate if this manager is active. If not active, then map waypoints are not visible for user.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// List of filters applied on waypoints when Update() method is called.
        /// </summary>
        public List<IWayPointFilter> Filters { get; set; }
        
        /// <summary>
        /// Indicates if the manager has been already updated or not.
        /// </summary>
        public bool IsUpdated { get; set; }

        /// <summary>
        /// Maximum number of visible waypoints
        /// </summary>
        public int MaxVisibleCount { get; set; }

        /// <summary>
        /// Indicates wether the count of waypoints filterd by the managaner exceeds the set threshold 
        /// </summary>
        public bool IsMaxVisibleCountExceeded { get; set; }

        #endregion

        #region --------- Events ---------
        /// <summary>
        /// Event raised when the update process is done.
        /// </summary>
        public event EventHandler<EventArgs> UpdateDone;

        #endregion
        

        #region ---------- Constructor(s)/ Disposer ------------

        /// <summary>
        /// Disabled managers and all filters are consumed by subclasses; this base class applies
        /// neither itself.
        /// </summary>
        public MapWayPointManager()
        {
            IsEnabled = true;
            IsUpdated = false;
            MaxVisibleCount = 100;
            IsMaxVisibleCountExceeded = false;
            Filters = new List<IWayPointFilter>();
        }

        #endregion


        #region ----------  Methods ------------

        /// <summary>
        /// Filter the waypoints based on the filters.
        /// </summary>
        /// <param name="bb">Bounding box of the map. </param>
        /// <param name="force_update">Force waypoint update.</param>
        public virtual void Update(BoundingBox bb, bool force_update = false)
        {
        }

        /// <summary>
        /// Save current configuration.
        /// </summary>
        public virtual void SaveState()
        {
        }

        /// <summary>
        /// Load configuration.
        /// </summary>
        public virtual void LoadState()
        {
        }



        /// <summary>
        /// IsUpdated is set before handlers run, so they already see the manager as updated.
        /// </summary>
        protected void SendEventUpdateDone()
        {
            IsUpdated = true;
            if (UpdateDone != null)
            {
                UpdateDone(this, new EventArgs());
            }
        }

        #endregion
    }
}
