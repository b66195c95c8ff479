/*
 * Sets the output list columns from definitions, adds one or more items through a params array,
 * and clears the items.
 */
using System.Collections.Generic;
using OutputWindow_Contracts.Models;

namespace OutputWindow_Contracts.ViewModels
{
    public interface IOutputListService
    {
        void ConfigColumns(IList<IOutputListTextColumnDefinition> colDefinitions);
        void Add(params IOutputListItem[] items);
        void Clear();
    }
}
