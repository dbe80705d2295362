namespace MyTrax.Model.WayPoint
{
    /// <summary>
    /// The marker kinds that WayPointTypes.Fill creates; Undefined marks a kind built on the fly (POI icons).
    /// </summary>
    public enum WayPointTypeEnum
    {
        Undefined, Standard, Address, Track_Roundtrip, Track_Oneway, FlagGreen, FlagBlue, Final, Target, Panoramio,
        GeocacheTraditional, GeocacheTraditionalFound, GeocacheMulti, GeocacheMultiFound, GeocacheUnknown, GeocacheUnknownFound,
        GeocacheEarth, GeocacheEarthFound, GeocacheEvent, GeocacheEventFound, GeocacheMegaEvent, GeocacheMegaEventFound,
        GeocacheWhereigo, GeocacheWhereigoFound, GeocacheLetterbox, GeocacheLetterboxFound, GeocacheVirtual, GeocacheVirtualFound,
        GeocacheWebcam, GeocacheWebcamFound, GeocacheTrashOut, GeocacheTrashOutFound, GeocacheStation, ParkingArea,
        MunzeeNormal, MunzeeNormalFound, MunzeeVirtual, MunzeeVirtualFound, MunzeeMystery, MunzeeMysteryFound,
        PointSmall, PointSmallRed, PointMedium
    }
}
