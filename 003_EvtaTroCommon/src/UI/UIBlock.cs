using System;
using System.Windows.Forms;

namespace EvtaTro.Common.UI
{
    /// <summary>
    /// Shows the wait cursor over the application for the length of a using block.
    /// </summary>
    public static class UIBlock
    {
        public static IDisposable BeginWaitCursorBlock()
        {
            return new WaitCursorBlock();
        }

        private class WaitCursorBlock : IDisposable
        {
            public WaitCursorBlock()
            {
                Application.UseWaitCursor = true;
                Cursor.Current = Cursors.WaitCursor;
            }

            public void Dispose()
            {
                Application.UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
            }
        }
    }
}
