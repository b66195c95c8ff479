/*
 * Passes output messages and clear requests from any caller to whatever has subscribed to these
 * static members. When there is no subscriber, AddItem and Clear do nothing.
 */
using System;

namespace Solnolia.Controls.UserControls.OutputWindow
{
    public static class OutputListController
    {
        /// <summary>
        /// type defines if Error, Warning, Information
        /// </summary>
        /// <param name="type"></param>
        /// <param name="text"></param>
        /// <param name="code"></param>
        public delegate void AddItemEventHandler(Guid projectGuid, int objectId, int type, string text, long code);
        
        /// <summary>
        /// Receives every AddItem call; type is an integer log kind that the subscriber interprets.
        /// </summary>
        public static event AddItemEventHandler OnAddItemHandler;
        /// <summary>
        /// A plain Action field, so assigning to it with '=' replaces every existing subscriber.
        /// </summary>
        public static Action OnClear;

        public static void AddItem(Guid projectGuid, int objectId, int type, string text, long code)
        {
            if (OnAddItemHandler != null)
            {
                OnAddItemHandler?.Invoke(projectGuid, objectId, type, text, code);
            }
        }

        public static void Clear()
        {
            OnClear?.Invoke();
        }
    }
}
