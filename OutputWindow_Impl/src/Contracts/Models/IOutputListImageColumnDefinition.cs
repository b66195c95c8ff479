/*
 * Extends a text column definition with a WPF IValueConverter.
 */
using System.Windows.Data;

namespace OutputWindow_Contracts.Models
{
    public interface IOutputListImageColumnDefinition : IOutputListTextColumnDefinition
    {
        IValueConverter Converter { get; }
    }
}
