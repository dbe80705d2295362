/*
 * Five route types numbered 0 to 4; Fastest is the default.
 */
namespace MyTrax.Model.Route
{
    public enum RouteType
    { 
        Fastest, Shortest, Pedestrian, Bicycle, Multimodal 
    }
}
