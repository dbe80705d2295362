/*
 * Lists the two preview buttons; Info is zero and Go is one.
 */
namespace MyTrax.Controls
{
    public enum PreviewButton
    {
        Info,
        Go
    }
}
