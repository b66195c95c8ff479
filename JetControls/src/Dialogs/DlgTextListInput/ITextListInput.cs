/*
 * COM dual interface: a caller initializes it with text, a resource ID and a resource type, then
 * reads the result string.
 */
using System;
using Solnolia.Common.Contracts.Enum;
using System.Runtime.InteropServices;

namespace Solnolia.Controls.Dialogs.DlgTextListInput
{
    [ComVisible(true), Guid("9775610A-1CCF-4093-A727-C43B84E92A5E")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ITextListInput
    {
        void Initialize(string text, string resourceId, ResourceType resourceType);
        string GetResult();
    }
}
