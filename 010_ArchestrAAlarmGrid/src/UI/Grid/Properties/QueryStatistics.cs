/*
 * Pairs a query string with an integer StatisticsPerc; the constructor sets both, replacing the ""
 * and 0 field defaults, and the properties let either be changed later.
 */
namespace ArchestrA.AlarmGrid.UI.Grid.Properties
{
    public class QueryStatistics
    {
        string m_QueryString = "";
        int m_StatisticsPerc = 0;

        public string QueryString
        {
            get { return m_QueryString; }
            set { m_QueryString = value; }
        }
        public int StatisticsPerc
        {
            get { return m_StatisticsPerc; }
            set { m_StatisticsPerc = value; }
        }

        public QueryStatistics(string querystring, int statisticsperc)
        {
            m_QueryString = querystring;
            m_StatisticsPerc = statisticsperc;
        }
    }
}
