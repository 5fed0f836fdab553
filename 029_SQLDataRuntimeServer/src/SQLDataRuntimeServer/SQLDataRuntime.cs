using System;
using System.Collections.Generic;
using System.Data;
using ArchestrA;
using ArchestrA.Core;
using ArchestrA.MessageExchange;
using ArchestrA.RuntimeServices;

namespace SQLDataRuntimeServer
{
  /// <summary>
  /// The SQL data runtime object. Its host starts it (Startup), runs its scans (Execute) and shuts it down (Shutdown).
  /// It takes its settings from attributes of its host, reads and writes the rows of one table through DcmAccess and
  /// publishes each column's value and quality and the connection and command status as attributes.
  /// Settings: me.ServerName, me.DatabaseName, me.TableName, me.IsView, me.ReadOnly, me.IdentityColumn,
  /// me.Columns ("Name:SqlDbType[:ReadWrite|ReadOnly|None[:Unique]],..."), me.LoginMode (Platform, Windows or SQL),
  /// me.DomainName, me.UserName, me.Password, me.WhereClause, me.ConnectionTimeout, me.MaxConnections, me.MaxRecords.
  /// Requests: me.Command = Select, Update, Append or Delete (cleared when taken); Update and Append write the values of
  /// the column attributes. Published: me.Column, me.Column.Quality, me.ConnectionStatus, me.CommandStatus,
  /// me.QueryStatus, me.CommandError, me.RowCount.
  /// </summary>
  public class SQLDataRuntime
  {
    // The write status of each attribute the object uses is kept in this status array, at the attribute's index.
    const string StatusAttribute = "me.AttributeStatus";
    const short StatusAttributeId = 120;

    IPrimitiveRuntimeSite2 site;
    DcmAccess dcm;
    Dictionary<string, DcmAccess.DbColumn> columns = new Dictionary<string, DcmAccess.DbColumn>();
    Dictionary<string, MxAttribute> values = new Dictionary<string, MxAttribute>();
    Dictionary<string, MxAttribute> qualities = new Dictionary<string, MxAttribute>();
    List<MxAttribute> attributes = new List<MxAttribute>();
    MxAttribute command, connectionStatus, commandStatus, queryStatus, commandError, rowCount;
    string whereClause;
    bool publishColumns;

    public static MxDataType MxTypeForSqlType(SqlDbType type)
    {
      switch (type)
      {
        case SqlDbType.Int:
        case SqlDbType.SmallInt:
        case SqlDbType.TinyInt: return MxDataType.MxInteger;
        case SqlDbType.Bit: return MxDataType.MxBoolean;
        case SqlDbType.Char:
        case SqlDbType.VarChar:
        case SqlDbType.NChar:
        case SqlDbType.NVarChar:
        case SqlDbType.Text:
        case SqlDbType.NText:
        case SqlDbType.UniqueIdentifier: return MxDataType.MxString;
        case SqlDbType.Decimal:
        case SqlDbType.Float:
        case SqlDbType.Real: return MxDataType.MxFloat;
        case SqlDbType.DateTime:
        case SqlDbType.Time: return MxDataType.MxTime;
        default: return MxDataType.MxNoData;
      }
    }

    MxAttribute Attribute(string reference)
    {
      MxAttribute a = new MxAttribute(reference, StatusAttribute, StatusAttributeId, attributes.Count, site);
      attributes.Add(a);
      return a;
    }

    object Setting(string name, object defaultValue)
    {
      return Attribute("me." + name).Value ?? defaultValue;
    }

    public void Startup(IPrimitiveRuntimeSite2 site)
    {
      this.site = site;
      dcm = new DcmAccess();
      string server = Convert.ToString(Setting("ServerName", ""));
      string database = Convert.ToString(Setting("DatabaseName", ""));
      string table = Convert.ToString(Setting("TableName", ""));
      bool isView = Convert.ToBoolean(Setting("IsView", false));
      bool readOnly = Convert.ToBoolean(Setting("ReadOnly", false));
      string identity = Convert.ToString(Setting("IdentityColumn", ""));
      string loginMode = Convert.ToString(Setting("LoginMode", "Windows"));
      string domain = Convert.ToString(Setting("DomainName", ""));
      string user = Convert.ToString(Setting("UserName", ""));
      string password = Convert.ToString(Setting("Password", ""));
      int timeout = Convert.ToInt32(Setting("ConnectionTimeout", 15));
      int maxConnections = Convert.ToInt32(Setting("MaxConnections", 100));
      int maxRecords = Convert.ToInt32(Setting("MaxRecords", 1000));
      whereClause = Convert.ToString(Setting("WhereClause", ""));

      foreach (string spec in Convert.ToString(Setting("Columns", "")).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
      {
        string[] part = spec.Trim().Split(':');
        DcmAccess.DbColumn col = new DcmAccess.DbColumn();
        col.Name = part[0];
        col.DataType = (SqlDbType)Enum.Parse(typeof(SqlDbType), part[1], true);
        col.AccessMode = part.Length > 2 ? (DcmAccess.AccessMode)Enum.Parse(typeof(DcmAccess.AccessMode), part[2], true) : DcmAccess.AccessMode.ReadWrite;
        col.Unique = part.Length > 3 && part[3] == "Unique";
        col.dcmAccess = dcm;
        columns.Add(col.Name, col);
        values.Add(col.Name, Attribute("me." + col.Name));
        qualities.Add(col.Name, Attribute("me." + col.Name + ".Quality"));
      }
      command = Attribute("me.Command");
      connectionStatus = Attribute("me.ConnectionStatus");
      commandStatus = Attribute("me.CommandStatus");
      queryStatus = Attribute("me.QueryStatus");
      commandError = Attribute("me.CommandError");
      rowCount = Attribute("me.RowCount");

      dcm.ConnectionName = table;
      if (loginMode == "Platform")
        dcm.Initialize(server, database, readOnly, table, isView, columns, identity, timeout, maxConnections, maxRecords);
      else if (loginMode == "SQL")
        dcm.Initialize(server, database, readOnly, table, isView, user, password, columns, identity, timeout, maxConnections, maxRecords);
      else
        dcm.Initialize(server, database, readOnly, table, isView, domain, user, password, columns, identity, timeout, maxConnections, maxRecords);
      dcm.CreateNewConnection();
      Request("Select");
      Publish();
    }

    /// <summary>One scan: takes a request written to me.Command and publishes the results.</summary>
    public void Execute()
    {
      string request = Convert.ToString(command.Value);
      if (request != "")
      {
        command.Value = "";
        Request(request);
      }
      Publish();
    }

    void Request(string request)
    {
      try
      {
        publishColumns = true;
        switch (request)
        {
          case "Select": dcm.BeginSelectRows(whereClause); break;
          case "Update": TakeColumnValues(); dcm.BeginUpdateRow(whereClause); break;
          case "Append": TakeColumnValues(); dcm.BeginAppendRow(whereClause); break;
          case "Delete": dcm.BeginDeleteRow(); break;
          default: throw new ArgumentException("Unknown command '" + request + "'");
        }
      }
      catch (Exception ex)
      {
        dcm.CommandException = ex;
      }
    }

    // The values written to the column attributes, in the column's type, are the row to write.
    void TakeColumnValues()
    {
      foreach (DcmAccess.DbColumn col in columns.Values)
      {
        if (col.AccessMode == DcmAccess.AccessMode.ReadWrite)
        {
          MxValue value = values[col.Name].MxValue;
          // An attribute that holds no value gives no value, not yet known.
          if (value.GetDataType() == MxDataType.MxNoData)
          {
            col.DbValue = null;
            col.DbQuality = new aaQuality(DataQuality.Initializing);
            continue;
          }
          col.DbValue = MxAttribute.ObjectFromMxValueWithSpecifiedType(value, MxTypeForSqlType(col.DataType));
          col.DbQuality = aaQuality.FromShort(values[col.Name].Quality);
        }
      }
    }

    void Publish()
    {
      // The selected row (or the row just written) once no query or command is running.
      if (publishColumns && dcm.QueryCommandStatus != ElleLix.Database.ConnectionManager.DCMCommandStatus.Active && !dcm.CommandInProgress)
      {
        publishColumns = false;
        foreach (DcmAccess.DbColumn col in columns.Values)
        {
          values[col.Name].Value = col.DbValue;
          qualities[col.Name].Value = col.DbQuality == null ? (short)DataQuality.Initializing : col.DbQuality.Quality;
        }
      }
      connectionStatus.Value = dcm.ConnectionStatus.ToString();
      commandStatus.Value = dcm.CommandStatus.ToString();
      queryStatus.Value = dcm.QueryCommandStatus.ToString();
      commandError.Value = dcm.CommandException == null ? "" : dcm.CommandException.Message;
      rowCount.Value = dcm.RowCount;
    }

    public void Shutdown()
    {
      dcm.Dispose();
      foreach (MxAttribute a in attributes)
        a.Dispose();
      attributes.Clear();
    }
  }
}
