/*
 * A mutable pair of single-precision coordinates; the empty constructor leaves both at zero.
 */
namespace MyTrax.Model
{
    public class PointF
    {
        public float X { get; set; }
        public float Y { get; set; }

        public PointF() { }

        public PointF(float x, float y)
        {
            X = x;
            Y = y;
        }
    }
}
