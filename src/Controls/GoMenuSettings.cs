/*
 * Plain settable values: FadeIn turns the flags into button states once, while TargetName and
 * TargetPosition are read again from the same instance when an entry is tapped.
 */
using MyTrax.Model;

namespace MyTrax.Controls
{
    // What GoMenu.FadeIn offers for one target.
    public class GoMenuSettings
    {
        public bool TargetEnabled { get; set; }
        public bool CenterEnabled { get; set; }
        public bool NavigationEnabled { get; set; }
        public bool RouteNavigationVisible { get; set; }
        public bool RouteCalcVisible { get; set; }
        public bool RouteEnabled { get; set; }
        public bool RouteAEnabled { get; set; }
        public PointD TargetPosition { get; set; }
        public string TargetName { get; set; }
        public GoMenuRouteType RouteType { get; set; }
    }
}
