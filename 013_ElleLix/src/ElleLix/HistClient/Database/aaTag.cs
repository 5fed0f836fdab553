/*
 * Holds the metadata of one historian tag on one server and loads it with SQL queries against that
 * server's tag tables. A tag starts with only a name and a server. The instance FillIn, or the
 * static FillIn over an array, builds a query and runs it through an IServerInterface (under its
 * ConnectionLock) or an IServerDCM, then hands the rows to ReadFields; AdditionalFillIn then reads
 * the interpolation type. The static ServerVersion is shared by all tags and must be set before
 * the hierarchical-name query fragments are built, because they read it. Trend limits and
 * replication details are queried only when asked for, and replication details are cached
 * afterwards.
 */
namespace ElleLix.HistClient.Database
{
  using System;
  using System.Text;
  using System.Data;
  using System.Collections;
  using System.Collections.ObjectModel;
  using ElleLix.HistClient.Util;
  using System.Runtime.InteropServices;
  using ElleLix.Diagnostics;

  /// <summary>
  /// aaTag
  /// </summary>
  [ProgId("ElleLix.HistClient.Database.aaTag")]
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("642B9EB3-A53C-4bdb-90A4-C40368C41443")]
  [ComVisible(true)]
  public class aaTag : ITagInterface, IComparable, IDisposable
  {
    #region Private Data
    ///////////////////////////////////////////////////////////////////////
    //
    // Private Data
    //
    ///////////////////////////////////////////////////////////////////////
    private static aaLocalizer s_localizer = aaLocalizer.GetLocalizer("ElleLix.HistClient.CommonTypes.LocalizationDB");
    /// <summary>
    /// Key for CompareTo, for the SortedList grouping in SeparateTagsByServer and for every WHERE
    /// clause the fill methods build.
    /// </summary>
    private string m_name;
    //Added for IC 10.2. This is the new tag name field that would be used 
    //in place of m_name field which is used instead of Name field.
    private string m_hierarachicalName;
    /// <summary>
    /// Server queried by every fill method, and the Hashtable key that groups tags in
    /// SeparateTagsByServer; Dispose sets it to null.
    /// </summary>
    private IServerBase m_server;
    /// <summary>
    /// The instance FillIn sets this to UnknownTag before reading, so it stays UnknownTag when the
    /// server returns no row.
    /// </summary>
    private aaTagType m_type;
    private string m_description;
    private string m_units;
    private string m_ioAddress;
    private double m_minRaw;
    private double m_maxRaw;
    private double m_minEU;
    private double m_maxEU;
    /// <summary>
    /// Read from the StorageType column, which must come back boxed as a short for the cast in
    /// ReadFields.
    /// </summary>
    private aaStorageType m_mode;
    private DateTime m_dateCreated;
    private string m_message0;
    private string m_message1;
    /// <summary>
    /// The queries default this to 3 through isnull when the tag has no AnalogTag row.
    /// </summary>
    private int m_rawType;
    /// <summary>
    /// Set once GetReplicatedTagDetails has finished, even when the query was skipped; after that
    /// the replication list is never reloaded for this object.
    /// </summary>
    private bool m_isReplicatedDataCached = false;
    //Following are the fields for 10.2
    //Type of replica tag
    private aaServerType m_ServerType;
    /// <summary>
    /// ReadFields resets this to ServerDefault, and AdditionalReadFields then overwrites it, so the
    /// additional read must come after the basic read.
    /// </summary>
    private aaInterpolationType m_InterpolationType;

    #endregion
    ///////////////////////////////////////////////////////////////////////
    //
    //  Constructors
    //
    ///////////////////////////////////////////////////////////////////////
    #region Constructors
    /// <summary>
    /// Constructor
    /// </summary>
    public aaTag(string name, IServerBase server)
    {
      // Only name and server are stored; the other fields keep their defaults until FillIn or
      // ReadFields runs.
      m_name = name;
      m_server = server;
    }
    /// <summary>
    /// Default Constructor. To get this to work with xml serialization
    /// </summary>
    public aaTag()
    {
    }
    #endregion
    ///////////////////////////////////////////////////////////////////////
    //
    //  Interface:  IDisposable
    //
    ///////////////////////////////////////////////////////////////////////
    #region Interface:  IDisposable
    void IDisposable.Dispose()
    {
      // Only the server reference is released; the fields read earlier keep their values.
      m_server = null;
    }
    #endregion

    #region IComparable Members

    ///////////////////////////////////////////////////////////////////////
    //
    //  Interface: IComparable
    //
    ///////////////////////////////////////////////////////////////////////
    public int CompareTo(object obj)
    {
      // Orders by server first and then by name, so tags sort in groups by server. For example,
      // two tags on the same server named "A" and "B" compare by name alone, and "A" comes first.
      if (obj is aaTag)
      {
        aaTag tag = (aaTag)obj;
        // The server object must implement IComparable, or this cast throws InvalidCastException.
        int nServerComparison = ((IComparable)m_server).CompareTo(tag.m_server);
        if (nServerComparison == 0)
          return m_name.CompareTo(tag.m_name);
        return nServerComparison;
      }

      // Any argument that is not an aaTag, null included, ends here.
      throw new ArgumentException(s_localizer.GetString("aaTag_CompareTo"));
    }

    #endregion

    #region Public Tag members

    /// <summary>
    /// Gets/ sets for IC server version
    /// </summary>
    internal static Version ServerVersion { get; set; }

    /// <summary>
    /// Tag name
    /// </summary>
    public string Name
    {
      get { return m_name; }
      // Needed for sorting on tag name after grouping and combining tag lists
      set { m_name = value; }
    }

    /// <summary>
    /// Gets and Sets the HierarchicalName
    /// </summary>
    public string HierarchicalName
    {
      get
      {
        return m_hierarachicalName;
      }
      set
      {
        // Null is rejected and the value is trimmed; ReadFields writes the field directly and
        // skips this trimming.
        if (value == null)
        {
          throw new ArgumentNullException("value");
        }

        m_hierarachicalName = value.Trim();
      }
    }

    /// <summary>
    /// The server that the tag was found on
    /// </summary>
    public IServerBase Server
    {
      get { return m_server; }
    }

    /// <summary>
    /// Not set by any read in this class; it changes only through this setter.
    /// </summary>
    public aaServerType ServerType
    {
      get { return m_ServerType; }
      set { m_ServerType = value; }
    }

    /// <summary>
    /// The tag type (analog, string, and discrete)
    /// </summary>
    public aaTagType TypeAsTagType
    {
      get { return m_type; }
      set { m_type = value; }
    }

    /// <summary>
    /// The tag type as a string
    /// </summary>
    public string Type
    {
      // Looks up the localizer key "aaTag_" plus the enum member name; for example, UnknownTag
      // gives the key "aaTag_UnknownTag".
      get { return s_localizer.GetString("aaTag_" + m_type); }
    }

    /// <summary>
    /// Description
    /// </summary>
    public string Description
    {
      get { return m_description; }
      set { m_description = value; }
    }

    /// <summary>
    /// Engineering Unit
    /// </summary>
    public string Units
    {
      get { return m_units; }
      set { m_units = value; }
    }

    /// <summary>
    /// IO Address
    /// </summary>
    public string IOAddress
    {
      // Set only by ReadFields from the Address column, which the queries build with
      // IOAddressComputation.
      get { return m_ioAddress; }
    }

    /// <summary>
    /// Minimum raw value
    /// </summary>
    public double MinRaw
    {
      get { return m_minRaw; }
    }

    /// <summary>
    /// Maximum raw value
    /// </summary>
    public double MaxRaw
    {
      get { return m_maxRaw; }
    }

    /// <summary>
    /// Minimum Engineering Unit value
    /// </summary>
    public double MinEU
    {
      get { return m_minEU; }
      set { m_minEU = value; }
    }

    /// <summary>
    /// Maximum Engineering Unit value
    /// </summary>
    public double MaxEU
    {
      get { return m_maxEU; }
      set { m_maxEU = value; }
    }

    /// <summary>
    /// Tag Storage Mode as a string
    /// </summary>
    public string Mode
    {
      // Uses the same key pattern as Type, with the storage enum member name.
      get { return s_localizer.GetString("aaTag_" + m_mode); }
    }

    /// <summary>
    /// Tag Storage mode as an object (ABCD)
    /// </summary>
    public aaStorageType StorageType
    {
      get { return m_mode; }
    }

    /// <summary>
    /// Date Tag was created
    /// </summary>
    public string DateCreated
    {
      // Uses current-culture formats; on a tag that was never filled this formats DateTime's
      // default value.
      get { return m_dateCreated.ToShortDateString() + " " + m_dateCreated.ToLongTimeString(); }
    }

    /// <summary>
    /// Discrete Tag Off message
    /// </summary>
    public string Message0
    {
      get { return m_message0; }
    }

    /// <summary>
    /// Discrete Tag On message
    /// </summary>
    public string Message1
    {
      get { return m_message1; }
    }

    /// <summary>
    /// Analog raw type.
    /// </summary>
    public int RawType
    {
      get { return m_rawType; }
    }

    /// <summary>
    /// Analog interpolation type.
    /// </summary>
    public aaInterpolationType InterpolationType
    {
      get { return m_InterpolationType; }
    }

    /// <summary>
    /// These two are set by ReadFields only for servers where IsVersion10Pt2OrHigher is true; the
    /// queries turn nulls into empty strings.
    /// </summary>
    public string SourceTag { get; set; }
    public string SourceServer { get; set; }

    /// <summary>
    /// Chosen by ReadFields from SourceTag; on servers below that version it keeps whatever value
    /// it had before.
    /// </summary>
    public Replication TagCategory { get; set; }

    /// <summary>
    /// Returns a collections of aaTrendLimits class which contains trend limits data
    /// associated with a given tag
    /// </summary>
    /// <returns></returns>
    public Hashtable GetLimits()
    {
      // Returns null when the server is not logged on or when the query throws; otherwise it
      // returns a Hashtable from limit name to aaTrendLimitValue.
      if (m_server.LoggedOn)
      {
        DataView dataView = null;

        //Used IIC to make the query to get Limits as IIC also caches the connection.
        //Using IIC instance instead of CreateDataView to ensure that MMC will always cache the connection.
        IServerInterface ic = m_server as IServerInterface;

        try
        {
          if (ic != null)
          {

            // Picks the checked limits with ContextKey 1 for this tag; the tag name goes through
            // aaSqlTools.SingleQuote before it is put into the SQL.
            dataView = ic.CreateDataView(
                @"SELECT Name, Value FROM Limit l JOIN LimitName ln ON l.LimitNameKey=ln.LimitNameKey WHERE ContextKey=1 AND TagName="
                + aaSqlTools.SingleQuote(m_name) + @" AND Checked=1");
          }
          else
          {
            // The DCM path returns a DataSet; only the default view of its first table is used.
            IServerDCM dcm = m_server as IServerDCM;
            if (dcm != null)
            {
              dataView = dcm.GetDataSet(
                  @"SELECT Name, Value FROM Limit l JOIN LimitName ln ON l.LimitNameKey=ln.LimitNameKey WHERE ContextKey=1 AND TagName="
                  + aaSqlTools.SingleQuote(m_name) + @" AND Checked=1").Tables[0].DefaultView;
            }
          }
          // Keyed by limit name, so when two rows share a name the later row replaces the earlier
          // one.
          Hashtable limits = new Hashtable();
          foreach (DataRowView row in dataView)
          {
            string name = row["Name"].ToString();
            // The unboxing cast needs the Value column to come back as a double; any other type
            // throws and lands in the catch below.
            limits[name] = new aaTrendLimitValue(name, (Double)row["Value"]);
          }

          return limits;
        }
        catch (Exception ex)
        {
          // On any failure the error is logged and an IServerInterface connection is logged off; a
          // DCM server is only logged.
          Logger.LogError(m_server.Name + " logged off due to error: " + ex.ToString());
          if (ic != null)
          {
            ic.LogOff();
          }
        }
      }
      // Reached when the server is logged off or after a caught failure.
      return null;
    }
    #endregion
    #region Static Methods

    /// <summary>
    /// Reads the additional fields of this tag.
    /// </summary>
    private void AdditionalFillIn()
    {
      // Runs only for logged-on servers with IsVersion9OrHigher. The query returns the
      // interpolation value alone at column 0, and a tag without an AnalogTag row returns no row
      // and keeps ServerDefault.
      if (m_server.LoggedOn && m_server.IsVersion9OrHigher)
      {
        IServerInterface ic = m_server as IServerInterface;
        if (ic != null)
        {
          // The lock is taken here, so the NoLock variant of the query method is the one called
          // inside it.
          lock (ic.ConnectionLock)
          {
            // AdditionalBasicQuery has no WHERE clause of its own, so the tag filter is appended
            // after a line break.
            DataView results = ic.CreateDataViewNoLock(AdditionalBasicQuery + "\n    WHERE TagName = " + aaQueryBuilder.SingleQuote(m_name));
            if (results.Count > 0)
            {
              AdditionalReadFields(results[0], 0);
            }
          }
        }
        else
        {
          IServerDCM dcm = m_server as IServerDCM;
          if (dcm != null)
          {
            DataView results = dcm.GetDataSet(AdditionalBasicQuery + "\n    WHERE TagName = " + aaQueryBuilder.SingleQuote(m_name)).Tables[0].DefaultView;
            if (results.Count > 0)
            {
              AdditionalReadFields(results[0], 0);
            }
          }
        }
      }
    }

    /// <summary>
    /// Reads the additional fields of the tags that belong to one server.
    /// </summary>
    private static void AdditionalFillIn(IServerBase server, SortedList tags)
    {
      // Handles all tags of one server with a single query. Each name goes through SingleQuote and
      // the results are joined with commas for an IN list. Unlike the per-server FillIn there is
      // no catch here, so query errors propagate to the caller.
      if (server.LoggedOn && server.IsVersion9OrHigher)
      {
        StringBuilder tagNameBuilder = new StringBuilder();
        for (int tagIndex = 0; tagIndex < tags.Count; tagIndex++)
        {
          if (tagNameBuilder.Length > 0)
          {
            tagNameBuilder.Append(',');
          }

          tagNameBuilder.Append(aaQueryBuilder.SingleQuote(((aaTag)tags.GetByIndex(tagIndex)).Name));
        }


        IServerInterface ic = server as IServerInterface;
        if (ic != null)
        {
          lock (ic.ConnectionLock)
          {
            // "SELECT" is prefixed to AdditionalQueryForRequest, whose text starts with a space.
            // TagName comes back at column 0, which is used for the lookup, and the interpolation
            // value at column 1, which is why index 1 is passed.
            foreach (DataRowView row in ic.CreateDataViewNoLock("SELECT" + AdditionalQueryForRequest + "\n    WHERE TagName IN (" + tagNameBuilder + ")"))
            {
              // Rows whose name matches no key in the SortedList give null and are skipped.
              aaTag tag = (aaTag)tags[row[0]];
              if (tag != null)
              {
                tag.AdditionalReadFields(row, 1);
              }
            }
          }
        }
        else
        {
          IServerDCM dcm = server as IServerDCM;
          if (dcm != null)
          {
            foreach (DataRowView row in dcm.GetDataSet("SELECT" + AdditionalQueryForRequest + "\n    WHERE TagName IN (" + tagNameBuilder + ")").Tables[0].DefaultView)
            {
              aaTag tag = (aaTag)tags[row[0]];
              if (tag != null)
              {
                tag.AdditionalReadFields(row, 1);
              }
            }
          }
        }
      }
    }

    private static void AdditionalFillIn(aaTag[] tags)
    {
      // Groups the tags again by server and runs one query per server; exceptions from grouping or
      // querying are not caught here.
      IDictionaryEnumerator serverEnumerator = SeparateTagsByServer(tags).GetEnumerator();
      while (serverEnumerator.MoveNext())
      {
        AdditionalFillIn((IServerBase)serverEnumerator.Key, (SortedList)serverEnumerator.Value);
      }
    }

    /// <summary>
    /// Reads the information of this tag from its server.
    /// </summary>
    public void FillIn()
    {
      try
      {
        // Stores this server's version in the static property first, because
        // GetBasicTagInformationQuery reads it through the hierarchical-name fragments; that value
        // is shared by all tags, so the most recent fill decides it.
        ServerVersion = m_server.ServerVersion;
        string query = string.Empty;
        // Servers with IsVersion10Pt2OrHigher get the derived-table query, which also returns
        // HierarchicalName and SourceTag. Older servers get BasicQuery, without a TagName column.
        if (m_server.IsVersion10Pt2OrHigher)
        {
          query = GetBasicTagInformationQuery("WHERE Tag.TagName = " + aaQueryBuilder.SingleQuote(m_name));
        }
        else
        {
          query = "SELECT " + BasicQuery + "WHERE Tag.TagName = " + aaQueryBuilder.SingleQuote(m_name);
        }

        IServerInterface ic = m_server as IServerInterface;
        if (ic != null)
        {
          lock (ic.ConnectionLock)
          {
            DataView results;
            IServerInterface2 ic2 = ic as IServerInterface2;
            if (ic2 != null)
            {
              // When the connection also implements IServerInterface2, GetTag replaces the built
              // query, which is then used only in the trace message.
              results = ic2.GetTag(m_name);
            }
            else
            {
              results = ic.CreateDataViewNoLock(query);
            }
            m_type = aaTagType.UnknownTag;
            if (results.Count > 0)
            {
              ReadFields(results[0]);
            }
            else
            {
              Logger.LogTrace("UnKnown Tag found and failed to execute the query  " + query);
            }
          }
        }
        else
        {
          IServerDCM dcm = m_server as IServerDCM;
          if (dcm != null)
          {
            // Unlike the IServerInterface path, this path does not log a trace when no row comes
            // back.
            DataView results = dcm.GetDataSet(query).Tables[0].DefaultView;
            m_type = aaTagType.UnknownTag;
            if (results.Count > 0)
            {
              ReadFields(results[0]);
            }
          }
        }
        // Must follow ReadFields, because ReadFields resets the interpolation type to
        // ServerDefault.
        AdditionalFillIn();
      }
      catch (Exception ex)
      {
        // Every exception, including one from a null server, is logged and swallowed; fields read
        // before the failure keep their new values.
        Logger.LogError("Error filling addition information of tag. Error: " + ex.ToString());
      }
    }

    /// <summary>
    /// Reads the information of the tags, grouped by their servers.
    /// </summary>
    public static void FillIn(aaTag[] tags)
    {
      // Does a basic read for each server, then a single additional pass over all tags. The
      // grouping throws on a null array, and on two tags with the same name on the same server.
      IDictionaryEnumerator serverEnumerator = SeparateTagsByServer(tags).GetEnumerator();
      while (serverEnumerator.MoveNext())
      {
        FillIn((IServerBase)serverEnumerator.Key, (SortedList)serverEnumerator.Value);
      }
      AdditionalFillIn(tags);
    }

    /// <summary>
    /// Groups the tags by the owning server.
    /// </summary>
    public static Hashtable SeparateTagsByServer(aaTag[] tags)
    {
      // Groups the tags into a Hashtable keyed by the server object, where each value is a
      // SortedList from tag name to tag. For example, (S1,"B"), (S1,"A") and (S2,"A") give S1 →
      // [A, B] and S2 → [A].
      if (tags == null)
      {
        throw new ArgumentNullException("tags");
      }

      Hashtable servers = new Hashtable();
      foreach (aaTag tag in tags)
      {
        SortedList serverTags = (SortedList)servers[tag.Server];
        if (serverTags == null)
        {
          serverTags = new SortedList();
          // A tag whose Server is null throws here, because a Hashtable does not accept a null
          // key.
          servers.Add(tag.Server, serverTags);
        }
        // SortedList.Add throws ArgumentException for a name already present under the same
        // server, and ArgumentNullException for a null name.
        serverTags.Add(tag.Name, tag);
      }
      return servers;
    }

    public static string LocalizeRetrievalMode(aaRetrievalMode mode)
    {
      // This key is "aaRetrievalMode." plus the member name, with a dot, unlike the underscore
      // keys used for tag type and storage mode.
      return s_localizer.GetString("aaRetrievalMode." + mode);
    }

    ///////////////////////////////////////////////////////////////////////////
    // Reads the information of the tags that belong to one server.
    ///////////////////////////////////////////////////////////////////////////
    internal static void FillIn(IServerBase server, SortedList tags)
    {
      try
      {
        // Builds one comma-separated IN list from the names, each passed through SingleQuote, so
        // all tags of the server are read in one round trip.
        StringBuilder tagNameBuilder = new StringBuilder();

        for (int tagIndex = 0; tagIndex < tags.Count; tagIndex++)
        {
          if (tagNameBuilder.Length > 0)
          {
            tagNameBuilder.Append(',');
          }

          tagNameBuilder.Append(aaQueryBuilder.SingleQuote(((aaTag)tags.GetByIndex(tagIndex)).Name));
        }

        //Changes for IC 10.2
        IServerInterface ic = server as IServerInterface;
        String query = String.Empty;
        // Unlike the other paths, this one checks server for null. ServerVersion is refreshed
        // here, before the hierarchical fragments read it.
        if (server != null && server.IsVersion10Pt2OrHigher)
        {
          ServerVersion = server.ServerVersion;
          // The derived-table query already selects Tag.TagName first, so row[0] is the name in
          // both branches.
          query = GetBasicTagInformationQuery("WHERE Tag.TagName IN (" + tagNameBuilder + ")"); 
        }
        else
        {
          // "Tag.TagName, " is prepended here so that column 0 carries the name that the loop uses
          // as a lookup key; this branch leaves ServerVersion unchanged.
          query = "SELECT Tag.TagName, " + BasicQuery + "WHERE Tag.TagName IN (" + tagNameBuilder + ")";
        }

        if (ic != null)
        {
          lock (ic.ConnectionLock)
          {
            // Rows are matched back to their tags by name. Tags with no row keep all their old
            // fields; m_type is not reset to UnknownTag here as it is in the instance FillIn.
            foreach (DataRowView row in ic.CreateDataViewNoLock(query))
            {
              aaTag tag = (aaTag)tags[row[0]];
              if (tag != null)
              {
                tag.ReadFields(row);
              }
            }
          }
        }
        else
        {
          IServerDCM dcm = server as IServerDCM;
          if (dcm != null)
          {
            foreach (DataRowView row in dcm.GetDataSet(query).Tables[0].DefaultView)
            {
              aaTag tag = (aaTag)tags[row[0]];
              if (tag != null)
              {
                tag.ReadFields(row);
              }
            }
          }
        } 
      }
      catch (Exception ex)
      {
        // A failure partway through is logged and swallowed; tags read before it keep their new
        // values.
        Logger.LogError("Error filling tag's other information. Error: " + ex.ToString());
      }
    }

    /// <summary>
    /// An empty list gives an empty array; an element that is not an aaTag makes CopyTo throw.
    /// </summary>
    internal static aaTag[] ToArray(ArrayList tags)
    {
      aaTag[] return_tags = new aaTag[tags.Count];
      tags.CopyTo(return_tags, 0);
      return return_tags;
    }

    public void ReadFields(DataRowView row, int index)
    {
      ReadFields(row);
    }

    /// <summary>
    /// Reads columns by name, so it works with both BasicQuery and the derived-table query; a null
    /// row or an empty view only writes a trace. Casts need TagType and AnalogRawType as int and
    /// StorageType as short. Any exception, including one from a null server, is caught and logged,
    /// so fields before the failing column are updated and later ones are not.
    /// </summary>
    public void ReadFields(DataRowView row)
    {
      try
      {
        double default_value = 0.0;
        if (row != null && row.DataView.Count > 0)
        {
          //Read the hierarchical tagname if server is 10.2 or higher  
          if (m_server.IsVersion10Pt2OrHigher)
          {
            // Needs the column to be non-null; the query's ISNULL falls back to Tag.TagName to
            // ensure that.
            m_hierarachicalName = (string)row["HierarchicalName"];
          }
          m_type = (aaTagType)((int)row["TagType"]);
          m_dateCreated = (DateTime)row["DateCreated"];
          // Text columns map DBNull to an empty string, and the numeric analog columns just below
          // map it to 0.0.
          m_description = row["Description"] is DBNull ? string.Empty : Convert.ToString(row["Description"]); ;
          m_mode = (aaStorageType)((short)row["StorageType"]);
          m_units = row["EU"] is DBNull ? string.Empty : Convert.ToString(row["EU"]);
          m_minRaw = row["AnalogMinRaw"] is DBNull ? default_value : Convert.ToDouble(row["AnalogMinRaw"]);
          m_maxRaw = row["AnalogMaxRaw"] is DBNull ? default_value : Convert.ToDouble(row["AnalogMaxRaw"]);
          m_minEU = row["AnalogMinEU"] is DBNull ? default_value : Convert.ToDouble(row["AnalogMinEU"]);
          m_maxEU = row["AnalogMaxEU"] is DBNull ? default_value : Convert.ToDouble(row["AnalogMaxEU"]);
          m_ioAddress = row["Address"] is DBNull ? string.Empty : Convert.ToString(row["Address"]);
          m_message0 = row["Msg0"] is DBNull ? string.Empty : Convert.ToString(row["Msg0"]);
          m_message1 = row["Msg1"] is DBNull ? string.Empty : Convert.ToString(row["Msg1"]);
          m_rawType = (int)row["AnalogRawType"];
          // AdditionalReadFields overwrites this afterwards when an AnalogTag row exists.
          m_InterpolationType = aaInterpolationType.ServerDefault; //default value = ServerDefault(254)

          //Changes for 10.2
          //Find the type of Replica tag this tag is.
          if (m_server.IsVersion10Pt2OrHigher)
          {
            // The queries return '' for tags without a ReplicationTag row. An empty SourceTag
            // gives None; any non-empty value gives ReplicatedTag.
            SourceTag = (string)row["SourceTag"];
            SourceServer = (string)row["SourceServer"];
            if (!String.IsNullOrEmpty(SourceTag))
            {
              TagCategory = Replication.ReplicatedTag;
            }
            else
            {
              TagCategory = Replication.None;
            }
          }
        }
        else
        {
          Logger.LogTrace("No records to read in ReadFields of aaTag");
        }
      }
      catch (Exception ex)
      {
        Logger.LogError("Error reading fields. Error: " + ex.ToString());
      }
    }

    internal void AdditionalReadFields(DataRowView row, int fieldIndex)
    {
      // The unboxing cast needs the column to come back as a byte-sized value; the queries default
      // it to 254 through isnull.
      m_InterpolationType = (aaInterpolationType)((byte)row[fieldIndex++]);

    }

    // Tag list rows name the interpolation column: InterpolationType (HTTP server) or AnalogInterpolationType.
    internal void AdditionalReadFields(DataRowView row, Version9AdditionalFields fields)
    {
      // Takes the interpolation column by name, so the column's position doesn't matter. For
      // example, columns {TagName, InterpolationType} give index 1. If neither name exists,
      // IndexOf returns -1 and indexing the row throws.
      DataColumnCollection columns = row.DataView.Table.Columns;
      AdditionalReadFields(row, columns.IndexOf(columns.Contains("InterpolationType") ? "InterpolationType" : "AnalogInterpolationType"));
    }

    public Collection<ReplicationTags> ReplicationTagsList
    {
      get
      {
        // The first access runs the replication query; later accesses return the cached list.
        GetReplicatedTagDetails();
        return m_replicationTagsList;
      }
    }

    internal static string HierachicalNameSelectQuery
    {
      get
      {
        // Falls back to Tag.TagName when the tag has no hierarchical attribute name. ServerVersion
        // must be set before this runs. For Major 10 the name becomes "#aaAttributeData"; for
        // Major 11 or higher it stays unchanged.
        string hierarchicalNameSelectQuery = " ISNULL(dbo.aaAttributeData.HierarchicalAttributeName,Tag.TagName ) as HierarchicalName ";

        if (ServerVersion.Major >= 10 && ServerVersion.Major < 11) //Version 10.2 to 10.5
        {
          hierarchicalNameSelectQuery = hierarchicalNameSelectQuery.Replace("aaAttributeData", "#aaAttributeData");
        }

        return hierarchicalNameSelectQuery;
      }
    }

    internal static string HierachicalNameComputation
    {
      get
      {
        // Must stay textually identical to the expression GetCursorQuery searches for in a WHERE
        // clause to decide whether it needs the hierarchical join.
        string hierarchicalNameComputation = " ISNULL(dbo.aaAttributeData.HierarchicalAttributeName,Tag.TagName ) ";
        if (ServerVersion.Major >= 10 && ServerVersion.Major < 11) //Version 10.2 to 10.5
        {
          hierarchicalNameComputation = hierarchicalNameComputation.Replace("aaAttributeData", "#aaAttributeData");
        }
        return hierarchicalNameComputation;
      }
    }

    internal static string HierachicalNameJoins
    {
      get
      {
        // Uses a LEFT JOIN so tags without attribute data still appear; the version switch matches
        // the two fragments above so that all three name the same table.
        string hierarchicalNameJoins = "LEFT JOIN dbo.aaAttributeData on Tag.TagName = dbo.aaAttributeData.AttributeName ";
        if (ServerVersion.Major >= 10 && ServerVersion.Major < 11) //Version 10.2 to 10.5
        {
          hierarchicalNameJoins = hierarchicalNameJoins.Replace("aaAttributeData", "#aaAttributeData");
        }
        return hierarchicalNameJoins;
      }
    }

    /// <summary>
    /// Used instead of dbo.Tag - this is done to perform the selecting of top 200 tags in the sub query instead of in the
    /// current query. This avoids performance related issues. So trend and history configuration are not going to make use
    /// of this query. Main cursor query will use this query for 10.2. outerselectQuery for order by HierarchicalName.
    /// If selecting Top # limit the in the Inner query for the cursor goes incorrect: example select * from (string inner query) as tagname order by tagname
    /// This will select the top 200 first then rest of the orderby clause applies causing poor performance.
    /// Done so that inner query for sets in cursor select TagName from (string inner query) 
    /// </summary>
    private static string InnerQuery
    {
      // Rebuilt on every read, so the ServerVersion current at call time picks the attribute
      // table. {0} takes the TOP clause, {1} the summary or group join, {2} the WHERE clause and
      // {3} the inner ORDER BY.
      get
      {
        //inner query returns the Tagname, Address and HierarchicalName for 10.2
        string innerQuery = @"select {0} Tag.TagName,Tag.Description,Tag.TagType,Tag.DateCreated,Tag.StorageType,Tag.ItemName,Tag.IOServerKey,Tag.StorageNodeKey, Tag.TopicKey, " +
          "Address = " + IOAddressComputation + ", " + HierachicalNameSelectQuery +
           ", ISNULL(SourceTag, '') AS SourceTag, ISNULL(SourceServer, '') AS SourceServer" +
          " FROM Tag " + IOAddressJoins + HierachicalNameJoins +
          " LEFT JOIN ReplicationTag ON Tag.TagName=ReplicationTag.TagName " +
          " {1} {2} {3}";
        return innerQuery;
      }
    }

    internal static string GetBasicTagInformationQuery(String whereClause = "", String orderByClause = "",
                                                       int noOfRowToSelect = 0,
                                                       String summaryQueryJoinOrPublicGroupJoin = "")
    {
      String topClause = String.Empty;
      //For paginate popup with Top # tags this is applied in the inner query as it uses hierarchialname to sort this needs to be applied at the end as sorting can be based upon hierarchicalname
      //which is not part of the query until the end.
      String orderByClauseApplied = String.Empty;
      //only applicable for 10.2 otherwise empty. disectOrderByClause also returns a where Clause + one to query to make it compatible with Summary/normal query
      String disectOrderByClause = String.Empty;
      // A row limit puts "distinct top N" and the ORDER BY inside the derived table, so the top
      // rows are taken in the requested order. For example, 200 gives " distinct top 200". Without
      // a limit, the ORDER BY goes after the outer joins instead.
      if (noOfRowToSelect > 0)
      {
        topClause = " distinct top " + noOfRowToSelect.ToString();
        orderByClauseApplied = orderByClause;
      }
      else
      {
        disectOrderByClause = orderByClause;
      }

      //This is returned from Cursor , DataView Queries.
      String queryString = String.Format(BasicQueryWithHierarchicalName,
                                                                   "( " + String.Format(InnerQuery, new object[] { topClause, summaryQueryJoinOrPublicGroupJoin, whereClause, orderByClauseApplied }) + " )",
                                                                   disectOrderByClause);
      return queryString;
    }

    internal static string GetCursorQuery(string whereClause = "", string orderByClause = "", string summaryQueryJoinOrPublicGroupJoin = "")
    {
      // Returns only Tag.TagName plus the columns an ORDER BY needs. Joins are added only when the
      // WHERE or ORDER BY text refers to them, which is found by substring search.
      String baseQueryWithHierarchicalName = "select Tag.TagName {0} FROM Tag {1} {2} {3} {4}";
      string innerJoin = string.Empty;
      string innerSelectQuery = string.Empty;
      // A WHERE clause that contains IOAddressComputation verbatim, or an ORDER BY that mentions
      // "Address", adds the IO joins and the computed Address column.
      if (whereClause.Contains(IOAddressComputation) || orderByClause.Contains("Address"))
      {
        innerJoin += IOAddressJoins;
        innerSelectQuery = innerSelectQuery + ", Address = " + IOAddressComputation;
      }
      else if (whereClause.Contains(IOAddressComputation))
      {
        innerJoin += IOAddressJoins;
      }
      // Ordering by HierarchicalName needs both the selected column and its join. Filtering on the
      // computation needs only the join, because the expression is repeated in the WHERE clause.
      if (orderByClause.Contains("HierarchicalName"))
      {
        //get the hierarchicalname selected
        innerSelectQuery = innerSelectQuery + ", " + HierachicalNameSelectQuery;
        innerJoin += HierachicalNameJoins;
      }
      else if (whereClause.Contains(HierachicalNameComputation))
      {
        innerJoin += HierachicalNameJoins;
      }
      // The replication join is added once when any Source column is referenced; select columns
      // are added only for the ones being ordered on.
      if (whereClause.Contains("SourceTag") || whereClause.Contains("SourceServer") ||
        orderByClause.Contains("SourceTag") || orderByClause.Contains("SourceServer"))
      {
        innerJoin += ReplicationJoins;
      }
      if (orderByClause.Contains("SourceTag"))
      {
        innerSelectQuery += ", ISNULL(SourceTag, '') AS SourceTag";
      }
      if (orderByClause.Contains("SourceServer"))
      {
        innerSelectQuery += ", ISNULL(SourceServer, '') AS SourceServer";
      }

      //This is returned from Cursor , DataView Queries.
      String queryString = String.Format(baseQueryWithHierarchicalName,
                                         innerSelectQuery, innerJoin,
                                         summaryQueryJoinOrPublicGroupJoin, whereClause, orderByClause);
      return queryString;
    }
    private void GetReplicatedTagDetails()
    {
      // Only IServerInterface connections with IsVersion10Pt2OrHigher are queried; every other
      // case still sets the flag, so the list stays empty. If the query throws, the flag stays
      // false and the next access tries again.
      if (!m_isReplicatedDataCached)
      {
        IServerInterface iServerInterface = Server as IServerInterface;
        if (iServerInterface != null && iServerInterface.IsVersion10Pt2OrHigher)
        {
          // This query takes ConnectionLock, like the other queries in this class.
          DataView results;
          lock (iServerInterface.ConnectionLock)
          {
            results = iServerInterface.CreateDataViewNoLock(
              "SELECT ReplicationTagEntity.SourceTagName, ReplicationTagEntity.DestinationTagName, ReplicationServer.ReplicationServerName " +
              "from ReplicationTagEntity LEFT JOIN ReplicationServer ON ReplicationTagEntity.ReplicationServerKey=ReplicationServer.ReplicationServerKey " +
              "WHERE ReplicationTagEntity.SourceTagName IN (" + aaQueryBuilder.SingleQuote(Name) +
              ") order by ReplicationServer.ReplicationServerName,ReplicationTagEntity.DestinationTagName");
          }

          foreach (DataRowView resultRow in results)
          {
            ReplicationTags replicationTag = new ReplicationTags();
            replicationTag.DestinationTagName = resultRow[1].ToString();
            // A replication server named "Local Replication" (case-insensitive, current culture)
            // is shown under the owning server's name instead.
            if (resultRow[2].ToString().Equals("Local Replication", StringComparison.CurrentCultureIgnoreCase))
            {
              replicationTag.ReplicationServerName = Server.Name;
            }
            else
            {
              replicationTag.ReplicationServerName = resultRow[2].ToString();
            }
            m_replicationTagsList.Add(replicationTag);
          }
        }
        m_isReplicatedDataCached = true;
      }
    }
    internal static readonly string IOAddressComputation = "isnull(rtrim('\\\\' + IOServer.ComputerName + '\\' + IOServer.ApplicationName + '|' + Topic.Name + '!' + Tag.ItemName),'')";
    /// <summary>
    /// LEFT JOINs keep tags that have no IO server or topic, so their Address becomes ''.
    /// </summary>
    public static readonly string IOAddressJoins =
        @"LEFT JOIN IOServer ON Tag.IOServerKey=IOServer.IOServerKey AND Tag.StorageNodeKey=IOServer.StorageNodeKey " +
        @"LEFT JOIN Topic ON Tag.TopicKey=Topic.TopicKey AND Tag.IOServerKey=Topic.IOServerKey AND Tag.StorageNodeKey=Topic.StorageNodeKey ";
    /// <summary>
    /// Refers to TagRef, so the query it is added to must already join TagRef, as SummaryQuery
    /// does.
    /// </summary>
    internal const string structureTagJoins = " JOIN StructureTag st "
          + " ON TagRef.TagName = st.TagName "
          + " JOIN StructureType stp "
          + " ON st.StructureId = stp.StructureId ";
    internal const String idForStateSummaryTags = @"05A87510-0594-42CB-B7E8-6567037A8DFC";

    /// <summary>
    /// Has no SELECT keyword or TagName column, so callers prepend them. The column aliases match
    /// the names ReadFields reads. For TagType 2 with no messages, EU becomes "OFF|ON". It lacks
    /// HierarchicalName and SourceTag, which ReadFields reads only on servers where
    /// IsVersion10Pt2OrHigher is true.
    /// </summary>
    public static readonly string BasicQuery =
      "Tag.TagType, Tag.DateCreated, ISNULL(Tag.Description, ' ') as Description, Tag.StorageType, EU=isnull(EngineeringUnit.Unit," +
      "CASE Tag.TagType WHEN 2 THEN isnull(Message0,'OFF') + '|' + isnull(Message1,'ON') ELSE '' END), " +
      "AnalogMinRaw=isnull(AnalogTag.MinRaw,0), AnalogMaxRaw=isnull(AnalogTag.MaxRaw,0), " +
      "AnalogMinEU=isnull(AnalogTag.MinEU,0), AnalogMaxEU=isnull(AnalogTag.MaxEU,0), " +
      "Address=" + IOAddressComputation + ", " +
      "Msg0=isnull(Message0,'OFF'), Msg1=isnull(Message1,'ON'), " +
      "AnalogRawType=isnull(AnalogTag.RawType,3) " +
      "FROM Tag " + IOAddressJoins +
      "LEFT JOIN AnalogTag ON Tag.TagName=AnalogTag.TagName " +
      "LEFT JOIN EngineeringUnit ON AnalogTag.EUKey=EngineeringUnit.EUKey " +
      "LEFT JOIN DiscreteTag ON Tag.TagName=DiscreteTag.TagName " +
      "LEFT JOIN Message ON DiscreteTag.MessageKey=Message.MessageKey ";

    //Query used from 10.2
    public static readonly string Basic10pt2Query =
        "Tag.TagType, Tag.DateCreated, ISNULL(Tag.Description, ' ') as Description, Tag.StorageType, EU=isnull(EngineeringUnit.Unit," +
        "CASE Tag.TagType WHEN 2 THEN isnull(Message0,'OFF') + '|' + isnull(Message1,'ON') WHEN 7 THEN isnull(Message0,'0') + '|' + isnull(Message1,'1')ELSE '' END), " +
        "AnalogMinRaw=isnull(AnalogTag.MinRaw,0), AnalogMaxRaw=isnull(AnalogTag.MaxRaw,0), " +
        "AnalogMinEU=isnull(AnalogTag.MinEU,CASE Tag.TagType WHEN 7 THEN isnull(AnalogSummaryTag.MinEU,0) ELSE 0 END)," +
        "AnalogMaxEU=isnull(AnalogTag.MaxEU,CASE Tag.TagType WHEN 7 THEN isnull(AnalogSummaryTag.MaxEU,0) ELSE 0 END)," +
        "Address=" + IOAddressComputation + ", " +
        "Msg0=isnull(Message0,'OFF'), Msg1=isnull(Message1,'ON'), " +
        "AnalogRawType=isnull(AnalogTag.RawType,3), " +
        "ISNULL(SourceTag, '') AS SourceTag, ISNULL(SourceServer, '') AS SourceServer" +
        " FROM Tag " + IOAddressJoins +
        "LEFT JOIN AnalogSummaryTag ON Tag.TagName=AnalogSummaryTag.TagName " +
        "LEFT JOIN AnalogTag ON Tag.TagName=AnalogTag.TagName " +
        "LEFT JOIN EngineeringUnit ON AnalogTag.EUKey=EngineeringUnit.EUKey " +
        "or AnalogSummaryTag.EUKey=EngineeringUnit.EUKey " +
        "LEFT JOIN DiscreteTag ON Tag.TagName=DiscreteTag.TagName " +
        "LEFT JOIN Message ON DiscreteTag.MessageKey=Message.MessageKey " +
        "LEFT JOIN ReplicationTag ON Tag.TagName=ReplicationTag.TagName ";

    /// <summary>
    /// Outer query for GetBasicTagInformationQuery. {0} is the parenthesized derived table aliased
    /// as Tag, and {1} is an optional trailing ORDER BY. For TagType 7, EU defaults to "0|1" and
    /// the EU range falls back to AnalogSummaryTag.
    /// </summary>
    private static readonly string BasicQueryWithHierarchicalName =
        "Select Tag.TagName, HierarchicalName, Tag.TagType, Tag.DateCreated, ISNULL(Tag.Description, ' ') as Description, Tag.StorageType, EU=isnull(EngineeringUnit.Unit," +
        "CASE Tag.TagType WHEN 2 THEN isnull(Message0,'OFF') + '|' + isnull(Message1,'ON') WHEN 7 THEN isnull(Message0,'0') + '|' + isnull(Message1,'1')ELSE '' END), " +
        "AnalogMinRaw=isnull(AnalogTag.MinRaw,0), AnalogMaxRaw=isnull(AnalogTag.MaxRaw,0), " +
        "AnalogMinEU=isnull(AnalogTag.MinEU,CASE Tag.TagType WHEN 7 THEN isnull(AnalogSummaryTag.MinEU,0) ELSE 0 END)," +
        "AnalogMaxEU=isnull(AnalogTag.MaxEU,CASE Tag.TagType WHEN 7 THEN isnull(AnalogSummaryTag.MaxEU,0) ELSE 0 END)," +
        "Address, " +
        "Msg0=isnull(Message0,'OFF'), Msg1=isnull(Message1,'ON'), " +
        "AnalogRawType=isnull(AnalogTag.RawType,3), " +
        "SourceTag, SourceServer" +
        " FROM {0} Tag " +
        " LEFT JOIN AnalogSummaryTag ON Tag.TagName=AnalogSummaryTag.TagName" +
        " LEFT JOIN AnalogTag ON Tag.TagName=AnalogTag.TagName" +
        " LEFT JOIN EngineeringUnit ON AnalogTag.EUKey=EngineeringUnit.EUKey" +
        " or AnalogSummaryTag.EUKey=EngineeringUnit.EUKey" +
        " LEFT JOIN DiscreteTag ON Tag.TagName=DiscreteTag.TagName" +
        " LEFT JOIN Message ON DiscreteTag.MessageKey=Message.MessageKey " +
        " {1}";

    /// <summary>
    /// Like BasicQuery, but the raw and EU ranges and the unit come from AnalogSummaryTag, and
    /// SourceTag and SourceServer are included.
    /// </summary>
    public static readonly string SummaryBasicQuery =
      "Tag.TagType, Tag.DateCreated, ISNULL(Tag.Description, ' ') as Description, Tag.StorageType, EU=isnull(EngineeringUnit.Unit," +
      "CASE Tag.TagType WHEN 2 THEN isnull(Message0,'OFF') + '|' + isnull(Message1,'ON') WHEN 7 THEN isnull(Message0,'0') + '|' + isnull(Message1,'1') ELSE '' END), " +
      "AnalogMinRaw=isnull(AnalogSummaryTag.MinRaw,0), AnalogMaxRaw=isnull(AnalogSummaryTag.MaxRaw,0), " +
      "AnalogMinEU=isnull(AnalogSummaryTag.MinEU,0), AnalogMaxEU=isnull(AnalogSummaryTag.MaxEU,0), " +
      "Address=" + IOAddressComputation + ", " +
      "Msg0=isnull(Message0,'OFF'), Msg1=isnull(Message1,'ON'), " +
      "AnalogRawType=isnull(AnalogTag.RawType,3), ISNULL(SourceTag, '') AS SourceTag, ISNULL(SourceServer, '') AS SourceServer " +
      "FROM Tag " + IOAddressJoins +
      "LEFT JOIN AnalogTag ON Tag.TagName=AnalogTag.TagName " +
      "LEFT JOIN AnalogSummaryTag ON Tag.TagName=AnalogSummaryTag.TagName " +
      "LEFT JOIN EngineeringUnit ON AnalogSummaryTag.EUKey=EngineeringUnit.EUKey " +
      "LEFT JOIN DiscreteTag ON Tag.TagName=DiscreteTag.TagName " +
      "LEFT JOIN Message ON DiscreteTag.MessageKey=Message.MessageKey " +
      "LEFT JOIN ReplicationTag ON Tag.TagName=ReplicationTag.TagName ";


    /// <summary>
    /// No TagName column, so the interpolation value is column 0. The caller appends the WHERE
    /// clause, and a null InterpolationType comes back as 254.
    /// </summary>
    internal static readonly string AdditionalBasicQuery = "SELECT AnalogInterpolationType = isnull(InterpolationType, 254)" + "\n" + @"  FROM AnalogTag";

    /// <summary>
    /// Begins with a space and no SELECT, so callers prefix "SELECT"; TagName is column 0 and the
    /// interpolation value column 1.
    /// </summary>
    internal static readonly string AdditionalQueryForRequest = " TagName, AnalogInterpolationType = isnull(InterpolationType, 254)" + "\n" + @"  FROM AnalogTag";

    /// <summary>
    /// Ends with "gt.NameKey = ", so a caller must append the group key before using the text.
    /// </summary>
    internal static readonly string SummaryQuery
      = "JOIN TagRef ON Tag.TagName = TagRef.TagName"
      + " JOIN PublicGroupTag gt ON TagRef.wwDomainTagKey = gt.wwDomainTagKey"
      + " AND gt.NameKey = ";
    #endregion
    /// <summary>
    /// Appended by GetCursorQuery when a Source column is referenced.
    /// </summary>
    internal const string ReplicationJoins = " LEFT JOIN ReplicationTag ON Tag.TagName=ReplicationTag.TagName ";
    /// <summary>
    /// Filled once by GetReplicatedTagDetails and returned by ReplicationTagsList.
    /// </summary>
    private Collection<ReplicationTags> m_replicationTagsList = new Collection<ReplicationTags>();
  }

  /// <summary>
  /// One replication destination of a tag: the destination tag name and the server it replicates
  /// to.
  /// </summary>
  public class ReplicationTags
  {
    public string DestinationTagName { get; set; }
    public string ReplicationServerName { get; set; }
  }
}
