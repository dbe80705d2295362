/*
 * Three line cap styles numbered 0 to 2; Round is the default.
 */
namespace MyTrax.Model.MapVector.Rule
{
    public enum LineCap
    {
        Round, Square, Butt
    }
}
