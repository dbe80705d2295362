namespace MyTrax.Pages
{
    /// <summary>
    /// One entry of a sort-by list; the list shows its caption.
    /// </summary>
    public class SortByMenuItem
    {
        public string Caption { get; set; }

        public SortByMenuItem(string caption)
        {
            Caption = caption;
        }

        public override string ToString()
        {
            return Caption;
        }
    }
}
