/*
 * Holds a custom message string for the grid. Reading CustomMessage never yields null, because a
 * stored null is returned as an empty string.
 */
namespace ArchestrA.AlarmGrid.UI.Grid.Properties
{
    using System;

    public class ShowMessage : IDisposable
    {
        string m_CustomMessage = "";
        public string CustomMessage
        {
            get { if (m_CustomMessage == null) return ""; else return this.m_CustomMessage; }
            set { this.m_CustomMessage = value; }
        }

        #region IDisposable Members

        public void Dispose()
        {
          
        }

        #endregion
    }
}
