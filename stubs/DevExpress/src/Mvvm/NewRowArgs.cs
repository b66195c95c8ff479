// Stand-in for the DevExpress UI library (Mvvm.Xpf): the argument of a grid's adding-new-row command.
namespace DevExpress.Mvvm.Xpf
{
    public class NewRowArgs
    {
        /// <summary>The row object the command sets; the grid adds it to its items.</summary>
        public object Item { get; set; }
    }
}
