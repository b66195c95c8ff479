/*
 * Plain mutable width and height pair in doubles, zero by default, with a value constructor and a
 * copy constructor.
 */
namespace Solnolia.Common.DataTypes.JetViewSystem
{
    /// <summary>
    /// Defines a drawing Size
    /// </summary>
    public class JVSize
    {
        public JVSize()
        {
            Width = 0;
            Height = 0;
        }

        /// <summary>
        /// The first argument becomes Width and the second Height.
        /// </summary>
        public JVSize(double x, double y)
        {
            Width = x;
            Height = y;
        }

        public JVSize(JVSize source)
        {
            Width = source.Width;
            Height = source.Height;
        }

        public double Width { get; set; }

        public double Height { get; set; }
    }
}
