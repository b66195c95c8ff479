/*
 * Plain mutable pair of double X and Y values, with the origin as default, a value constructor and
 * a copy constructor.
 */
namespace Solnolia.Common.DataTypes.JetViewSystem
{
    /// <summary>
    /// A simple class to give us double Points
    /// </summary>
    public class JVPoint
    {
        public JVPoint()
        {
            X = 0;
            Y = 0;
        }

        public JVPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public JVPoint(JVPoint source)
        {
            // The coordinates are copied as values, so later changes to either point do not affect
            // the other; a null source throws.
            X = source.X;
            Y = source.Y;
        }

        public double X { get; set; }

        public double Y { get; set; }
    }
}
