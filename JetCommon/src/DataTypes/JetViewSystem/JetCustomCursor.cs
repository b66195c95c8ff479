/*
 * Saves the current Windows Forms cursor and switches to another when an instance is created, then
 * restores the saved cursor on Dispose. A using block around slow work therefore shows the cursor
 * only for the duration of that work.
 */
using System;
using System.Windows.Forms;

namespace Solnolia.Common.DataTypes.JetViewSystem
{
    public class JetCustomCursor : IDisposable
    {
        private readonly Cursor m_InitialCursor;  
        
        private JetCustomCursor(Cursor cursor)
        {
            // REMARK: for mouse cursor updating!
            m_InitialCursor = Cursor.Current;
            Application.DoEvents();
            Cursor.Current = cursor;
        }

        public static JetCustomCursor WaitCursor
        {
            // Each read creates a new instance and changes the cursor immediately; the instance
            // has to be disposed to restore the earlier cursor.
            get { return new JetCustomCursor(Cursors.WaitCursor); }
        }

        public static JetCustomCursor Default
        {
            get { return new JetCustomCursor(Cursors.Default); }
        }


        public void Dispose()
        {
            Cursor.Current = m_InitialCursor;
        }
    }
}
