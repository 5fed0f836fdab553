namespace ArchestrA.HistClient.UI
{
    /// <summary>
    /// The trend control that the pens, options and the tag browser belong to: its servers, whether it is being
    /// configured (design mode), and the counter that makes pen ids unique. The chart itself is not in the source.
    /// </summary>
    public class TrendClient
    {
        private readonly RTTServers m_servers = new RTTServers(false, false);

        /// <summary>Counts the pens made, for their ids.</summary>
        public static int ID;

        /// <summary>True while the trend is configured in the editor; the pens then fill in descriptions and limits.</summary>
        public static bool IsDesignMode;

        public RTTServers Servers
        {
            get { return m_servers; }
        }
    }

    /// <summary>A real-time value row of a pen (chart data).</summary>
    public class RTDataRow
    {
    }

    /// <summary>A history value row of a pen (chart data).</summary>
    public class aaTrendDataRec
    {
    }
}
