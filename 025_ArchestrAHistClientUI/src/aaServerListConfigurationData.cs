/*
 * Describes the server list configuration page to a host that consumes ICustomConfigurationData.
 * Name, description and icons come from resources. The page control and the error flag are both
 * built from the TrendClient given to the constructor.
 */
using ArchestrA.Visualization.GraphicLibraryPublic;

using System.Windows.Forms;

using ArchestrA.HistClient.Trend;
using ArchestrA.HistClient.Trend.Trends;

namespace ArchestrA.HistClient.UI
{
    public class aaServerListConfigurationData : ICustomConfigurationData
    {
        /// <summary>
        /// Trend client that is passed to every page created by Control. HasErrors dereferences it,
        /// so a null client makes that property throw.
        /// </summary>
        TrendClient m_control;


        public aaServerListConfigurationData(TrendClient control)
        {
            m_control = control;
        }

        public ICustomConfigurationControl Control
        {
            get 
            {
                // A new page is built on every read, so reading Control twice yields two separate
                // page instances.
                return new aaServerListConfigurationPage(m_control);
            }
        }

        public string Description
        {
            get 
            {
                return Resources.Options_Description;
            }
        }

        public string DisplayName
        {
            get 
            {
                return Resources.ServerListConfiguration_Name;
            }
        }

        public bool HasErrors
        {
            get 
            {
                // Nothing is stored here; each read returns the client's current option-data error
                // state.
                return m_control.TrendOptionData.HasErrors;
            }
        }

        public System.Drawing.Image LargeIcon
        {
            get 
            {
                return Resources.SrvrListConfig_large;
            }
        }

        public System.Drawing.Image LargeIcon_Error
        {
            get
            {
                return Resources.SrvrListConfig_large_error;
            }
        }

        public System.Drawing.Image SmallIcon
        {
            get 
            {
                return Resources.SrvrListConfig;
            }
        }

        public System.Drawing.Image SmallIcon_Error
        {
            get
            {
                return Resources.SrvrListConfig_error;
            }
        }
    }
}
