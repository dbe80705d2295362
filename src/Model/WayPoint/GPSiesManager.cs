/*
 * Queries the GPSies web API for tracks near a map area or matching search fields, turns each
 * returned track element into a GPSiesWaypoint in the inherited waypoint list, and downloads the
 * GPX file of a chosen track. Two WebClient instances keep these two jobs apart. Search and
 * Load(BoundingBox) use mWC, whose completion handler parses the XML, sorts and trims the list and
 * signals the update. Load(GPSiesWaypoint) uses mWC_TrackLoad, whose handler writes the GPX to
 * isolated storage and raises TrackLoaded on the UI dispatcher. Search reads its filter settings
 * from Filters[0], which must be a TrackFilter.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Threading;
using System.IO.IsolatedStorage;
using System.Xml.Linq;
using System.Text;
using System.IO;
using System.Globalization;
using MyTrax.Model.Track;
using System.Collections.Generic;

namespace MyTrax.Model.WayPoint
{
  public class GPSiesManager : MapWayPointManager
  {
    // Webclient
    protected WebClient mWC;
    /// <summary>
    /// A separate client for GPX downloads, so a track can be fetched while a search is still
    /// running; each method checks only its own client's IsBusy.
    /// </summary>
    protected WebClient mWC_TrackLoad;

    // Settings
    public int MaxResults { get; set; }

    // Load event start
    public event System.EventHandler<EventArgs> TrackLoaded;

    // Additional search data
    public Track.Track LastLoadedTrack { get; set; }
    /// <summary>
    /// Built once in the constructor; Search does not read it and takes the country code as a plain
    /// string.
    /// </summary>
    public GPSiesCountryCodes CountryCodes { get; set; }
    /// <summary>
    /// Set when search results arrive, with Bike taking precedence over Hike and Hike over Jogging;
    /// it stays Unknown when no type filter is on.
    /// </summary>
    public TrackType LoadedType { get; set; }

    /// <summary>
    /// Fixed English culture used for every number sent to or read from the API, so decimals use a
    /// point whatever the device culture; 48.5 is sent as "48.5", never "48,5".
    /// </summary>
    protected CultureInfo culEN = new CultureInfo( "en-US" );

    // C'Tor: Creates a new instance of this class
    public GPSiesManager( )
    {
      // Sent to the API as its limit parameter; this is separate from MaxListCount, which trims
      // the list after parsing.
      MaxResults = 20;
      CountryCodes = new GPSiesCountryCodes();

      // Handlers are attached once and each client is reused for every request, which is why
      // callers check IsBusy: a WebClient cannot start a second download while one is pending.
      mWC = new WebClient();
      mWC.DownloadStringCompleted += new DownloadStringCompletedEventHandler( mWC_DownloadStringCompleted );

      mWC_TrackLoad = new WebClient();
      mWC_TrackLoad.DownloadStringCompleted += new DownloadStringCompletedEventHandler( mWC_TrackLoad_DownloadStringCompleted );
    }

    // Returns whether the manager is busy
    // IsBusy: Returns whether the WP manager is busy
    public bool IsBusy
    {
      get
      {
        // True while either a search or a track download is pending.
        return mWC.IsBusy || mWC_TrackLoad.IsBusy;
      }
    }


    // Update: Updates the content of the WP at a given center point and for a given bounding box
    public override void Update( BoundingBox bb, bool force_update = false )
    {
      if( IsEnabled )
      {
        // Reloads only when the stored BoundingBox is not IsEqual to bb with 0.001, or when
        // forced; otherwise the current results stay as they are.
        if( !BoundingBox.IsEqual( bb, 0.001 ) || force_update )
        {
          Load( bb );
        }
      }
    }


    // Search: Searches with the online-api
    public bool Search( BoundingBox bb, string country, string zip, string city, string name, string user, bool clear_before = true )
    {
      // Any exception while the request is built, such as an empty Filters list, a first filter
      // that is not a TrackFilter, or a null search argument, makes the method return false.
      try
      {
        // When a search is already pending nothing is sent, yet the method still returns true.
        if( !mWC.IsBusy )
        {
          Current = null;

          // Load passes false here, so map-driven reloads add to the list and rely on the name
          // check in the handler to skip repeats.
          if( clear_before )
            Clear();

          // The stored box and centre are updated before the request is sent, so later Update
          // calls compare against this box even if the download then fails.
          BoundingBox.Set( bb );
          CenterPosition.Set( bb.GetCenter() );

          PointD center = bb.GetCenter();

          // Generate search parameters
          TrackFilter tf = (TrackFilter)Filters[ 0 ];

          // Track property
          string track_property = "";
          // The trip filter is applied only when exactly one of RoundTrips and OneWays is set;
          // with both or neither the parameter is left out. Example: RoundTrips alone gives
          // "trackProperty=roundtrip&".
          if( (tf.RoundTrips && !tf.OneWays) || (!tf.RoundTrips && tf.OneWays) )
            track_property = $"trackProperty={(tf.RoundTrips ? "roundtrip" : "onewaytrip")}&";
          
          // Track type
          string track_type = "";
          if( tf.Hiking || tf.Bike || tf.Jogging )
          {
            track_type = "trackTypes=";

            List<string> types = new List<string>();
            if( tf.Hiking )
              types.Add( "trekking" );
            if( tf.Bike )
              types.Add( "biking" );
            if( tf.Jogging )
              types.Add( "jogging" );

            foreach( string t in types )
            {
              track_type += t + ",";
            }

            // Each type was appended with a trailing comma, and this cuts the last comma off; this
            // branch always adds at least one type, so the cut never fails. Example: Hiking and
            // Jogging give "trackTypes=trekking,jogging&".
            track_type = track_type.Substring( 0, track_type.Length - 1 );
            track_type += "&";
          }



          string _country = String.Empty, _zip = String.Empty, _city = String.Empty, _search = String.Empty, _user = String.Empty;

          // Each fragment ends with "&" so the fragments can be joined directly, and empty fields
          // add nothing. The free-text fields are percent-escaped; the country code is inserted as
          // given.
          if( country.Length > 0 ) _country = $"country={country}&";
          if( zip.Length > 0 ) _zip = $"zip={Uri.EscapeDataString( zip )}&";
          if( city.Length > 0 ) _city = $"city={Uri.EscapeDataString( city )}&";
          if( name.Length > 0 ) _search = $"searchText={Uri.EscapeDataString( name )}&";
          if( user.Length > 0 ) _user = $"searchUsername={Uri.EscapeDataString( user )}&";

          string _latlon = String.Empty;
          // A position search is used only when no place field is given, so a country, zip or city
          // search is not limited to the map area; the perimeter is fixed at 20.
          if( country.Length == 0 && zip.Length == 0 && city.Length == 0 )
          {
            _latlon = "lat={0}&lon={1}&perimeter=20&".fc(
                center.Latitude.ToString( culEN ),
                center.Longitude.ToString( culEN ) );
          }
          

          // Build url and send request
          string url = "http://www.gpsies.com/api.do?key=YOUR_GPSIES_API_KEY&{0}limit={1}&{2}{3}minLength={4:0}&maxLength={5:0}&minTotalAscent={6:0}&maxTotalAscent={7:0}&{8}{9}{10}{11}{12}filetype=gpxTrk".fc(
            _latlon,
            MaxResults, 
            track_type, 
            track_property, 
            tf.MinLength.ToString( culEN ), 
            tf.MaxLength.ToString( culEN ), 
            tf.MinClimb.ToString( culEN ), 
            tf.MaxClimb.ToString( culEN ),
            _country, _zip, _city, _search, _user );

          // Returns at once; the results arrive later in mWC_DownloadStringCompleted.
          mWC.DownloadStringAsync( new Uri( url ) );
        }

        return true;
      }
      catch { }

      return false;
    }

    // Load: Loads from the current session version
    public void Load( BoundingBox bb )
    {
      // A map reload with no text filters that does not clear the list; the return value of Search
      // is dropped.
      Search( bb, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, false );
    }


    // Event: GPSies webclient search download completed
    void mWC_DownloadStringCompleted( object sender, DownloadStringCompletedEventArgs e )
    {
      // A cancelled request ends here without SendEventUpdateDone, unlike a failed one.
      if( e.Cancelled )
        return;

      // Parse xml objects
      try
      {
        // Read document and root element
        XDocument xdoc = XDocument.Parse( e.Result );
        XElement rootEl = xdoc.Root;
        // Child names are looked up in the root's default namespace, so the tracks and their
        // children must use that same namespace.
        XNamespace ns = rootEl.GetDefaultNamespace();

        LoadedType = TrackType.Unknown;
        if( Filters.Count > 0 )
        {
          TrackFilter tf = (TrackFilter)Filters[ 0 ];
          if( tf.Bike )
            LoadedType = TrackType.Bike;
          else if( tf.Hiking )
            LoadedType = TrackType.Hike;
          else if( tf.Jogging )
            LoadedType = TrackType.Jogging;
        }

        // Get track list
        XElement tracks = rootEl.Element( ns + "tracks" );
        // A response without a tracks element adds nothing, but the list is still sorted and
        // trimmed and the update is still signalled.
        if( tracks != null )
        {
          // Loop through tracks
          foreach( XElement track in tracks.Elements( ns + "track" ) )
          {
            GPSiesWaypoint wp = new GPSiesWaypoint();
            
            // Read track info
            wp.Position.Set( Convert.ToDouble( track.Element( ns + "startPointLon" ).Value, culEN ), Convert.ToDouble( track.Element( ns + "startPointLat" ).Value, culEN ), false );
            // Start and end points are set longitude first. A missing coordinate element throws
            // here, which stops the loop and leaves the tracks added so far in the list.
            wp.EndPoint.Set( Convert.ToDouble( track.Element( ns + "endPointLon" ).Value, culEN ), Convert.ToDouble( track.Element( ns + "endPointLat" ).Value, culEN ), false );
            wp.TrackType = GetElement( track, ns + "trackProperty" );

            // The comparison ignores case through ToUpper; any other value, including an empty
            // one, gets the one-way type.
            if( wp.TrackType.ToUpper().Equals( "ROUNDTRIP" ) )
              wp.WayPointType = WayPointTypes.GetType( "track_roundtrip", true );
            else
              wp.WayPointType = WayPointTypes.GetType( "track_oneway", true );

            wp.Name = GetElement( track, ns + "title" );
            wp.FileID = GetElement( track, ns + "fileId" );
            wp.DownloadLink = GetElement( track, ns + "downloadLink" );
            // GetElement returns an empty string for a missing element, and these conversions
            // reject empty strings, so one incomplete track ends the parse.
            wp.CreatedDate = Convert.ToDateTime( GetElement( track, ns + "createdDate" ), culEN );
            wp.ChangedDate = Convert.ToDateTime( GetElement( track, ns + "changedDate" ), culEN );
            wp.TrackQuality = Convert.ToInt32( GetElement( track, ns + "technicalTrackQuality" ) );

            wp.Length = Convert.ToDouble( GetElement( track, ns + "trackLengthM" ), culEN );
            wp.Points = Convert.ToInt32( GetElement( track, ns + "countTrackpoints" ) );

            wp.TrackType = GetElement( track, ns + "trackProperty" );

            wp.MinHeight = Convert.ToDouble( GetElement( track, ns + "altitudeMinHeightM" ), culEN );
            wp.MaxHeight = Convert.ToDouble( GetElement( track, ns + "altitudeMaxHeightM" ), culEN );
            wp.ClimbHeight = Convert.ToDouble( GetElement( track, ns + "totalAscentM" ), culEN );
            wp.DescentHeight = Convert.ToDouble( GetElement( track, ns + "totalDescentM" ), culEN );

            // The Description shows the formatted length. A track is then added only if no item
            // with the same name is already in the list, so repeated reloads do not duplicate it.
            wp.Description = "{0}".fc( UnitFormat.GetLengthText( wp.Length ) );

            // Check if name doesn't already exist
            if( this[ wp.Name ] == null )
              Add( wp );
          }
        }

        // Order and limit list
        OrderByDistance();
        // Trimming after OrderByDistance keeps only the first MaxListCount items in that order.
        // Each pass removes the item at index MaxListCount, so 23 items with MaxListCount 20 lose
        // three and keep indexes 0 to 19.
        while( Count > MaxListCount )
          RemoveAt( MaxListCount );

        // Distance texts are computed after trimming, so they are made only for the items that
        // remain.
        CalcDistanceText();       
      }
      catch( Exception ex )
      {
        // Parse errors, and download errors raised when e.Result is read, are shown in a message
        // box; the list keeps whatever was added before the failure.
        MessageBox.Show( ex.Message );
      }

      // Raised after both success and error, so each request that was not cancelled ends with an
      // update signal.
      SendEventUpdateDone();
    }


    // Load the track for the given waypoint
    public bool Load( GPSiesWaypoint wp )
    {
      // Refuses while a track download is pending or when no waypoint is given; a running search
      // does not block it.
      if( mWC_TrackLoad.IsBusy || wp == null )
        return false;

      try
      {
        // Build url and send
        string url = "http://www.gpsies.com/download.do?fileId={0}&filetype=gpxTrk".fc( wp.FileID );

        // LastLoadedTrack is replaced before the download starts, and its FileName is the same
        // fixed name the completion handler writes to.
        LastLoadedTrack = new Track.Track();
        LastLoadedTrack.Name = wp.Name;
        LastLoadedTrack.FileName = "gpsies_track.gpx";

        mWC_TrackLoad.DownloadStringAsync( new Uri( url ) );
        return true;
      }
      catch( Exception )
      {        
      }

      return false;
    }

    // Event: Track loaded
    void mWC_TrackLoad_DownloadStringCompleted( object sender, DownloadStringCompletedEventArgs e )
    {
      // On error nothing is written and TrackLoaded is not raised, while LastLoadedTrack still
      // holds the new, empty track.
      if( e.Error == null )
      {
        string result = e.Result as string;

        // Save track
        using( var asf = IsolatedStorageFile.GetUserStoreForApplication() )
        {
          // FileMode.Create replaces the previous download, so only the latest track is kept under
          // this fixed name.
          using( IsolatedStorageFileStream file = new IsolatedStorageFileStream( "gpsies_track.gpx", FileMode.Create, asf ) )
          {
            var encoding = new UTF8Encoding();
            var data = encoding.GetBytes( result );
            file.Write( data, 0, data.Length );
            file.Close();
          }
        }

        // The event is dispatched to the UI thread so that handlers may touch UI objects; it fires
        // after the file has been written and closed.
        Deployment.Current.Dispatcher.BeginInvoke( () =>
        {
          if( TrackLoaded != null )
            TrackLoaded( this, new EventArgs() );
        } );
      }
    }


    // Helper: Returns the content of an xml element
    protected string GetElement( XElement xe, XName name )
    {
      // Returns an empty string, never null, when the parent or the child is missing, and callers
      // pass that straight to conversions.
      if( xe == null )
        return string.Empty;

      XElement el = xe.Element( name );
      if( el != null )
        return el.Value;

      return string.Empty;
    }

    // Helper: Gets the content of an xml attribute
    protected string GetAttribute( XElement xe, XName name )
    {
      // Follows the same rules as GetElement, but reads an attribute.
      if( xe == null )
        return string.Empty;

      XAttribute at = xe.Attribute( name );
      if( at != null )
        return at.Value;

      return string.Empty;
    }
  }
}
