/*
 * Holds the track data of one GPSies search result on top of the base map waypoint, with
 * constructors for empty and copied instances and a Clone that leaves out the display image.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MyTrax.Model.WayPoint
{  
  public class GPSiesWaypoint : MapWaypoint
  {
    public string FileID { get; set; }
    public string DownloadLink { get; set; }
    public DateTime CreatedDate { get; set; }
    public DateTime ChangedDate { get; set; }
    public int TrackQuality { get; set; }
    public string TrackType { get; set; }
    public PointD EndPoint { get; set; }
    public double Length { get; set; }
    public int Points { get; set; }
    public double MinHeight { get; set; }
    public double MaxHeight { get; set; }
    public double ClimbHeight { get; set; }
    public double DescentHeight { get; set; }

    /// <summary>
    /// Both are computed on every read, so they follow later changes to Length or ClimbHeight.
    /// </summary>
    public string LengthString { get { return UnitFormat.GetLengthText( Length ); } }
    public string AscentString { get { return UnitFormat.GetLengthText( ClimbHeight ); } }

    // C'Tor
    public GPSiesWaypoint()
    {
      FileID = string.Empty;
      DownloadLink = string.Empty;
      CreatedDate = DateTime.MinValue;
      ChangedDate = DateTime.MinValue;
      // Start values kept until the manager fills these fields from a search result.
      TrackQuality = -1;
      TrackType = "N/A";
      EndPoint = new PointD();
      Length = 0.0;
      Points = 0;
      MinHeight = 0;
      MaxHeight = 0;
      ClimbHeight = 0;
      DescentHeight = 0;
    }

    // C'Tor2: Copy
    public GPSiesWaypoint( GPSiesWaypoint other )
      : base( other )
    {
      FileID = other.FileID;
      DownloadLink = other.DownloadLink;
      CreatedDate = other.CreatedDate;
      ChangedDate = other.ChangedDate;
      TrackQuality = other.TrackQuality;
      TrackType = other.TrackType;
      // A new PointD is made so that the copy and the original do not share one end point object.
      EndPoint = new PointD( other.EndPoint.X, other.EndPoint.Y );
      Length = other.Length;
      Points = other.Points;
      MinHeight = other.MinHeight;
      MaxHeight = other.MaxHeight;
      ClimbHeight = other.ClimbHeight;
      DescentHeight = other.DescentHeight;
    }


    // Clone: Creates a new clone
    public override MapWaypoint Clone()
    {
      // Built through the copy constructor, so the base fields come from MapWaypoint's copy
      // constructor and the track fields from this class.
      GPSiesWaypoint clone = new GPSiesWaypoint( this );

      // Don't copy runtime representation
      clone.Image = null;

      return clone;
    }
  }
}
