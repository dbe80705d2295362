/*
 * Extension helpers that walk up the WPF visual tree from an element, yielding each parent that is
 * a FrameworkElement.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace MyTrax
{
    internal static class  TreeHelpers
    {
        public static IEnumerable<FrameworkElement> GetVisualAncestors(this FrameworkElement node)
        {
            // The node itself is never yielded, and the walk stops at the first parent that is
            // missing or not a FrameworkElement.
            for (FrameworkElement parent = TreeHelpers.GetVisualParent(node); parent != null; parent = TreeHelpers.GetVisualParent(parent))
            {
                yield return parent;
            }
        }

        public static FrameworkElement GetVisualParent(this FrameworkElement node)
        {
            return VisualTreeHelper.GetParent(node) as FrameworkElement;
        }

    }

}
