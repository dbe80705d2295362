/*
 * Numbers the info navigation panel's buttons and its pages as two separate enums.
 */
namespace MyTrax.Controls
{
    public enum InfoNavigationPanelButton
    {
        Info1 = 0,
        Info2 = 1,
        Info3 = 2,
        Info4 = 3,
        /// <summary>
        /// Target follows the four Info buttons and takes the value four.
        /// </summary>
        Target = 4
    }

    public enum InfoNavigationPanelPage
    {
        InfoPanelPage1 = 0,
        InfoPanelPage2 = 1,
        GPSCoordinatePage = 2,
        NavigationPage = 3,
        TargetPage = 4,
        EmptyPage = 5
    }

}
