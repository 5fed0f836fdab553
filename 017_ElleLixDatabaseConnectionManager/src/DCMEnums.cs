namespace ElleLix.Database.ConnectionManager
{
    /// <summary>
    /// The ADO.NET provider a connection is created with. Alias members carry the names other parts use for
    /// the same provider.
    /// </summary>
    public enum DCMProviderType
    {
        SqlServer = 0,
        SqlClient = SqlServer,
        ProviderSQLAccess = SqlServer,
        Oledb = 1,
        DCM_DB_PROVIDER_OLEDB = Oledb,
        OracleClient = 2,
        DCM_DB_PROVIDER_ORACLE = OracleClient,
        DCM_DB_PROVIDER_ODBC = 3,
    }

    /// <summary>What a command does when it runs: fill its DataSet, run a non-query, or write back its DataSet.</summary>
    public enum DCMExecuteType
    {
        Query = 0,
        Fill = Query,
        ExecuteReader = Query,
        NonQuery = 1,
        ExecuteNonQuery = NonQuery,
        DataSetUpdate = 2,
    }

    /// <summary>How the command text is read (System.Data.CommandType).</summary>
    public enum DCMCommandType
    {
        Text = 0,
        StoredProducere = 1,
        TableDirect = 2,
    }

    public enum DCMCommandStatus
    {
        Idle = 0,
        DCM_QSTAT_FREED = Idle,
        Queued = 1,
        Executing = 2,
        Active = Executing,
        Success = 3,
        Complete = Success,
        Failed = 4,
        Error = Failed,
        Aborted = 5,
        Cancelled = Aborted,
    }

    public enum DCMTransactionStatus
    {
        Idle = 0,
        Queued = 1,
        Executing = 2,
        Success = 3,
        Succeeded = Success,
        DCM_TRANSTAT_FINISHED = Success,
        Failed = 4,
        Aborted = 5,
        Canceled = Aborted,
        Cancelling = 6,
    }

    public enum DCMConnectionStatus
    {
        Created = 0,
        DCM_CSTAT_CREATED = Created,
        Connecting = 1,
        DCM_CSTAT_CONNECTING = Connecting,
        InProgress = Connecting,
        Connected = 2,
        DCM_CSTAT_CONNECTED = Connected,
        Disconnected = 3,
        DCM_CSTAT_DISCONNECTED = Disconnected,
        NoPooling = 4,
    }
}
