/*
 * Describes a view that takes the text column definitions for its output list.
 */
using System.Collections.Generic;
using OutputWindow_Contracts.Models;

namespace OutputWindow_Contracts.Views
{
    public interface IOutputListView
    {
        void ConfigureColumns(IList<IOutputListTextColumnDefinition> colDefinitions);
    }
}
