/*
 * Column definition giving a caption, a width and a property name.
 */
namespace OutputWindow_Contracts.Models
{
    public interface IOutputListTextColumnDefinition
    {
        string Caption { get; }
        double Width { get; }
        string PropertyName { get; }
    }
}
