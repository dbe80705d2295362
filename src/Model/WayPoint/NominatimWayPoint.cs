/*
 * Carries one search result's address parts, icon and identifiers on top of a map waypoint.
 */
namespace MyTrax.Model.WayPoint
{
    public class NominatimWayPoint : MapWaypoint
    {
        public string HouseNumber { get; set; }
        public string Road { get; set; }
        public string Village { get; set; }
        public string Town { get; set; }
        public string Neighbourhood { get; set; }
        public string Suburb { get; set; }
        public string CityDistrict { get; set; }
        public string City { get; set; }
        public string County { get; set; }
        public string Postcode { get; set; }
        public string StateDistrict { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string CountryCode { get; set; }
        public string Place { get; set; }
        public string Hamlet { get; set; }
        public string ResultIcon { get; set; }
        public string PlaceId { get; set; }
        public string Class { get; set; }



        /// <summary>
        /// Every string starts empty, not null. NominatimManager can therefore test Length on City,
        /// Town and the other fields without null checks, and any part a response lacks reads as
        /// empty.
        /// </summary>
        public NominatimWayPoint()
            : base()
        {
            HouseNumber = string.Empty;
            Road = string.Empty;
            Village = string.Empty;
            Town = string.Empty;
            Neighbourhood = string.Empty;
            Suburb = string.Empty;
            City = string.Empty;
            CityDistrict = string.Empty;
            County = string.Empty;
            Postcode = string.Empty;
            StateDistrict = string.Empty;
            State = string.Empty;
            Country = string.Empty;
            CountryCode = string.Empty;
            Place = string.Empty;
            Hamlet = string.Empty;
            ResultIcon = string.Empty;
            PlaceId = string.Empty;
            Class = string.Empty;
          


        }
    }
}
