using System;

namespace Solnolia.JVWorkspaceModel.WorkspaceEventArgs
{
    /// <summary>
    /// Event data for adding a variable to a component: the XML describing the dropped variable.
    /// </summary>
    public class AddVariableToComponentEventArgs : EventArgs
    {
        public AddVariableToComponentEventArgs(string xmlData)
        {
            XMLData = xmlData;
        }

        public string XMLData { get; private set; }
    }
}
