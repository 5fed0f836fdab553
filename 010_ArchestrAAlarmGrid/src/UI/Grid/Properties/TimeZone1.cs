/*
 * Presents the grid's time zone to a property grid as a display name, while the grid itself is set
 * by standard name. The getter looks up the stored name through the grid's TimeFormatManager and
 * returns that zone's DisplayName. The setter resolves a display name to a StandardName and passes
 * it to AlarmClient.SetTimeZone. Getter failures yield an empty string; setter failures go to the
 * grid's error display.
 */
namespace ArchestrA.AlarmGrid.UI.Grid.Properties
{
    using System;
    using ArchestrA.HistClient.Database;
    using ElleLix.HistClient.Database;
    using ElleLix.HistClient.Util;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Linq;
    using ArchestrA.AlarmGrid.UI.Grid;
    using ArchestrA.AlarmGrid.Common.Util;    
    using ArchestrA.AlarmGrid.Common.Constants;

    public class TimeZone1
    {
        #region property
        private AlarmClient m_ControlGrid;
        internal AlarmClient ControlGrid
        {
            get { return m_ControlGrid; }
            set { m_ControlGrid = value; }
        }
        /// <summary>
        /// Standard name of the current zone. The TimeZone setter in this class never writes it.
        /// </summary>
        internal string m_TimeZone = "";
        private TimeZone1()
        { }
        public TimeZone1(AlarmClient controlGrid)
        {
            m_ControlGrid = controlGrid;
        }
       
        [TypeConverter(typeof(TimeZoneConverter))]        
        [RefreshPropertiesAttribute(RefreshProperties.All)]
        public string TimeZone
        {
            get 
            {
                // Any failure, including an unknown name, returns an empty string instead of
                // throwing.
                try
                {
                    if (m_TimeZone == null)
                        m_TimeZone = "";
                    aaServers server = new aaServers();
                    aaTimeZone timezone = m_ControlGrid.TimeFormatManager.GetTimeZone(server, m_TimeZone);
                    if (timezone == null)
                    {
                        return "";
                    }
                    return timezone.DisplayName; 
                }
                catch (Exception)
                {
                    return "";
                }
            }
            set 
            {
                string timezoneName;
                // Null and empty both become an empty name, which is still passed to SetTimeZone.
                if (value == null)
                {
                    timezoneName = "";
                }
                else if (value == "")
                {
                    timezoneName = "";
                }
                else
                {
                    aaServers server = new aaServers();
                    aaTimeZone timezone = ControlGrid.TimeFormatManager.GetTimeZoneByDisplayName(server, value);
                    // An unknown display name is reported, and the current zone is left unchanged.
                    if (timezone == null)
                    {
                        ControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_InvalidTimeZone", value));
                        return;
                    }
                    timezoneName = timezone.StandardName;
                }
                // A false return from SetTimeZone is reported with the standard name, not the
                // display name that was entered.
                if (!m_ControlGrid.SetTimeZone(timezoneName))
                {
                    ControlGrid.RuntimeBehaviorManager.DisplayErrorMessage(StringUtil.GetErrorMessage("Error_InvalidTimeZone", timezoneName));
                }
            }
        }
        #endregion
    }
}
