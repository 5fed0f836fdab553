namespace ElleLix.HistClient.Database
{
   /// <summary>Defaults of a new server object.</summary>
   public static class aaServerConstants
   {
      public const string Runtime = "Runtime";
      public const string DEFAULTUSERNAME = "";
      public const string DEFAULTPASSWORD = "";
      public const bool DEFAULTUSETRUSTEDCONNECTION = true;
      public const string DEFAULTBASEURLADDRESS = "http://localhost:32569";
      public const string DEFAULTVIRTUALDIRECTORYNAME = "Historian";
      /// <summary>An on-premise REST address: http(s)://host[:port], no path.</summary>
      public const string ONPREMISEURLPATTERN = @"^https?://[^/]+/?$";
   }

   /// <summary>Keys of the user messages in the Database localization table.</summary>
   public static class aaHistClientStringConstants
   {
      public const string aaBothConnectionsLost = "aaBothConnectionsLost";
      public const string aaPrimaryConnectionLost = "aaPrimaryConnectionLost";
      public const string aaPartnerConnectionLost = "aaPartnerConnectionLost";
      public const string aaServer_UsingHTTP = "aaServer_UsingHTTP";
      public const string aaServer_UnexpectedNumberOfRowsUpdated = "aaServer_UnexpectedNumberOfRowsUpdated";
      public const string aaServer_UnexpectedNumberOfRowsDeleted = "aaServer_UnexpectedNumberOfRowsDeleted";
      public const string aaServer_ServerMustBeLoggedOnFirst = "aaServer_ServerMustBeLoggedOnFirst";
      public const string aaServer_LoggingOnMessage = "aaServer_LoggingOnMessage";
      public const string aaServer_LoggedOnMessage = "aaServer_LoggedOnMessage";
      public const string aaServer_LoggedOffMessage = "aaServer_LoggedOffMessage";
      public const string aaHttpServer_Security = "aaHttpServer_Security";
   }
}
