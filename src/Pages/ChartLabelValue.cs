/*
 * Holds one chart entry: a text label with its numeric value.
 */
namespace MyTrax.Pages
{
    public class ChartLabelValue
    {
        public string label { get; set; }

        public double val { get; set; }

        public ChartLabelValue()
        {
        }
    }
}
