/*
 * Extends a map waypoint with the photo id, title, links and owner of one photo entry, as in the
 * JSON sample below, and can clone itself.
 */
namespace MyTrax.Model.WayPoint
{
    /*
     * response example:
     * 	{
		"count": 500,
		"photos": [{
			"photo_id": 57012993,
			"photo_title": "Panoramio Map Feb 2012",
			"photo_url": "http://www.panoramio.com/photo/57012993",
			"photo_file_url": "http://static0.mw.panoramio.com/photos/small/57012993.jpg",
			"longitude": 2.1640776,
			"latitude": 41.3940287,
			"width": 500,
			"height": 282,
			"upload_date": "25 February 2011",
			"owner_id": 3540580,
			"owner_name": "Panoramio team",
			"owner_url": "http://www.panoramio.com/user/3540580"
		}]
		}
     */ 
    public class PanoramioWayPoint :MapWaypoint
    {
        public string PhotoId { get; set; }
        public string PhotoTitle { get; set; }
        public string PhotoUrl { get; set; }
        public string PhotoFile { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string UserUrl { get; set; }
        public string UploadDate { get; set; }

        /// <summary>
        /// All strings start empty, so fields missing from a response read as empty, not null.
        /// </summary>
        public PanoramioWayPoint()
            : base()
        {
            PhotoId = string.Empty;
            PhotoTitle = string.Empty;
            PhotoUrl = string.Empty;
            PhotoFile = string.Empty;
            UserId = string.Empty;
            UserName = string.Empty ;
            UserUrl = string.Empty;
            UploadDate = string.Empty;
        }

        /// <summary>
        /// Base fields come through the base copy constructor, then each photo field is copied.
        /// </summary>
        public PanoramioWayPoint(PanoramioWayPoint other)
            : base(other)
        {
            PhotoId = other.PhotoId;
            PhotoTitle = other.PhotoTitle;
            PhotoUrl = other.PhotoUrl;
            PhotoFile = other.PhotoFile;
            UserId = other.UserId;
            UserName = other.UserName;
            UserUrl = other.UserUrl;
            UploadDate = other.UploadDate;
        }

        /// <summary>
        /// Cloning goes through the copy constructor so the photo fields come along, then the
        /// copy's Image is set to null, so it starts without the picture.
        /// </summary>
        public override MapWaypoint Clone()
        {
            PanoramioWayPoint New = new PanoramioWayPoint(this);
            New.Image = null;
            return New;
        }
    }
}
