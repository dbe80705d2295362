namespace MyTrax.Model.WayPoint
{
    /// <summary>
    /// What a loaded list of waypoints is for; NewStage: the stages of multi-caches.
    /// </summary>
    public enum StartWayPointType
    {
        NewStage
    }
}
