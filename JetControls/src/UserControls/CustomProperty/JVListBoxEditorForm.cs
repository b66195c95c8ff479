/*
 * Two small data holders: an event-argument type that carries an integer length only the class
 * itself can set, and a wrapper around one string value that stays settable.
 */
namespace Solnolia.Controls.UserControls.CustomProperty
{
    using System;

    /// <summary> 
    /// Length changed event args class
    /// </summary>
    public class LengthChangedArgs : EventArgs
    {
        public LengthChangedArgs(int length)
        {
            Length = length;
        }

        public int Length
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// List entry class
    /// </summary>
    internal class ListEntry
    {
        public ListEntry(string value)
        {
            Value = value;
        }

        public string Value
        {
            get;
            set;
        }
    }
}
