/*
 * Carries one GoMenu choice, the ticked route type and the target position to MenuSelected
 * subscribers; the protected setters keep them read-only outside subclasses.
 */
using System;
using MyTrax.Model;

namespace MyTrax.Controls
{
    public class GoMenuEventArgs : EventArgs
    {
        public GoMenuEventArgs(GoMenuItem menu_item, GoMenuRouteType route_type, PointD target_point)
        {
            MenuItem = menu_item;
            RouteType = route_type;
            TargetPoint = target_point;
        }

        public GoMenuItem MenuItem { get; protected set; }

        public GoMenuRouteType RouteType { get; protected set; }

        public PointD TargetPoint { get; protected set; }
    }
}
