/*
 * Holds whether a no-records message is enabled and its text. It starts disabled with an empty
 * message, and its Dispose holds no resources and does nothing.
 */
using System;
namespace ArchestrA.AlarmGrid.UI.Grid.Properties
{
    public class NoRecordsMessage : System.IDisposable
    {
        bool m_Enabled = false;
        string m_Message = "";

        public bool Enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public string Message
        {
            get { return m_Message; }
            set { m_Message = value; }
        }

        #region IDisposable Members

        public void Dispose()
        {

        }
        #endregion
    }
}
