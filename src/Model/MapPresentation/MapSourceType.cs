/*
 * Five map source kinds numbered 0 to 4; Road is the default.
 */
namespace MyTrax.Model.MapPresentation
{
    public enum MapSourceType
    {
        Road, Satellite, Terrain, Hybrid, Shading,
    }
}
