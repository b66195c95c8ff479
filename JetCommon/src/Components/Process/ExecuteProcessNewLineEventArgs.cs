/*
 * Carries one line of process output or status text with its running number in the current run;
 * both are set only through the constructor.
 */
using System;

namespace Solnolia.Common.Components.Process
{
    public class ExecuteProcessNewLineEventArgs : EventArgs
    {
        public ExecuteProcessNewLineEventArgs(int lineNo, string text)
        {
            LineNo = lineNo;
            Text = text;
        }

        public int LineNo { get; private set; }
        public string Text { get; private set; }
    }
}
