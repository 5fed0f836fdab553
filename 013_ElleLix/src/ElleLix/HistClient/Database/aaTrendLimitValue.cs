/*
 * Read-only pair of a trend limit's name and value, built by aaTag.GetLimits from each limit row
 * and stored in its Hashtable under that same name.
 */
namespace ElleLix.HistClient.Database
{
  using System.Runtime.InteropServices;

  [ComVisible(true)]
  public class aaTrendLimitValue
  {
    private string m_name;
    private double m_value;


    public aaTrendLimitValue(string name, double limitValue)
    {
      m_name = name;
      m_value = limitValue;
    }

    /// <summary>
    /// Limit Name
    /// </summary>
    public string Name
    {
      get
      { return m_name; }
    }

    /// <summary>
    /// Limit Value
    /// </summary>
    public double Value
    {
      get
      { return m_value; }
    }
  }
}
