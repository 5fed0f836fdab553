using System;

namespace ArchestrA.AlarmGrid.UI.Grid.Properties
{
    /// <summary>
    /// Keeps track of the default values used when alarm gets acknowledged.
    /// </summary>
    /// <remarks>
    /// <para>This is a Nested class</para>.
    /// </remarks> 
    [Serializable]
    public class AckComment : IDisposable, ICloneable
    {
        #region Data Members

        /// <summary>
        /// Acknowledge comment defaults, serializable and copied through Clone.
        /// </summary>
        private string m_DefaultValue = "";
        private bool m_UseDefault = false;

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the default value for acknowledge comment.
        /// </summary>
        public string DefaultValue
        {
            get 
            {
                // After Dispose nulls the field, the getter still returns "" so callers never see
                // null.
                if (m_DefaultValue == null)
                {
                    return "";
                }

                return m_DefaultValue;
            }
            set 
            {
                m_DefaultValue = value;
            }
        }

        /// <summary>
        /// Gets /Sets a bool value indicating whether to use default value or not.
        /// </summary>
        public bool UseDefault
        {
            get 
            {
                return m_UseDefault;
            }
            set 
            {
                m_UseDefault = value;
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases the resources.
        /// </summary>
        /// <remarks></remarks>
        public void Dispose()
        {
            m_DefaultValue = null;
            m_UseDefault = false;
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns> An object.</returns>
        /// <remarks></remarks>
        public object Clone()
        {
            // Copied through the properties, so a null value is cloned as "".
            AckComment ackComment = new AckComment();
            ackComment.DefaultValue = DefaultValue;
            ackComment.UseDefault = UseDefault;
            return ackComment;
        }

        #endregion
    }
}
