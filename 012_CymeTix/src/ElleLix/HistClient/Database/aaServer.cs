using System.Runtime.InteropServices;

namespace ElleLix.HistClient.Database
{
   /// <summary>
   /// The server object that aaServerFactory makes for a server not marked HTTP, and the base of the trend's
   /// server (025 RTTServer). Its direct SQL Server access is not in this source; aaHttpServer is the part of it
   /// that is (it keeps the SQL members and reaches the historian over its REST service): this object does the
   /// same, but keeps its login, where aaHttpServer answers "N/A".
   /// </summary>
   [ComVisible(false)]
   public class aaServer : aaHttpServer
   {
      private string m_loginID = aaServerConstants.DEFAULTUSERNAME;

      public aaServer(string name)
         : base(name)
      {
      }

      /// <summary>
      /// Username to use for connecting to server if TrustedConnection turned off.
      /// </summary>
      public override string LoginID
      {
         get { return m_loginID; }
         set { m_loginID = value; base.LoginID = value; }
      }
   }
}
