using System;
using System.Collections;
using System.Collections.Generic;
using WW.MSI;
using System.Security;
using System.Security.Permissions;
using System.Text;

namespace IxtaVan
{
	/// <summary>
	/// Class to hold an MSI installed product, used in the Product selection dialogs
	/// </summary>
	
	[Serializable]
	public class AnInstalledProduct : IEnumerable
	{
		public AnInstalledProduct(string _installedpcode, string _installedversion, string _installedname, string _upgradingguid,
			string _installedlanguage)
		{
			m_InstalledProductGuid = _installedpcode;
			m_InstalledProductVersion = _installedversion;
			m_InstalledProductName = _installedname;
			m_UpgradingProductCode = _upgradingguid;
			m_InstalledLanguage = _installedlanguage;

		}
		// List of installed features
		private List<string> InstalledFeatures = new List<string>();
		private string m_InstalledProductGuid;
		private string m_InstalledProductVersion;
		private string m_InstalledProductName;
		private string m_UpgradingProductCode;
		private string m_InstalledLanguage;


		#region Properties

		public string IPVersion
		{
			get
			{
				return m_InstalledProductVersion;
			}
		}

		public string InstalledLanguage
		{
			get
			{
				return m_InstalledLanguage;
			}
		}
		public string IPGuid
		{
			get
			{
				return m_InstalledProductGuid;
			}
		}
		public string IPName
		{
			get
			{
				return m_InstalledProductName;
			}
		}
		public string UpgradingProductCode
		{
			get
			{
				return m_UpgradingProductCode;
			}
		}
		public string FeatureList
		{
			get
			{
				// An empty list gives an empty string, never a null.
				if (InstalledFeatures.Count <= 0)
					return "";
				StringBuilder strbuilder = new	StringBuilder();
				foreach (string str in InstalledFeatures)
				{
					strbuilder.Append(str + ",");
				}
				// Remove the last "," from the end of the returned string
				strbuilder.Remove(strbuilder.Length-1,1);
				return strbuilder.ToString();
			}
		}
		#endregion

		#region Methods
		private void AddInstalledFeature(string featurename)
		{
			InstalledFeatures.Add(featurename);
		}

        /// <summary>
		/// Builds the features that are installed in this MSI
		/// </summary>
		[SecuritySafeCritical]
		public void BuildInstalledFeatureList()
		{

			// The buffers are passed again on every call and take the name written for each index.
			StringBuilder featurename = new StringBuilder(50);
			StringBuilder parentfeature = new StringBuilder(50);

			// This enumerates the sub-features
			for	(int i = 0;i < 1000; i++)
			{
				int result = WW.MSI.Installer.EnumerateFeatures(m_InstalledProductGuid, i, featurename, parentfeature);
				if (result != ConstantsCore.ERROR_SUCCESS)
					break;
				else
				{
					string name = featurename.ToString();
					// Check it's state to see if it's installed or advertised
					WW.MSI.InstallState feature_status = WW.MSI.Installer.QueryFeatureState(m_InstalledProductGuid, name);
					// if state = 3 : local
					// if state = 5 : favors local install
					// if state = 4 : source - shouldn't happen
					if (feature_status == InstallState.INSTALLSTATE_LOCAL ||
						feature_status == InstallState.INSTALLSTATE_DEFAULT ||
						feature_status == InstallState.INSTALLSTATE_SOURCE)
					{
						AddInstalledFeature(name);
					}
				}
			}
		}
		#endregion

		#region IEnumerable Members

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return InstalledFeatures.GetEnumerator();
        }
		#endregion
	}
}
