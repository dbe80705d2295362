/*
 * Three anchor positions numbered 0 to 2; Start is the default.
 */
namespace MyTrax.Model.MapVector.Rule
{
    public enum Anchor
    { 
        Start, Middle, End
    }
}
