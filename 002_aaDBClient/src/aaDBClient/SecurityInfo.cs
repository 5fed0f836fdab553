using System;

namespace aaDBClient
{
	/// <summary>
	/// Parses the connection string once at construction, and may rewrite it to use integrated
	/// security.
	/// </summary>
	internal class SecurityInfo
	{
		private string userName = "";
		private string password = "";
		private string domain = "";
		private aaDBConnectionType m_connType;
		private string connectionString;
		private bool integratedSecurity;
		private bool doImpersonation;

		public SecurityInfo(string strConnection, aaDBConnectionType connType)
		{
			this.connectionString = strConnection;
			this.m_connType = connType;
			Parse();
		}

		public string ConnectionString
		{
			get { return connectionString; }
		}

		public string UserName
		{
			get { return userName; }
		}

		public string Password
		{
			get { return password; }
		}

		public string Domain
		{
			get { return domain; }
		}

		public bool IntegratedSecurity
		{
			get { return integratedSecurity; }
		}

		public bool DoImpersonation
		{
			get { return doImpersonation; }
		}

		private void Parse()
		{
			System.Data.Common.DbConnectionStringBuilder bldr = new System.Data.Common.DbConnectionStringBuilder();

			// now that we're going to parse the connection string, go ahead
			// and set it in the connection string builder
			bldr.ConnectionString = this.connectionString;

			string provider = "";  // only used in some cases, but good to know
			int index;

			// first get user ID and domain if present
			if (bldr.ContainsKey("user id"))
			{
				// A value like "CORP\\bob" splits at the first backslash into domain "CORP" and
				// user "bob"; with no backslash the domain stays empty.
				userName = bldr["user id"].ToString();
				index = userName.IndexOf('\\');
				if (index > -1)
				{
					domain = userName.Substring(0, index);
					userName = userName.Substring(index + 1, userName.Length - index - 1);
				}
			}
			if (bldr.ContainsKey("password"))
			{
				password = bldr["password"].ToString();
			}

			if (bldr.ContainsKey("provider"))
			{
				provider = bldr["provider"].ToString();
			}

			// now parse the security info to see if it needs
			// to be modified for appropriate integrated security
			string strIntegratedSecurity = "";
			// When both keys are present, "integrated security" is read and "trusted_connection"
			// is ignored.
			if (bldr.ContainsKey("integrated security"))
			{
				strIntegratedSecurity = bldr["integrated security"].ToString().ToLower();
			}
			else if (bldr.ContainsKey("trusted_connection"))
			{
				strIntegratedSecurity = bldr["trusted_connection"].ToString().ToLower();
			}

			// Only "true", "sspi" or "yes" count as already integrated, in any letter case, so any
			// other value, or none, is open to rewriting.
			if (!(strIntegratedSecurity == "true" || strIntegratedSecurity == "sspi" || strIntegratedSecurity == "yes"))
			{
				// now determine whether to mod it for the user's
				// domain being the NT domain
				if (domain != "")
				{
					// The rewrite happens only for Sql connections or the sqloledb provider. Other
					// types keep the user, password and original connection string.
					if (m_connType == aaDBConnectionType.Sql || provider.ToLower() == "sqloledb")
					{
						// The user and password are removed from the rewritten string because the
						// domain account will be supplied by integrated security instead.
						bldr.Remove("password");
						bldr.Remove("User ID");
						bldr["integrated security"] = "True";
						integratedSecurity = true;
						connectionString = bldr.ConnectionString;
					}
				}  // domain
			} // integrated security needs mod
			
			// This is set only when this parser did the rewrite, so a string that was already
			// integrated never sets impersonation.
			if (integratedSecurity && userName.Length > 0)
			{
				doImpersonation = true;
			}
		} // Parse method

		private bool GetValueFromPair(string strPair, string strKey, out string strValue)
		{
			strValue = "";

			// also accept the key with a leading capital
			string strKeyTrueCap = strKey.Substring(0, 1).ToUpper() + strKey.Substring(1, strKey.Length - 1);		
			// The match is on the key's prefix, so a key that only begins with strKey also
			// matches.
			if (strPair.StartsWith(strKey) || strPair.StartsWith(strKeyTrueCap))
			{
				int index;
				index = strPair.IndexOf('=');
				if (index > -1)
				{
					strValue = strPair.Substring(index + 1, strPair.Length - index - 1);
					return true;
				}
			}
			return false;

		} // GetValueFromPair method

    } // SecurityInfo class
}
