/*
 * Gives a client access to one SQL Server history database through DCMConnection objects from
 * DCMConnectionMgr. It exposes connection settings, server facts read by query and cached, and
 * query methods in synchronous and asynchronous forms. Setters for login, password, database and
 * trusted mode only store the value and clear m_bInitialConn. The next query then rebuilds the
 * connection string through InitializeConnection before CreateDCMConnection opens a fresh
 * connection for that single command. Each *Internal method asserts SqlClient permission and runs
 * its command. The synchronous path reads the result and releases the connection; the asynchronous
 * path returns at once, and cmd_ExecuteCompleted later raises one of the completion events. Query
 * errors are logged and become default values or the localized 'Unknown' text instead of
 * exceptions.
 */
using System;

using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using ElleLix.Diagnostics;
using ElleLix.Database.ConnectionManager;
using ElleLix.HistClient.Util;

namespace ElleLix.HistClient.Database
{
	/// <summary>
	/// No member takes a lock, so these fields are shared unguarded between direct callers and the
	/// ExecuteCompleted callbacks of asynchronous commands.
	/// </summary>
	public class quaviTroDataAccess : IServerDCM2
	{
		#region Internal Members

		private string m_baseAddress;
		private string m_databaseName;
		private string m_domain;
		private string m_username;
		private string m_password;
		private bool m_retainPassword;
		private bool m_trustedConnection;
		/// <summary>
		/// Seconds handed to SqlConnectionStringBuilder.ConnectTimeout. LoginTimeout does not clear
		/// m_bInitialConn, so a new value reaches the connection string only when
		/// InitializeConnection next runs.
		/// </summary>
		private int m_connectionTimeout;
		private string m_name;
		private int m_queryTimeout;
		/// <summary>
		/// False means m_connectionStr must be rebuilt. The setters for database, login, password,
		/// trusted mode, retain password, domain user and domain password clear it, and
		/// CreateDCMConnection calls InitializeConnection to set it again.
		/// </summary>
		private bool m_bInitialConn;
		/// <summary>
		/// Built by CreateConnectionString and reused for every DCMConnection until m_bInitialConn
		/// is cleared.
		/// </summary>
		private string m_connectionStr;
		private string m_domainUser;
		private string m_domainPassword;
		/// <summary>
		/// Tri-state cache for IsCaseSensitive: -1 means not yet determined or the last attempt
		/// failed, 0 means insensitive, 1 means sensitive.
		/// </summary>
		private int m_iServerIsCaseSensitive;
		/// <summary>
		/// Major version parsed from SystemVersion. 0 means not yet read, so a failed parse leaves
		/// it at 0 and the next call tries again.
		/// </summary>
		private int m_iMajorVersion;
		/// <summary>
		/// Parsed by ServerVersion; it stays null after a failed parse, so later calls retry.
		/// </summary>
		private Version m_ServerVersion;

		// Key indicating whether credentials were explicitly set
		private bool m_bCredentialsSet;

		// Key indicating whether whether quoted identifier set to on
		private bool m_bQuotedIdentifier;

		// Track the latest calculated Server time
		private DateTime m_latestServerTime;
		/// <summary>
		/// Environment.TickCount at the moment m_latestServerTime was last set or advanced;
		/// ServerTime adds the ticks elapsed since this baseline.
		/// </summary>
		private int m_tickCountOfLastServerTime;
		/// <summary>
		/// Set once UTCOffset has run its query; after that m_utcOffset is returned without another
		/// round trip.
		/// </summary>
		private bool m_utcOffsetObtained;
		private int m_utcOffset;
		/// <summary>
		/// Set after the first GetTimeZone attempt whether or not a zone was found, so a null
		/// m_timeZone is cached too and the registry query is not repeated.
		/// </summary>
		private bool m_timeZoneObtained;
		private aaTimeZone m_timeZone;
		private bool m_useHttp;
		// Set as each asynchronous command completes, to the type it was issued with, so a query
		// issued before an earlier one completes does not change how that one is reported.
		private QueryType m_queryType;
		/// <summary>
		/// User key from GetUserKey. 0 means not fetched, and because a failed query also yields 0
		/// the lookup is retried next time.
		/// </summary>
		private int m_userKey;
		private int m_requestId;

		/// <summary>
		/// Connections handed out by CreateDCMConnection and not yet released. Synchronous calls
		/// remove theirs through ReleaseDCMConnection, and the finalizer disposes whatever is left.
		/// </summary>
		private List<DCMConnection> m_DCMConnectionList;

		/// <summary>
		/// Supplies the localized labels and the 'Unknown' text that many getters return in place
		/// of an exception.
		/// </summary>
		private static aaLocalizer s_localizer
			= aaLocalizer.GetLocalizer("ElleLix.HistClient.Database.quaviTroDataAccessLocalization");

		#endregion

		#region Public DCM IServerDCM methods

		public quaviTroDataAccess(string serverName)
		{
			// The name is trimmed once here and used as the DataSource of every connection string.
			// The database starts as aaServerConstants.Runtime.
			m_name = serverName.Trim();
			m_databaseName = aaServerConstants.Runtime;
			m_bQuotedIdentifier = true;
			// Seeds the extrapolated clock with local time until RefreshServerTime replaces it
			// with the server's UTC time.
			m_tickCountOfLastServerTime = Environment.TickCount;
			m_latestServerTime = DateTime.Now;

			// Defaults are 5 seconds to connect and 120 as the timeout applied to every
			// DCMCommand.
			m_connectionTimeout = 5;
			m_queryTimeout = 120;
			m_trustedConnection = aaServerConstants.DEFAULTUSETRUSTEDCONNECTION;
			m_retainPassword = true;
			m_username = aaServerConstants.DEFAULTUSERNAME;
			m_password = aaServerConstants.DEFAULTPASSWORD;

			m_useHttp = false;
			m_baseAddress = aaServerConstants.DEFAULTBASEURLADDRESS;
			m_domain = "";
			m_domainUser = "";
			m_domainPassword = "";
			m_iMajorVersion = 0;
			m_ServerVersion = null;
			// The caches start empty: -1, 0 and null each mean ask the server on first use.
			m_iServerIsCaseSensitive = -1;
			m_bCredentialsSet = false;
			m_userKey = 0;
			m_DCMConnectionList = new List<DCMConnection>();
		}

		/// <summary>
		/// Runs at finalization, disposes every non-null connection still tracked, then drops the
		/// list. A synchronous call whose Execute threw never reached ReleaseDCMConnection, so its
		/// connection is disposed here.
		/// </summary>
		~quaviTroDataAccess()
		{
			if (m_DCMConnectionList != null)
			{
				// If still connected, they should be disposed
				foreach (DCMConnection DCMConn in m_DCMConnectionList)
				{
					if (DCMConn != null)
					{
						DCMConn.Dispose();
					}
				}

				m_DCMConnectionList.Clear();

				m_DCMConnectionList = null;
			}

		}

		public string AccessMethod
		{
			get
			{
				// Only reports the mode. Each *Internal method checks UseHttp itself before
				// running a command.
				if (UseHttp)
				{
					return s_localizer.GetString("aaServer_UsingHTTP");
				}
				else
				{
					return s_localizer.GetString("aaServer_Using.NETSQLClient");
				}
			}
		}

		public string AuthenticationMethod
		{
			get
			{
				return this.TrustedConnection ? s_localizer.GetString("aaServer_IntegratedSecurity") : s_localizer.GetString("aaServer_SQLServerSecurity");
			}
		}

		public string BaseURLAddress
		{
			get
			{
				return m_baseAddress;
			}
			set
			{
				if (value != null)
				{
					m_baseAddress = value;
				}
			}
		}

		public string Database
		{
			get
			{
				return m_databaseName;
			}
			set
			{
				// Only a changed name clears m_bInitialConn, so the next query rebuilds the
				// connection string with the new InitialCatalog. The name is also spliced into the
				// SystemParameter queries as '<db>..SystemParameter'.
				if (!value.Equals(m_databaseName))
				{
					try
					{
						m_databaseName = value;
						m_bInitialConn = false;
					}
					catch (DbException e)
					{
						Logger.LogWarning(string.Format("DbException raised {0} in IServerDCM.get_Database of quaviTroDataAccess", e.Message));
					}
					catch (Exception e)
					{
						Logger.LogWarning(string.Format("Exception raised {0} in IServerDCM.get_Database of quaviTroDataAccess", e.Message));
					}
				}
			}
		}

		public string Domain
		{
			get
			{
				// The domain is reported only in integrated-security mode, matching
				// CreateDCMConnection, which impersonates only then.
				return this.TrustedConnection ? m_domain : string.Empty;
			}
			set
			{
				if (value != null)
				{
					m_domain = value;
				}
			}
		}

		public bool IsCaseSensitive
		{
			get
			{
				if (m_iServerIsCaseSensitive == -1)
				{
					try
					{
						// Case sensitive server, case insensitive lookups will return no records
						m_iServerIsCaseSensitive = 1;
						DataSet ds = this.GetDataSet("SELECT 80 WHERE N'a' = N'A'");
						if (ds.Tables[0].DefaultView.Count > 0)
						{
							m_iServerIsCaseSensitive = 0;
						}
						ds.Dispose();
					}
					catch (DbException e)
					{
						Logger.LogWarning(string.Format("DbException raised {0} in IServerDCM.get_IsCaseSensitive of quaviTroDataAccess", e.Message));
						// On failure the field goes back to -1 so the next read probes again; this
						// read then reports false.
						m_iServerIsCaseSensitive = -1;
					}
					catch (Exception e)
					{
						// GetDataSet logs its own errors and returns null, so a failed probe
						// usually arrives here as the NullReferenceException from ds.Tables.
						Logger.LogWarning(string.Format("Exception raised {0} in IServerDCM.get_IsCaseSensitive of quaviTroDataAccess", e.Message));
						m_iServerIsCaseSensitive = -1;
					}
				}

				return (m_iServerIsCaseSensitive == 1) ? true : false;
			}
		}

		public bool IsVersion9OrHigher
		{
			get
			{
				if (m_iMajorVersion == 0)
				{
					try
					{
						// SystemVersion is a comma-separated string whose first field is the major
						// version, e.g. '10,2,1,300' gives 10. If SystemVersion returned the
						// localized 'Unknown', Convert.ToInt32 throws and the field stays 0.
						string[] verInfo = SystemVersion.Split(new char[] { ',' });
						m_iMajorVersion = Convert.ToInt32(verInfo[0]);
					}
					catch (DbException e)
					{
						Logger.LogWarning(string.Format("DbException raised {0} in IServerDCM.get_IsVersion9OrHigher of quaviTroDataAccess", e.Message));
					}
					catch (Exception e)
					{
						Logger.LogWarning(string.Format("Exception raised {0} in IServerDCM.get_IsVersion9OrHigher of quaviTroDataAccess", e.Message));
					}
				}

				// An unreadable version leaves 0 and so counts as below 9.
				return m_iMajorVersion >= 9 ? true : false;
			}
		}

		public bool IsVersion10Pt2OrHigher
		{
			get
			{
				if (m_iMajorVersion == 0)
				{
					try
					{
						string[] verInfo = SystemVersion.Split(new char[] { ',' });
						m_iMajorVersion = Convert.ToInt32(verInfo[0]);
					}
					catch (DbException e)
					{
						Logger.LogWarning(string.Format("DbException raised {0} in IServerDCM.IsVersion10Pt20rHigher of quaviTroDataAccess", e.Message));
					}
					catch (Exception e)
					{
						Logger.LogWarning(string.Format("Exception raised {0} in IServerDCM.IsVersion10Pt20rHigher of quaviTroDataAccess", e.Message));
					}
				}

				// Only major version 10 needs the minor part. 11 returns true and 9 returns false.
				// For 10 the answer comes from ServerVersion, e.g. '10,1,...' gives false and
				// '10,2,...' gives true.
				if (m_iMajorVersion != 10)
				{
					return m_iMajorVersion > 10 ? true : false;
				}
				Version ver = this.ServerVersion;
				// A null ServerVersion, from unparseable text, makes this false.
				return (ver != null) && (ver.Minor >= 2);
			}
		}

		public Version ServerVersion
		{
			get
			{
				if (m_ServerVersion == null)
				{
					try
					{
						// Commas become dots so System.Version can parse the text, e.g.
						// '10,2,1,300' becomes 10.2.1.300. More than four fields or non-numeric
						// text throws and leaves the cache null.
						m_ServerVersion = new System.Version(this.SystemVersion.Replace(",", "."));
					}
					catch (Exception e)
					{
						Logger.LogWarning(string.Format("Exception raised {0} in IServerDCM.get_ServerVersion of quaviTroDataAccess", e.Message));
					}
				}
				return m_ServerVersion;
			}
		}

		public string Build
		{
			get
			{
				try
				{
					// Returns the fourth comma field, e.g. '300' from '10,2,1,300'. Fewer than
					// four fields throws IndexOutOfRangeException, which is logged and turned into
					// 'Unknown'.
					string[] verInfo = this.SystemVersion.Split(new char[] { ',' });
					return verInfo[3];
				}
				catch (DbException e)
				{
					Logger.LogWarning(string.Format("DbException raised {0} in IServerDCM.get_Build of quaviTroDataAccess", e.Message));
				}
				catch (Exception e)
				{
					Logger.LogWarning(string.Format("Exception raised {0} in IServerDCM.get_Build of quaviTroDataAccess", e.Message));
				}

				return s_localizer.GetString("aaServer_Unknown");
			}
		}

		public string PatchLevel
		{
			get
			{
				try
				{
					string[] verInfo = this.SystemVersion.Split(new char[] { ',' });
					// Returns the third comma field, e.g. '1' from '10,2,1,300'.
					return verInfo[2];
				}
				catch (DbException e)
				{
					Logger.LogWarning(string.Format("DbException raised {0} in IServerDCM.get_PatchLevel of quaviTroDataAccess", e.Message));
				}
				catch (Exception e)
				{
					Logger.LogWarning(string.Format("Exception raised {0} in IServerDCM.get_PatchLevel of quaviTroDataAccess", e.Message));
				}

				return s_localizer.GetString("aaServer_Unknown");
			}
		}

		public string SchemaVersion
		{
			get
			{
				try
				{
					// GetSystemParameter already swallows query errors, so a missing parameter
					// usually yields an empty string rather than reaching these catches.
					return GetSystemParameter("aaHistClientSchemaVersion");
				}
				catch (DbException e)
				{
					Logger.LogWarning(string.Format("DbException raised {0} in IServerDCM.get_SchemaVersion of quaviTroDataAccess", e.Message));
				}
				catch (Exception e)
				{
					Logger.LogWarning(string.Format("Exception raised {0} in IServerDCM.get_SchemaVersion of quaviTroDataAccess", e.Message));
				}
				return s_localizer.GetString("aaServer_Unknown");
			}
		}

		public string LoginID
		{
			get
			{
				return m_username;
			}
			set
			{
				if (value != null)
				{
					// Only a different name forces a connection-string rebuild; null is ignored.
					if (!value.Equals(m_username))
					{
						m_username = value;
						m_bInitialConn = false;
					}

					// The first non-empty login marks credentials as explicitly set, and nothing
					// here ever clears that mark.
					if (m_bCredentialsSet == false && m_username.Length > 0)
					{
						m_bCredentialsSet = true;
					}
				}
			}
		}

		public int LoginTimeout
		{
			get
			{
				return m_connectionTimeout;
			}
			set
			{
				m_connectionTimeout = value;
			}
		}

		public int QueryTimeout
		{
			get
			{
				return m_queryTimeout;
			}
			set
			{
				m_queryTimeout = value;
			}
		}


		public string MachineName
		{
			get
			{
				try
				{
					// ExecuteSingleStringValue returns an empty string on any failure, including a
					// NULL value, so an empty answer triggers the SERVERPROPERTY('MachineName')
					// fallback.
					string machine = ExecuteSingleStringValue("SELECT machineName = @@SERVERNAME");
					if ((machine == null) || (machine.Length == 0))
					{
						machine = ExecuteSingleStringValue("SELECT SERVERPROPERTY('MachineName')");
					}
					return machine;
				}
				catch (DbException e)
				{
					Logger.LogWarning(string.Format("DbException raised {0} in IServerDCM.get_MachineName of quaviTroDataAccess", e.Message));
				}
				catch (Exception e)
				{
					Logger.LogWarning(string.Format("Exception raised {0} in IServerDCM.get_MachineName of quaviTroDataAccess", e.Message));
				}

				return s_localizer.GetString("aaServer_Unknown");
			}
		}

		public string Name
		{
			get
			{
				return m_name;
			}
		}

		public string Password
		{
			get
			{
				return m_password;
			}
			set
			{
				// Null is ignored. A changed password clears m_bInitialConn so it reaches the next
				// connection string, where it is used only when TrustedConnection is false.
				if ((value != null) && (!value.Equals(m_password)))
				{
					m_password = value;
					m_bInitialConn = false;
				}
			}
		}

		public bool QuotedIdentifier
		{
			get
			{
				return this.m_bQuotedIdentifier;
			}
			set
			{
				// The flag is stored before the SET statement runs, so it reads as changed even if
				// the statement fails. The statement goes out through ExecuteNonQuery on its own
				// connection, which is released right after.
				if (value != this.m_bQuotedIdentifier)
				{
					this.m_bQuotedIdentifier = value;

					try
					{
						ExecuteNonQuery("SET QUOTED_IDENTIFIER " + (m_bQuotedIdentifier ? "ON" : "OFF"));
					}
					catch (DbException e)
					{
						Logger.LogWarning(string.Format("DbException raised {0} in IServerDCM.get_QuotedIdentifier of quaviTroDataAccess", e.Message));
					}
					catch (Exception e)
					{
						Logger.LogWarning(string.Format("Exception raised {0} in IServerDCM.get_QuotedIdentifier of quaviTroDataAccess", e.Message));
					}
				}
			}
		}

		public bool RetainPassword
		{
			get
			{
				return m_retainPassword;
			}
			set
			{
				// Maps to PersistSecurityInfo in the connection string, hence the rebuild.
				if (m_retainPassword != value)
				{
					m_retainPassword = value;
					m_bInitialConn = false;
				}
			}
		}

		public string RevisionNumber
		{
			get
			{
				try
				{
					string[] verInfo = this.SystemVersion.Split(new char[] { ',' });
					// Joins the major and minor fields with a dot, e.g. '10,2,1,300' gives '10.2'.
					return verInfo[0] + "." + verInfo[1];
				}
				catch (DbException e)
				{
					Logger.LogWarning(string.Format("DbException raised {0} in IServerDCM.get_RevisionNumber of quaviTroDataAccess", e.Message));
				}
				catch (Exception e)
				{
					Logger.LogWarning(string.Format("Exception raised {0} in IServerDCM.get_RevisionNumber of quaviTroDataAccess", e.Message));
				}
				return s_localizer.GetString("aaServer_Unknown");
			}
		}

		public DateTime ServerTime
		{
			get
			{
				// Extrapolates from the last known server time instead of querying. The elapsed
				// TickCount milliseconds are added, e.g. 12:00:00.000 cached at tick 1000 and read
				// at tick 3500 gives 12:00:02.500.
				int ticks = Environment.TickCount;
				int ticksPassed = ticks - m_tickCountOfLastServerTime;

				// Shifting a negative difference by Int32.MaxValue + 1 keeps the added span from
				// being negative.
				if (ticksPassed < 0)
				{
					ticksPassed += Int32.MaxValue;
					ticksPassed++;
				}

				m_latestServerTime = m_latestServerTime.AddMilliseconds(ticksPassed);
				// Moving the baseline on each read means every call adds only the time since the
				// previous read.
				m_tickCountOfLastServerTime = ticks;
				return m_latestServerTime;
			}
		}

		public bool UseHttp
		{
			get
			{
				return m_useHttp;
			}
			set
			{
				// Not tied to m_bInitialConn; each *Internal method checks the flag itself before
				// building a command.
				m_useHttp = value;
			}
		}

		public bool TrustedConnection
		{
			get
			{
				return m_trustedConnection;
			}
			set
			{
				// Determine whether SQL Server credentials have been explicitly set
				if (m_bCredentialsSet == false)
				{
					if (value == true)
					{
						m_bCredentialsSet = true;
					}
				}

				if (m_trustedConnection != value)
				{
					m_trustedConnection = value;
					// Switching modes changes which credentials go into the connection string and
					// whether CreateDCMConnection impersonates, hence the rebuild.
					m_bInitialConn = false;
				}
			}
		}

		public string SystemVersion
		{
			get
			{
				try
				{
					// Reads both the 'HistorianVersion' and 'SystemVersion' rows ordered by Name
					// and keeps the first value of the first row, so 'HistorianVersion' wins when
					// both exist. This text feeds every version getter above.
					return
						ExecuteSingleStringValue(
							"SELECT v=CAST(Value AS nvarchar) " +
							"FROM " + m_databaseName + "..SystemParameter " +
							"WHERE Name IN ('HistorianVersion','SystemVersion') " +
							"ORDER BY Name");
				}
				catch (DbException e)
				{
					Logger.LogWarning(string.Format("DbException raised {0} in IServerDCM.get_SystemVersion of quaviTroDataAccess", e.Message));
				}
				catch (Exception e)
				{
					Logger.LogWarning(string.Format("Exception raised {0} in IServerDCM.get_SystemVersion of quaviTroDataAccess", e.Message));
				}
				return s_localizer.GetString("aaServer_Unknown");
			}
		}

		public aaInterpolationType InterpolationTypeInteger
		{
			get
			{
				// Empty text, from a failed query or a missing parameter, gives None. Text that is
				// not an integer also falls back to None after logging.
				string interpType = GetSystemParameter("InterpolationTypeInteger");
				if ((interpType != null) && (interpType.Length > 0))
				{
					int iType = 0;
					try
					{
						iType = Convert.ToInt32(interpType);
					}
					catch (Exception e)
					{
						iType = (int)aaInterpolationType.None;
						Logger.LogWarning(string.Format("Exception raised {0} in IServerDCM.get_InterpolationTypeInteger of quaviTroDataAccess", e.Message));
					}

					// Any integer is cast to the enum as it stands, with no range check.
					return (aaInterpolationType)iType;
				}

				return aaInterpolationType.None;
			}
		}

		public aaInterpolationType InterpolationTypeReal
		{
			get
			{
				string interpType = GetSystemParameter("InterpolationTypeReal");
				if ((interpType != null) && (interpType.Length > 0))
				{
					// Same scheme as the integer case, but the fallback for empty or non-numeric
					// text is SampleAndHold.
					int iType = 1;
					try
					{
						iType = Convert.ToInt32(interpType);
					}
					catch (Exception e)
					{
						iType = (int)aaInterpolationType.SampleAndHold;
						Logger.LogWarning(string.Format("Exception raised {0} in IServerDCM.get_InterpolationTypeReal of quaviTroDataAccess", e.Message));
					}

					return (aaInterpolationType)iType;
				}

				return aaInterpolationType.SampleAndHold;
			}
		}

		public bool LoggedOn
		{
			get
			{
				return true;
			}
		}

		public string DomainPassword
		{
			get
			{
				return m_domainPassword;
			}
			set
			{
				if ((value != null) && (!value.Equals(m_domainPassword)))
				{
					m_domainPassword = value;
					// Domain user and password are used only for impersonation in
					// CreateDCMConnection; the rebuild flag is cleared anyway.
					m_bInitialConn = false;
				}
			}
		}

		public string DomainUser
		{
			get
			{
				return m_domainUser;
			}
			set
			{
				if ((value != null) && (!value.Equals(m_domainUser)))
				{
					m_domainUser = value;
					m_bInitialConn = false;
				}
			}
		}

		public int ExecuteNonQuery(string commandText)
		{
			return ExecuteNonQueryInternal(commandText, false);
		}

		/// <summary>
		/// Check for availability of 5-minute averaged summary data
		/// </summary>
		/// <param name="startTime">Start of time frame in question (local time)</param>
		/// <param name="endTime">End of time frame in question (local time)</param>
		/// <param name="tagName">Tag in question</param>
		/// <param name="summaryFrequency">Periodic summary duration (in seconds) expected in summary data</param>
		/// <returns>
		/// True if summary data is 100% available during the time frame in question (after
		/// adjusting for the UTC offset of each minute); False otherwise
		/// </returns>
		public bool SummaryDataAvailable(DateTime startTime, DateTime endTime, string tagName, int summaryFrequency)
		{
			// An empty tag name answers false without running a query.
			if (tagName.Length == 0)
			{
				return false;
			}

			// Query for the candidate and whether they start and end between the time duration
			StringBuilder sbQ = new StringBuilder();
			ArrayList timeRanges = null;

			// Enclose for the IN clause
			StringBuilder names = new StringBuilder();
			// The tag becomes a quoted SQL literal with embedded quotes doubled, e.g. tag A'B
			// becomes 'A''B'.
			names.Append("'").Append(tagName.Replace("'", "''")).Append("'");

			// timeRanges starts null, so BuildTimeRanges fills it. Each range carries its own UTC
			// offset, so a span crossing an offset change yields several ranges.
			BuildTimeRanges(ref timeRanges, startTime, endTime);

			// Builds one TOP 1 SELECT per range, joined with UNION, e.g. two ranges give 'SELECT
			// TOP 1 ... UNION SELECT TOP 1 ...'. Each range's offset goes to
			// aaSqlTools.UtcDateTimeColumn for the DateTime column.
			foreach (aaTimeZoneRange range in timeRanges)
			{
				if (sbQ.Length > 0)
				{
					sbQ.Append(" UNION ");
				}

				sbQ.Append("SELECT ");

				sbQ.Append("TOP ").Append(1).Append(" ")
				.Append(aaSqlTools.UtcDateTimeColumn(range.Offset, "DateTime", "SummaryDate")).Append(", ")
				.Append("stl.TagName, ")
				.Append("Value").Append(" ");

				// Similar to View v_TagValue_Avg_Summary but some filters are not needed
				sbQ.Append("FROM SummaryData sd ")
				.Append("JOIN SummaryHistory sh ON sd.LogKey=sh.LogKey ")
				.Append("JOIN SummaryOperation so ")
				.Append("ON sh.OperationKey=so.OperationKey ")
				.Append("JOIN SummaryTagList stl ")
				.Append("ON sd.SumVarKey=stl.SumVarKey ");

				sbQ.Append("WHERE SumDateCalcType='AVG' ")
					.Append("AND Frequency='Periodic' ")
					.Append("AND SourceType='DYN' ");

				// SumDateDuration must equal summaryFrequency exactly, so summaries of any other
				// length do not count.
				sbQ.Append("AND SumDateDuration=").Append(summaryFrequency).Append(" ");

				// SummaryDate is filtered on the half-open interval [Start, End) of each range.
				sbQ.Append("AND stl.TagName IN (").Append(names).Append(") ")
				.Append("AND SummaryDate>='").Append(aaSqlTools.DateTimeToString(range.Start)).Append("' ")
				.Append("AND SummaryDate<'").Append(aaSqlTools.DateTimeToString(range.End)).Append("'");
			}

			// No ranges means no query and an answer of false.
			if (sbQ.Length == 0)
			{
				return false;
			}

			DataSet ds = GetDataSet(sbQ.ToString());

			// The answer is true as soon as the union returns at least one row.
			if ((ds != null) && (ds.Tables[0].Rows.Count > 0))
			{
				ds.Dispose();
				return true;
			}

			return false;
		}

		public void BuildTimeRanges(ref ArrayList timeRanges, DateTime startTime, DateTime endTime)
		{
			// A list passed in is kept as it is, so callers can reuse ranges; only a null
			// reference is filled.
			if (timeRanges == null)
			{
				// Generate the applicable time ranges
				aaTimeZone tz = GetTimeZone();
				if (tz != null)
				{
					// Make time zone queries and adjust the start/end times appropriately
					timeRanges = tz.ConvertToRanges(startTime, endTime);
				}
				else
				{
					// Just use the UTC offset of the server; no adjustment is needed
					timeRanges = new ArrayList();
					// Without a time zone, the whole span becomes one range using the server's
					// current offset in minutes.
					timeRanges.Add(new aaTimeZoneRange(UTCOffset, startTime, endTime));
				}
			}
		}

		/// <summary>
		/// Refreshes the Server
		/// </summary>
		public void RefreshServerTime()
		{
			try
			{
				// Reads the server's UTC clock once; ServerTime then extrapolates from it with
				// TickCount until the next refresh.
				DataSet ds = GetDataSet("SELECT UtcDate=Getutcdate()");
				if (ds != null)
				{
					// Takes the first cell of the first row. No row throws and is logged, leaving
					// the old time untouched, and a null DataSet skips the update.
					DateTime serverTime = (DateTime)ds.Tables[0].DefaultView[0][0];
					ds.Dispose();
					// The baseline and the time are set together, so the next ServerTime read
					// counts only ticks after this query.
					m_tickCountOfLastServerTime = Environment.TickCount;
					m_latestServerTime = serverTime;
				}
			}
			catch (DbException e)
			{
				Logger.LogWarning(string.Format("DbException raised {0} in IServerDCM.RefreshServerTime() of quaviTroDataAccess", e.Message));
			}
			catch (Exception e)
			{
				Logger.LogWarning(string.Format("Exception raised {0} in IServerDCM.RefreshServerTime() of quaviTroDataAccess", e.Message));
			}
		}

		public int AddAnnotation(aaTag tag, DateTime when, bool bPublic, string content)
		{
			throw (new Exception("The method or operation is not implemented."));
		}

		public void UpdateAnnotation(int key, aaTag tag, DateTime when, bool bPublic, string content)
		{
			throw (new Exception("The method or operation is not implemented."));
		}

		public void RemoveAnnotation(int key)
		{
			throw (new Exception("The method or operation is not implemented."));
		}
		public int RequestId
		{
			get
			{
				return m_requestId;
			}
			set
			{
				m_requestId = value;
			}
		}
		#endregion

		#region Public DCM IServerDCM2 methods

		/// <summary>
		/// Returns null when the command fails, does not complete or no connection can be made;
		/// errors are only logged.
		/// </summary>
		public DataSet GetDataSet(string commandText)
		{
			return GetDataSetInternal(commandText, false);
		}

		/// <summary>
		/// Returns at once. The DataSet arrives through GetDataSetCompleted, and the handler
		/// receives it undisposed.
		/// </summary>
		public void GetDataSetAsync(string commandText)
		{
			GetDataSetInternal(commandText, true);
		}

		public void ExecuteNonQueryAsync(string commandText)
		{
			ExecuteNonQueryInternal(commandText, true);
		}

		public int ExecuteSingleIntValue(string commandText)
		{
			return ExecuteSingleIntValueInternal(commandText, false);
		}

		public void ExecuteSingleIntValueAsync(string commandText)
		{
			ExecuteSingleIntValueInternal(commandText, true);
		}

		/// <summary>
		/// errorCode is 0 on completion, a Win32 native error code when the connection failed with
		/// one, and otherwise -1.
		/// </summary>
		public string ExecuteSingleStringValue(string commandText, out int errorCode)
		{
			return ExecuteSingleStringValueInternal(commandText, false, out errorCode);
		}

		public string ExecuteSingleStringValue(string commandText)
		{
			int errorCode;
			return ExecuteSingleStringValueInternal(commandText, false, out errorCode);
		}

		public void ExecuteSingleStringValueAsync(string commandText)
		{
			int errorCode;
			ExecuteSingleStringValueInternal(commandText, true, out errorCode);
		}

		public DataSet GetHistorianData(ArrayList tags, aaRetrievalOptions options, DateTime startTime, DateTime endTime)
		{
			return GetHistorianDataInternal(tags, options, startTime, endTime, false);
		}

		public void GetHistorianDataAsync(ArrayList tags, aaRetrievalOptions options, DateTime startTime, DateTime endTime)
		{
			GetHistorianDataInternal(tags, options, startTime, endTime, true);
		}

		public DataSet GetAnnotations(IEnumerable tags, IEnumerable ignoredTags, DateTime startTime, DateTime endTime, bool bPublic, bool bAllUsers)
		{
			return GetAnnotationsInternal(tags, ignoredTags, startTime, endTime, bPublic, bAllUsers, false);
		}

		public void GetAnnotationsAsync(IEnumerable tags, IEnumerable ignoredTags, DateTime startTime, DateTime endTime, bool bPublic, bool bAllUsers)
		{
			GetAnnotationsInternal(tags, ignoredTags, startTime, endTime, bPublic, bAllUsers, true);
		}

		private void cmd_ExecuteCompleted(object sender, DCMCommandExecuteCompletedEventArgs e)
		{
			// A command that did not complete raises no event; its connection is still disposed
			// below.
			if (e.Command.CommandStatus == DCMCommandStatus.Complete)
			{
				DataSet queryDataSet = e.Command.CommandDataSet;
				// The issuing delegate sets m_queryType just before this call, and its value picks
				// which single event is raised.
				if (this.m_queryType == QueryType.GetDataSet)
				{
					// Copying the delegate first means a handler removed on another thread between
					// the null check and the call cannot cause a null invocation.
					GetDataSetCompletedEventHandler copy = m_GetDataSetCompleted;
					if (copy != null)
					{
						copy(this, queryDataSet);
					}
				}
				else if (this.m_queryType == QueryType.ExecuteNonQuery)
				{
					int rowsAffected = 0;

					rowsAffected = e.Command.RowsAffected;
					ExecuteNonQueryCompletedEventHandler copy = m_ExecuteNonQueryCompleted;
					if (copy != null)
					{
						copy(this, rowsAffected);
					}
				}
				else if (this.m_queryType == QueryType.ExecuteSingleIntValue)
				{
					if ((queryDataSet != null) && (queryDataSet.Tables[0] != null))
					{
						DataView dv = queryDataSet.Tables[0].DefaultView;
						ExecuteSingleIntValueCompletedEventHandler copy = m_ExecuteSingleIntValueCompleted;
						if ((copy != null) && (dv != null))
						{
							// The first cell must be a boxed Int32. The DataSet is disposed after
							// the handler returns, so handlers must not keep it.
							copy(this, (int)dv[0][0]);
						}

						queryDataSet.Dispose();
					}
				}
				else if (this.m_queryType == QueryType.ExecuteSingleStringValue)
				{
					if ((queryDataSet != null) && (queryDataSet.Tables[0] != null))
					{
						DataView dv = queryDataSet.Tables[0].DefaultView;
						ExecuteSingleStringValueCompletedEventHandler copy = m_ExecuteSingleStringValueCompleted;
						if ((copy != null) && (dv != null))
						{
							copy(this, (string)dv[0][0]);
						}

						queryDataSet.Dispose();
					}
				}

				// GetDataSet, GetHistorianData and GetAnnotations pass the DataSet on undisposed,
				// leaving its disposal to the handler.
				if (this.m_queryType == QueryType.GetHistorianData)
				{
					GetHistorianDataCompletedEventHandler copy = m_GetHistorianDataCompleted;
					if (copy != null)
					{
						copy(this, queryDataSet);
					}
				}

				if (this.m_queryType == QueryType.GetAnnotations)
				{
					GetAnnotationsCompletedEventHandler copy = m_GetAnnotationsCompleted;
					if (copy != null)
					{
						copy(this, queryDataSet);
					}
				}

			}

			// The command's connection is disposed here rather than through ReleaseDCMConnection.
			if (e.Command.Connection != null)
			{
				e.Command.Connection.Dispose();
			}
			// Reset so a later completion never sees a stale type.
			this.m_queryType = QueryType.None;
		}

		#endregion

		#region Public DCM IServerDCM2 events

		/// <summary>
		/// The public events forward add and remove to the private backing events below, which only
		/// cmd_ExecuteCompleted raises.
		/// </summary>
		public event GetDataSetCompletedEventHandler GetDataSetCompleted
		{
			add
			{
				this.m_GetDataSetCompleted += value;
			}
			remove
			{
				this.m_GetDataSetCompleted -= value;
			}
		}


		public event ExecuteNonQueryCompletedEventHandler ExecuteNonQueryCompleted
		{
			add
			{
				this.m_ExecuteNonQueryCompleted += value;
			}
			remove
			{
				this.m_ExecuteNonQueryCompleted -= value;
			}
		}


		public event ExecuteSingleIntValueCompletedEventHandler ExecuteSingleIntValueCompleted
		{
			add
			{
				this.m_ExecuteSingleIntValueCompleted += value;
			}
			remove
			{
				this.m_ExecuteSingleIntValueCompleted -= value;
			}
		}


		public event ExecuteSingleStringValueCompletedEventHandler ExecuteSingleStringValueCompleted
		{
			add
			{
				this.m_ExecuteSingleStringValueCompleted += value;
			}
			remove
			{
				this.m_ExecuteSingleStringValueCompleted -= value;
			}
		}

		public event GetHistorianDataCompletedEventHandler GetHistorianDataCompleted
		{
			add
			{
				this.m_GetHistorianDataCompleted += value;
			}
			remove
			{
				this.m_GetHistorianDataCompleted -= value;
			}
		}

		public event GetAnnotationsCompletedEventHandler GetAnnotationsCompleted
		{
			add
			{
				this.m_GetAnnotationsCompleted += value;
			}
			remove
			{
				this.m_GetAnnotationsCompleted -= value;
			}
		}

		#endregion

		#region Private Methods

		private event GetDataSetCompletedEventHandler m_GetDataSetCompleted;
		private event ExecuteNonQueryCompletedEventHandler m_ExecuteNonQueryCompleted;
		private event ExecuteSingleIntValueCompletedEventHandler m_ExecuteSingleIntValueCompleted;
		private event ExecuteSingleStringValueCompletedEventHandler m_ExecuteSingleStringValueCompleted;
		private event GetHistorianDataCompletedEventHandler m_GetHistorianDataCompleted;
		private event GetAnnotationsCompletedEventHandler m_GetAnnotationsCompleted;

		/// <summary>
		/// Builds m_connectionStr with SqlClient permission asserted only around
		/// CreateConnectionString and reverted in finally. Returns true only in SQL client mode, so
		/// with UseHttp set CreateDCMConnection gets false and hands out no connection.
		/// </summary>
		[PermissionSet(SecurityAction.Demand, Name = "Execution")]
		public bool InitializeConnection()
		{
			try
			{
				if (!m_useHttp)
				{
					// Get the connection string.
					new SqlClientPermission(
						System.Security.Permissions.PermissionState.Unrestricted).Assert();
					try
					{
						m_connectionStr = CreateConnectionString(m_connectionTimeout);
					}
					finally
					{
						CodeAccessPermission.RevertAssert();
					}
					// Marks the string as current until a setter clears the flag.
					m_bInitialConn = true;

					return true;
				}
			}
			catch (DbException e)
			{
				Logger.LogWarning(string.Format("DbException raised {0} in InitializeConnection() of DCMDataAccess", e.Message));
				return false;
			}
			catch (Exception e)
			{
				Logger.LogWarning(string.Format("Exception raised {0} in InitializeConnection() of DCMDataAccess", e.Message));
				return false;
			}

			return false;
		}

		private string CreateConnectionString(int connectionTimeout)
		{
			SqlConnectionStringBuilder connectionString = new SqlConnectionStringBuilder();

			// The connection string fields come straight from the settings: server name, login
			// timeout in seconds and the current database.
			connectionString.ApplicationName = "ActiveFactory";
			connectionString.DataSource = m_name;
			connectionString.ConnectTimeout = connectionTimeout;
			connectionString.InitialCatalog = m_databaseName;
			// RetainPassword decides whether the password stays readable in the connection string
			// after the connection opens.
			connectionString.PersistSecurityInfo = m_retainPassword;
			connectionString.Enlist = false;  // disable distributed transaction support since all operation is considered local (read only)
			connectionString.Encrypt = true;
			connectionString.TrustServerCertificate = true; // for workgroup.

			// Integrated security leaves UserID and Password unset; otherwise the SQL login and
			// password are used.
			if (m_trustedConnection)
			{
				connectionString.IntegratedSecurity = true;
			}
			else
			{
				connectionString.IntegratedSecurity = false;
				connectionString.UserID = m_username;
				connectionString.Password = m_password;
			}

			return connectionString.ConnectionString;
		}

		/// <summary>
		/// Gets the local offset from UTC (currently in minutes); the offset is
		/// always referenced to the server
		/// </summary>
		private int UTCOffset
		{
			get
			{
				if (m_utcOffsetObtained == false)
				{
					try
					{
						// Returns minutes of server local time minus server UTC, e.g. a server at
						// UTC-5 returns -300. ExecuteSingleIntValue returns 0 instead of throwing,
						// so a failed query is also cached as 0.
						m_utcOffset = this.ExecuteSingleIntValue("SELECT Offset=Datediff(mi, Getutcdate(), Getdate())");
						m_utcOffsetObtained = true;
					}
					catch (DbException e)
					{
						Logger.LogWarning(string.Format("DbException raised {0} in get_UTCOffset of DCMDataAccess", e.Message));
					}
					catch (Exception e)
					{
						Logger.LogWarning(string.Format("Exception raised {0} in get_UTCOffset of DCMDataAccess", e.Message));
					}
				}

				return m_utcOffset;
			}
		}

		/// <summary>
		/// Gets the time zone in which the server resides or null if this information is
		/// not available
		/// </summary>
		private aaTimeZone GetTimeZone()
		{
			aaTimeZone result = null;

			if (m_timeZoneObtained == false)
			{
				try
				{
					// Reads the server's time-zone standard name from its registry with xp_regread
					// and maps it through the TimeZone table to a registry name. aaTimeZoneList
					// then turns that name into an aaTimeZone.
					string sql =
						"DECLARE @standardName nvarchar(128) " +
						"EXEC master..xp_regread 'HKEY_LOCAL_MACHINE', " + aaSqlTools.SingleQuote(aaTimeZone.TimeZoneInformationRegistryPath) + ", 'StandardName', @standardName OUTPUT " +
						"SELECT RegistryName FROM TimeZone WHERE TimeZone=@standardName";

					string registryName = this.ExecuteSingleStringValue(sql);

					result = (new aaTimeZoneList()).GetTimeZoneByRegistryName(registryName);
				}
				catch (DbException e)
				{
					Logger.LogWarning(string.Format("DbException raised {0} in GetTimeZone() of DCMDataAccess", e.Message));
				}
				catch (Exception e)
				{
					Logger.LogWarning(string.Format("Exception raised {0} in GetTimeZone() of DCMDataAccess", e.Message));
				}

				// The attempt is recorded even when result is null, so each instance tries only
				// once.
				m_timeZoneObtained = true;
				m_timeZone = result;
			}

			return m_timeZone;
		}

		private string GetSystemParameter(string name)
		{
			try
			{
				// Reads one SystemParameter row by exact name as nvarchar. No row or any error
				// gives an empty string from ExecuteSingleStringValue.
				return ExecuteSingleStringValue
					("SELECT v=CAST(Value AS nvarchar) " +
					"FROM " + m_databaseName + "..SystemParameter " +
					"WHERE Name = " + aaSqlTools.SingleQuote(name));
			}
			catch (DbException e)
			{
				Logger.LogWarning(string.Format("DbException raised {0} in GetTimeZone() of DCMDataAccess", e.Message));
			}
			catch (Exception e)
			{
				Logger.LogWarning(string.Format("Exception raised {0} in GetTimeZone() of DCMDataAccess", e.Message));
			}
			return s_localizer.GetString("aaServer_Unknown");
		}

		[PermissionSet(SecurityAction.Demand, Name = "Execution")]
		private DataSet GetDataSetInternal(string commandText, bool bAsync)
		{
			// Every *Internal method checks UseHttp before asserting, so this throw never leaves
			// an assert to revert.
			if (m_useHttp)
			{
				throw (new Exception("Http is not implemented."));
			}

			// The static SqlClient permission is asserted for the whole call and reverted in
			// finally.
			permSetUnrestriced.Assert();

			DataSet ds = null;

			try
			{
				// Each call gets its own connection. Null means InitializeConnection failed or no
				// manager instance exists.
				DCMConnection dcmConn = CreateDCMConnection();

				if (dcmConn != null)
				{
					DCMCommand cmd = dcmConn.CreateCommand(DCMExecuteType.Fill);
					cmd.CommandText = commandText;
					cmd.CommandTimeout = this.QueryTimeout;
					cmd.CommandType = DCMCommandType.Text;

					if (bAsync)
					{
						// On the async path the connection stays open and tracked. The delegate
						// tags the query type, and cmd_ExecuteCompleted raises the event and
						// disposes the connection; this method itself returns null.
						cmd.ExecuteCompleted += delegate(object completedSender, DCMCommandExecuteCompletedEventArgs completedArgs) { m_queryType = QueryType.GetDataSet; cmd_ExecuteCompleted(completedSender, completedArgs); };
						cmd.ExecuteAsync();
					}
					else
					{
						cmd.Execute();
						// Only a completed command yields a DataSet; an error or any other status
						// returns null.
						if (cmd.CommandStatus == DCMCommandStatus.Complete)
						{
							ds = cmd.CommandDataSet;
						}
						// Release removes the connection from the list and disposes it; an
						// exception from Execute skips this step.
						ReleaseDCMConnection(dcmConn);
					}
				}
			}
			catch (DbException e)
			{
				Logger.LogWarning(string.Format("DbException raised {0} in GetDataSetInternal() of DCMDataAccess", e.Message));
			}
			catch (Exception e)
			{
				Logger.LogWarning(string.Format("Exception raised {0} in GetDataSetInternal() of DCMDataAccess", e.Message));
			}
			finally
			{
				CodeAccessPermission.RevertAssert();
			}

			return ds;
		}

		[PermissionSet(SecurityAction.Demand, Name = "Execution")]
		private int ExecuteNonQueryInternal(string commandText, bool bAsync)
		{
			if (m_useHttp)
			{
				throw (new Exception("Http is not implemented."));
			}

			permSetUnrestriced.Assert();

			int rowsaffected = 0;

			try
			{
				DCMConnection dcmConn = CreateDCMConnection();

				if (dcmConn != null)
				{
					DCMCommand cmd = dcmConn.CreateCommand(DCMExecuteType.NonQuery);
					cmd.CommandText = commandText;
					cmd.CommandTimeout = this.QueryTimeout;
					cmd.CommandType = DCMCommandType.Text;

					if (bAsync)
					{
						cmd.ExecuteCompleted += delegate(object completedSender, DCMCommandExecuteCompletedEventArgs completedArgs) { m_queryType = QueryType.ExecuteNonQuery; cmd_ExecuteCompleted(completedSender, completedArgs); };
						cmd.ExecuteAsync();
					}
					else
					{
						cmd.Execute();
						if (cmd.CommandStatus == DCMCommandStatus.Complete)
						{
							rowsaffected = cmd.RowsAffected;
						}
						ReleaseDCMConnection(dcmConn);
					}
				}
			}
			catch (DbException e)
			{
				Logger.LogWarning(string.Format("DbException raised {0} in ExecuteNonQueryInternal() of DCMDataAccess", e.Message));
			}
			catch (Exception e)
			{
				Logger.LogWarning(string.Format("Exception raised {0} in ExecuteNonQueryInternal() of DCMDataAccess", e.Message));
			}
			finally
			{
				CodeAccessPermission.RevertAssert();
			}

			return rowsaffected;
		}

		[PermissionSet(SecurityAction.Demand, Name = "Execution")]
		private int ExecuteSingleIntValueInternal(string commandText, bool bAsync)
		{
			if (m_useHttp)
			{
				throw (new Exception("Http is not implemented."));
			}

			permSetUnrestriced.Assert();

			int retVal = 0;

			try
			{
				DCMConnection dcmConn = CreateDCMConnection();

				if (dcmConn != null)
				{
					DCMCommand cmd = dcmConn.CreateCommand(DCMExecuteType.Fill);
					cmd.CommandText = commandText;
					cmd.CommandTimeout = this.QueryTimeout;
					cmd.CommandType = DCMCommandType.Text;

					if (bAsync)
					{
						cmd.ExecuteCompleted += delegate(object completedSender, DCMCommandExecuteCompletedEventArgs completedArgs) { m_queryType = QueryType.ExecuteSingleIntValue; cmd_ExecuteCompleted(completedSender, completedArgs); };
						cmd.ExecuteAsync();
					}
					else
					{
						cmd.Execute();
						if (cmd.CommandStatus == DCMCommandStatus.Complete)
						{
							DataSet ds = cmd.CommandDataSet;
							if ((ds != null) && (ds.Tables[0] != null))
							{
								// The first cell is unboxed as Int32, so the query must return an
								// int column. Another type, NULL or no rows throws and is logged,
								// giving 0.
								retVal = (int)ds.Tables[0].DefaultView[0][0];
								ds.Dispose();
							}
						}
						ReleaseDCMConnection(dcmConn);
					}
				}
			}
			catch (DbException e)
			{
				Logger.LogWarning(string.Format("DbException raised {0} in ExecuteSingleIntValueInternal() of DCMDataAccess", e.Message));
			}
			catch (Exception e)
			{
				Logger.LogWarning(string.Format("Exception raised {0} in ExecuteSingleIntValueInternal() of DCMDataAccess", e.Message));
			}
			finally
			{
				CodeAccessPermission.RevertAssert();
			}

			return retVal;
		}

		[PermissionSet(SecurityAction.Demand, Name = "Execution")]
		private string ExecuteSingleStringValueInternal(string commandText, bool bAsync, out int errorCode)
		{
			// -1 means failed without a Win32 code; it also stays -1 for async calls.
			errorCode = -1;

			if (m_useHttp)
			{
				throw (new Exception("Http is not implemented."));
			}

			permSetUnrestriced.Assert();

			string retVal = "";

			try
			{
				DCMConnection dcmConn = CreateDCMConnection();

				if (dcmConn != null)
				{
					DCMCommand cmd = dcmConn.CreateCommand(DCMExecuteType.Fill);
					cmd.CommandText = commandText;
					cmd.CommandTimeout = this.QueryTimeout;
					cmd.CommandType = DCMCommandType.Text;

					if (bAsync)
					{
						cmd.ExecuteCompleted += delegate(object completedSender, DCMCommandExecuteCompletedEventArgs completedArgs) { m_queryType = QueryType.ExecuteSingleStringValue; cmd_ExecuteCompleted(completedSender, completedArgs); };
						cmd.ExecuteAsync();
					}
					else
					{
						cmd.Execute();
						// A connection failure whose inner exception is a Win32Exception reports
						// that exception's native error code.
						if ((cmd.CommandStatus == DCMCommandStatus.Error) && (cmd.Connection.ConnectionException != null))
						{
							if (cmd.Connection.ConnectionException.InnerException is System.ComponentModel.Win32Exception)
							{
								System.ComponentModel.Win32Exception w32Ex = (cmd.Connection.ConnectionException.InnerException as System.ComponentModel.Win32Exception);
								errorCode = w32Ex.NativeErrorCode;
							}
						}
						else if (cmd.CommandStatus == DCMCommandStatus.Complete)
						{
							// Set to 0 before the value is read, so a NULL or non-string first
							// cell, or no rows, still reports 0 while returning an empty string.
							errorCode = 0;
							DataSet ds = cmd.CommandDataSet;
							if ((ds != null) && (ds.Tables[0] != null))
							{
								retVal = (string)ds.Tables[0].DefaultView[0][0];
								ds.Dispose();
							}
						}
						ReleaseDCMConnection(dcmConn);
					}
				}
			}
			catch (DbException e)
			{
				// Thrown exceptions are searched for a Win32 code the same way before logging.
				if (e.InnerException is System.ComponentModel.Win32Exception)
				{
					System.ComponentModel.Win32Exception w32Ex = (e.InnerException as System.ComponentModel.Win32Exception);
					errorCode = w32Ex.NativeErrorCode;
				}

				Logger.LogWarning(string.Format("DbException raised {0} in ExecuteSingleStringValueInternal() of DCMDataAccess", e.Message));
			}
			catch (Exception e)
			{
				if (e.InnerException is System.ComponentModel.Win32Exception)
				{
					System.ComponentModel.Win32Exception w32Ex = (e.InnerException as System.ComponentModel.Win32Exception);
					errorCode = w32Ex.NativeErrorCode;
				}

				Logger.LogWarning(string.Format("Exception raised {0} in ExecuteSingleStringValueInternal() of DCMDataAccess", e.Message));
			}
			finally
			{
				CodeAccessPermission.RevertAssert();
			}

			return retVal;
		}

		[PermissionSet(SecurityAction.Demand, Name = "Execution")]
		private DataSet GetHistorianDataInternal(ArrayList tags, aaRetrievalOptions options, DateTime startTime, DateTime endTime, bool bAsync)
		{
			if (m_useHttp)
			{
				throw (new Exception("Http is not implemented."));
			}

			permSetUnrestriced.Assert();

			DataSet ds = null;

			// The query text is built under a culture whose time separator is ':'. The thread
			// culture is swapped only when needed and restored right after, so date literals
			// written by GetProcessDataQueryString use ':'.
			Thread ct = Thread.CurrentThread;
			CultureInfo originalCulture = ct.CurrentCulture;
			CultureInfo tempCulture = new CultureInfo("en-US");
			tempCulture.DateTimeFormat.TimeSeparator = ":";
			if (originalCulture.DateTimeFormat.TimeSeparator != tempCulture.DateTimeFormat.TimeSeparator)
			{
				ct.CurrentCulture = tempCulture;
			}

			ArrayList tagList;
			string queryString = options.GetProcessDataQueryString(this, tags, startTime, endTime, out tagList);
			ct.CurrentCulture = originalCulture;

			try
			{
				DCMConnection dcmConn = CreateDCMConnection();

				if (dcmConn != null)
				{
					DCMCommand cmd = dcmConn.CreateCommand(DCMExecuteType.Fill);
					cmd.CommandText = queryString;
					cmd.CommandTimeout = this.QueryTimeout;
					cmd.CommandType = DCMCommandType.Text;

					if (bAsync)
					{
						cmd.ExecuteCompleted += delegate(object completedSender, DCMCommandExecuteCompletedEventArgs completedArgs) { m_queryType = QueryType.GetHistorianData; cmd_ExecuteCompleted(completedSender, completedArgs); };
						cmd.ExecuteAsync();
					}
					else
					{
						cmd.Execute();
						if (cmd.CommandStatus == DCMCommandStatus.Complete)
						{
							ds = cmd.CommandDataSet;
						}
						ReleaseDCMConnection(dcmConn);
					}
				}
				else
				{
					Logger.LogWarning("Can't get DCM connection");
				}
			}
			catch (DbException e)
			{
				Logger.LogWarning(string.Format("DbException raised {0} in GetHistorianDataInternal() of DCMDataAccess", e.Message));
			}
			catch (Exception e)
			{
				Logger.LogWarning(string.Format("Exception raised {0} in GetHistorianDataInternal() of DCMDataAccess", e.Message));
			}
			finally
			{
				CodeAccessPermission.RevertAssert();
			}

			return ds;
		}

		[PermissionSet(SecurityAction.Demand, Name = "Execution")]
		private DataSet GetAnnotationsInternal(IEnumerable tags, IEnumerable ignoredTags, DateTime startTime, DateTime endTime, bool bPublic, bool bAllUsers, bool bAsync)
		{
			if (m_useHttp)
			{
				throw (new Exception("Http is not implemented."));
			}

			permSetUnrestriced.Assert();

			DataSet ds = null;
			// aaSqlTools builds the query text from this instance and the filters before any
			// connection is made.
			string queryString = aaSqlTools.GetAnnotationsQueryString(this, tags, ignoredTags, startTime, endTime, bPublic, bAllUsers, 1);
			try
			{
				DCMConnection dcmConn = CreateDCMConnection();

				if (dcmConn != null)
				{
					DCMCommand cmd = dcmConn.CreateCommand(DCMExecuteType.Fill);
					cmd.CommandText = queryString;
					cmd.CommandTimeout = this.QueryTimeout;
					cmd.CommandType = DCMCommandType.Text;

					if (bAsync)
					{
						cmd.ExecuteCompleted += delegate(object completedSender, DCMCommandExecuteCompletedEventArgs completedArgs) { m_queryType = QueryType.GetAnnotations; cmd_ExecuteCompleted(completedSender, completedArgs); };
						cmd.ExecuteAsync();
					}
					else
					{
						cmd.Execute();
						if (cmd.CommandStatus == DCMCommandStatus.Complete)
						{
							ds = cmd.CommandDataSet;
						}
						ReleaseDCMConnection(dcmConn);
					}
				}
				else
				{
					Logger.LogWarning("Can't get DCM connection");
				}
			}
			catch (DbException e)
			{
				Logger.LogWarning(string.Format("DbException raised {0} in GetAnnotationsInternal() of DCMDataAccess", e.Message));
			}
			catch (Exception e)
			{
				Logger.LogWarning(string.Format("Exception raised {0} in GetAnnotationsInternal() of DCMDataAccess", e.Message));
			}
			finally
			{
				CodeAccessPermission.RevertAssert();
			}

			return ds;
		}

		private int GetUserKey()
		{
			// Cached once non-zero. Version 9 and later read the key through dbo.faaUser_ID(),
			// older versions through USER_ID().
			if (m_userKey == 0)
			{
				try
				{
					if (IsVersion9OrHigher)
					{
						m_userKey = ExecuteSingleIntValue("SELECT userKey=dbo.faaUser_ID()");
					}
					else
					{
						m_userKey = ExecuteSingleIntValue("SELECT userKey=USER_ID()");
					}
				}
				catch (DbException e)
				{
					Logger.LogWarning(string.Format("DbException raised {0} in GetUserKey() of DCMDataAccess", e.Message));
				}
				catch (Exception e)
				{
					Logger.LogWarning(string.Format("Exception raised {0} in GetUserKey() of DCMDataAccess", e.Message));
				}
			}

			return m_userKey;
		}

		private DCMConnection CreateDCMConnection()
		{
			DCMConnectionMgr dcmConnMgr = DCMConnectionMgr.Instance();

			DCMConnection dcmConn = null;
			// Rebuilds the connection string on demand after a setter cleared the flag.
			if (m_bInitialConn == false)
			{
				m_bInitialConn = this.InitializeConnection();
			}

			if ((m_bInitialConn == true) && (dcmConnMgr != null))
			{
				// A new DCMConnection for each call, recorded so the finalizer can dispose it if
				// it is never released.
				dcmConn = dcmConnMgr.CreateConnection(DCMProviderType.SqlClient, m_connectionStr);
				m_DCMConnectionList.Add(dcmConn);
			}

			// Impersonation needs integrated security plus a non-empty domain, domain user and
			// domain password.
			if ((m_trustedConnection == true)	// Only impersonate if using trusted connection to SQL
				&& (m_domain.Length > 0)
				&& (m_domainUser.Length > 0)
				&& (m_domainPassword.Length > 0)
				&& (dcmConn != null))
			{
				dcmConn.Impersonate = true;
				dcmConn.ImpersonateDomainName = m_domain;
				dcmConn.ImpersonateUserName = m_domainUser;
				dcmConn.ImpersonatePassword = m_domainPassword;
			}

			return dcmConn;
		}

		private void ReleaseDCMConnection(DCMConnection dcmConn)
		{
			// Removes the connection before disposing it, so the finalizer will not touch it
			// again.
			m_DCMConnectionList.Remove(dcmConn);
			dcmConn.Dispose();
		}

		/// <summary>
		/// Important - For performance benefits, make these permissions static.
		/// </summary>
		static CodeAccessPermission permSetUnrestriced = new SqlClientPermission(System.Security.Permissions.PermissionState.Unrestricted);

		#endregion
	}
}
