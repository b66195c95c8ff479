/*
 * Internal extension of IOutputListItem that adds a read-only description, project name and Guid,
 * object ID and unsigned error code.
 */
using System;
using OutputWindow_Contracts.Models;

namespace Solnolia.Controls.UserControls.OutputWindow
{
    internal interface IOutputListItemBuild : IOutputListItem
    {
        string Description { get; }
        string ProjectName { get; }
        int ObjectId { get; }
        uint ErrorCode { get; }
        Guid ProjectGuid { get; }
    }
}
