/*
 * Shows the wait cursor on a form while an instance lives: the constructor saves the form's
 * current cursor and swaps in the wait cursor, and Dispose or Close puts the saved one back. A
 * null form is ignored.
 */
using System;
using System.Windows.Forms;

namespace GALRANIA.Common
{
    class WaitCursor : IDisposable
    {
        private readonly Form m_Form;
        private readonly Cursor m_Cursor;

        public WaitCursor(Form form)
        {
            m_Form = form;
            if (m_Form != null)
            {
                m_Cursor = m_Form.Cursor;
                m_Form.Cursor = Cursors.WaitCursor;
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Close();
        }

        #endregion

        internal void Close()
        {
            if (m_Form != null)
            {
                m_Form.Cursor = m_Cursor;
            }
        }
    }
}
