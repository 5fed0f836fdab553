using System;

using ArchestrA.AlarmGrid.UI.Grid;

namespace ArchestrA.AlarmGrid.UI.Action
{
    /// <summary>
    // The base class for the dialog related action.
    /// </summary>
    public class BaseAction
    {

        #region Protected Properties
        /// <summary>
        /// Null until a derived action assigns it; nothing in this class sets it, so derived
        /// actions must assign it before use.
        /// </summary>
        protected AlarmClient GridControl
        {
            get { return m_gridControl; }
            set { m_gridControl = value; }
        }
        #endregion
        #region Member variables.
        private AlarmClient m_gridControl = null;
        #endregion
    }
}
