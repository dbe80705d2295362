/*
 * Searches a tree of panels, depth first, for an application bar icon button that is held as the
 * content of a content control and whose text matches exactly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Phone.Shell;

namespace MyTrax
{
    public static class AppBarExtensions
    {
        private static void FindAppBarButton(Panel parent, string text, ref ApplicationBarIconButton button)
        {
            // A null parent returns at once and leaves the ref result as it was.
            if (parent == null) return;
            foreach (UIElement child in parent.Children)
            {
                if (child != null && child is ContentControl && ((ContentControl)child).Content != null && ((ContentControl)child).Content is ApplicationBarIconButton &&
                    ((ApplicationBarIconButton)((ContentControl)child).Content).Text.Equals(text))
                {
                    button = (ApplicationBarIconButton)((ContentControl)child).Content;
                    return;
                }

                // The loop goes on after this recursive call, so a match found later in the walk
                // replaces an earlier one.
                if (child != null && child is Panel)
                    FindAppBarButton((Panel)child, text, ref button);

            }
        }
    }
}
