/*
 * Declares the enums and event-argument classes for an IP address control. Direction, Action and
 * Selection describe how focus moves between fields. The argument classes carry a field index,
 * plus either text or the details of a focus move.
 */
using System;

namespace Solnolia.Controls.ViewClasses.JVIPAddressControl
{
    public enum Direction { Up, Down, Right, Left, None }
    public enum Action { Forward, Backward, FirstPosition, LastPosition }
    public enum Selection { All, FirstCharacter, LastCharacter }

    #region Event Args and Delegate routines

    /// <summary>
    /// Public event data naming the field, by zero-based index, whose text changed, together with
    /// that text.
    /// </summary>
    public class FieldChangedEventArgs : EventArgs
    {
        private int _fieldIndex;
        private string _text;

        public int FieldIndex
        {
            get { return _fieldIndex; }
            set { _fieldIndex = value; }
        }
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }
    }
    /// <summary>
    /// Internal event data for handing focus from one field to another. Action and Direction say
    /// where focus goes, and Selection says how much of the target field's text gets selected.
    /// </summary>
    internal class CedeFocusEventArgs : EventArgs
    {
        private int _fieldIndex;
        private Action _action;
        private Direction _direction;
        private Selection _selection;

        public int FieldIndex
        {
            get { return _fieldIndex; }
            set { _fieldIndex = value; }
        }
        public Action Action
        {
            get { return _action; }
            set { _action = value; }
        }
        public Direction Direction
        {
            get { return _direction; }
            set { _direction = value; }
        }
        public Selection Selection
        {
            get { return _selection; }
            set { _selection = value; }
        }

    }

    /// <summary>
    /// Internal counterpart of FieldChangedEventArgs, with the same two values: field index and
    /// text.
    /// </summary>
    internal class TextChangedEventArgs : EventArgs
    {
        private int _fieldIndex;
        private string _text;

        public int FieldIndex
        {
            get { return _fieldIndex; }
            set { _fieldIndex = value; }
        }
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }
    }
    #endregion
}
