/*
 * Checks the machine's Windows Installer state against the products this setup carries.
 * CheckForInstalledProducts queries each product code held in the shared state hashtable and
 * records the ones already installed. CheckForUpgrades opens each MSI in the state's collection
 * read-only, reads its Upgrade table into MsiUpgradeRow objects, and enumerates the installed
 * products related to each upgrade code. It asks every row whether that installed version falls in
 * the row's range, marks matches on the MsiForInstall and collects them as AnInstalledProduct
 * entries, then publishes the results back into the state and install properties. InstalledList
 * and UpgradedList only format results gathered by these checks, so they are empty until the
 * matching check has run.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using QUAVIRA.MSI;
using System.Security;
using System.Security.Permissions;

namespace IxtaVan
{
	/// <summary>
	/// One row of an MSI Upgrade table with its attribute bits, used to decide whether an installed
	/// related product's version is covered by the row.
	/// </summary>
	class MsiUpgradeRow
	{
		string UpgradeCode;
		public string UpgradeCodeGuid {
			get { return UpgradeCode;}
		}
		string VersionMin;
		string VersionMax;

		/// <summary>
		/// Bit values tested against Atts: MigrateFeatures selects the result 3 in
		/// WillUpgradeVersion, OnlyDetect stops a row from ever upgrading, and the two Inclusive
		/// bits decide whether a version equal to a bound counts as inside it.
		/// </summary>
		int msidbUpgradeAttributesMigrateFeatures = 0x00000001;
		int msidbUpgradeAttributesOnlyDetect      = 0x00000002;
		int msidbUpgradeAttributesVersionMinInclusive = 0x00000100;
		int msidbUpgradeAttributesVersionMaxInclusive = 0x00000200;
		int Atts;

		char[] periods = { '.' };

		public override string ToString()
		{
			return "Upgrade table entry: " + UpgradeCode + " VMin:" + VersionMin + " Vmax:" + VersionMax + " Atts:" + Atts.ToString();
		}

        public MsiUpgradeRow(string _upgradecode, string _versionmin, string _versionmax, int _atts)
		{
			UpgradeCode = _upgradecode;
			VersionMin = _versionmin;
			VersionMax = _versionmax;
			// An empty VersionMax means there is no upper bound, so a large ceiling version is
			// used instead; the caller does the same for VersionMin with "0.0".
			if (string.IsNullOrEmpty(VersionMax))
			{
				Trace.WriteLine("VersionMax is null or empty", TraceEventType.Information.ToString());
				VersionMax = "99999.9999.9999"; // Max upgradeable setup version
			}
			Atts = _atts;
		}

		public bool WillMigrateFeatures
		{
			get { return (Atts & msidbUpgradeAttributesMigrateFeatures) > 0;}
		}

		/// <summary>
		/// Returns -1 when the row does not upgrade the given version, 1 when it does, and 3 when
		/// it does and also has the MigrateFeatures bit. Comparisons use three version fields. A
		/// result of 1 against VersionMin, or 0 with the MinInclusive bit set, passes the lower
		/// bound. A result of -1 against VersionMax, or 0 with the MaxInclusive bit set, passes the
		/// upper bound. Example: Atts 0x301 with the installed version equal to both bounds gives
		/// 3, while Atts 0x100 gives -1 because equality with VersionMax is not included.
		/// </summary>
		public int WillUpgradeVersion(string InstalledVersion)
		{
			// Detect-only rows never count as an upgrade, whatever the versions are.
			if ((Atts & msidbUpgradeAttributesOnlyDetect) > 0)
				return -1;
			CompareVersionStrings VersionComparer = new CompareVersionStrings(InstalledVersion, VersionMin, 3);
			int result = VersionComparer.Comparison();
			if (result == -1) 
				return -1;
			if (result == 1 || ((result == 0) && (Atts & msidbUpgradeAttributesVersionMinInclusive) > 0))
			{
				VersionComparer = new CompareVersionStrings(InstalledVersion, VersionMax, 3);
				result = VersionComparer.Comparison();

				if (result > 1)
					return -1;

				if (result == -1 || ((result == 0) && (Atts & msidbUpgradeAttributesVersionMaxInclusive) > 0) )
				{
					if (this.WillMigrateFeatures)
					{
						return 3;
					}
					else
					{
						return 1;
					}
				}
			}
			return -1;
		}
	}

	public class CheckInstalledProducts
	{
		Hashtable State;
		List<string> ProductCodes;
		/// <summary>
		/// Both key and value are the related product code, so a product matched by several rows or
		/// MSIs appears only once in Install.UpgradeTargets.
		/// </summary>
		Hashtable ProductCodesThatWillBeUpgraded = new Hashtable();
		public enum UpgradeType
		{
			None=0,
			AllMsis=1,
			SomeMsis=2,
		}

		List<AnInstalledProduct> AlreadyInstalled = new List<AnInstalledProduct>();

		List<AnInstalledProduct> WillBeUpgraded = new List<AnInstalledProduct>();

		public CheckInstalledProducts(Hashtable _state)
		{
			State = _state;
			// Expects a List<string> of product codes under LISTMSIPRODUCTGUIDS; any other value
			// makes the cast yield null.
			ProductCodes = State[StateConstants.LISTMSIPRODUCTGUIDS] as List<string>;

		}

		/// <summary>
		/// Returns true only when every listed code is found installed, so an empty list returns
		/// true; each call appends its findings to AlreadyInstalled.
		/// </summary>
		[SecurityCritical]
		public bool CheckForInstalledProducts()
		{
			foreach(string guid in ProductCodes)
			{
				ProductIsInstalled(guid);
			}

			return ProductCodes.Count == AlreadyInstalled.Count;
		}
		public bool SomeAlreadyInstalled
		{
			get { return AlreadyInstalled.Count > 0; }
		}
		public string InstalledList
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach(AnInstalledProduct aip in AlreadyInstalled)
				{
					sb.AppendLine(aip.IPName + " " + aip.IPVersion);
				}
				return sb.ToString();
			}
		}
		/// <summary>
		/// Removes duplicates by IPGuid and keeps the first entry seen; Hashtable key order is not
		/// insertion order, so the lines come out in no fixed order.
		/// </summary>
		public string UpgradedList
		{
			get
			{
				Hashtable unique = new Hashtable();
				foreach (AnInstalledProduct aip in WillBeUpgraded)
				{
					if (!unique.Contains(aip.IPGuid))
					{
						unique[aip.IPGuid] = aip;
					}
				}
				StringBuilder sb = new StringBuilder();

				foreach (object o in unique.Keys)
				{
					AnInstalledProduct aip = unique[o] as AnInstalledProduct;
					sb.AppendLine(aip.IPName + " " + aip.IPVersion);
				}
				return sb.ToString();
			}
		}

		/// <summary>
		/// Returns None when no MSI upgrades anything, AllMsis when every MSI upgrades at least one
		/// installed product, and SomeMsis otherwise. For example, three MSIs of which two match
		/// give SomeMsis, and a single matching MSI gives AllMsis. After any match it also stores
		/// the comma-joined upgrade targets and the WillBeUpgraded list in the state.
		/// </summary>
		[SecurityCritical]
		public UpgradeType CheckForUpgrades()
		{
			MsiCollection msiCollection = State[StateConstants.LISTMSIS] as MsiCollection;
			int iUpgradeMsiCount = 0;
			int iMsiCount = 0;
			MsiForInstall mfi = msiCollection.GetFirstMsi();
			while (mfi != null)
			{
				iMsiCount += 1;
				// bMsiCounted makes each MSI add at most one to iUpgradeMsiCount, however many
				// rows and related products it matches, so the total can be compared with
				// iMsiCount.
				bool bMsiCounted = false;
				string sMsiPath = System.IO.Path.GetFullPath(mfi.PathTo);

				using (Database db = new Database(sMsiPath, Database.OpenMode.ReadOnly))
				{
					using (QUAVIRA.MSI.View upgadeSelect = db.OpenView("Select `UpgradeCode`, `VersionMin`, `VersionMax`, `Attributes` from `Upgrade`"))
					{
						List<MsiUpgradeRow> ListOfUpgrades = new List<MsiUpgradeRow>();
						upgadeSelect.Execute();
						QUAVIRA.MSI.Record rec = upgadeSelect.Fetch();
						while (rec != null)
						{
							string UpgradeCode = rec.GetString(1);
							string VersionMin = rec.GetString(2);
							if (string.IsNullOrEmpty(VersionMin))
							{
								// An empty lower bound becomes "0.0" so the VersionMin comparison
								// always has a version to work with.
								VersionMin = "0.0";
							}
							string VersionMax = rec.GetString(3);
							int Attributes = rec.GetInteger(4);
							// All four fields are read before the record is disposed and the next
							// one is fetched.
							rec.Dispose();
							MsiUpgradeRow mur = new MsiUpgradeRow(UpgradeCode, VersionMin, VersionMax, Attributes);
							ListOfUpgrades.Add(mur);
							Trace.WriteLine("Product "+mfi.MSIProductGuid + "'s upgrade " + mur.ToString(), TraceEventType.Information.ToString());
							rec = upgadeSelect.Fetch();
						}
						foreach (MsiUpgradeRow mur in ListOfUpgrades)
						{
							int i = 0;
							string relatedProductCode;
							// Related products are enumerated by index from 0 until the call
							// returns null; i is advanced even for unknown products so the walk
							// always moves on.
							while ((relatedProductCode = Installer.EnumRelatedProducts(mur.UpgradeCodeGuid, i)) != null)
							{
								int puStatus = 0;
								// puStatus is passed by ref and later calls overwrite it, but only
								// this first lookup's status decides whether the product is
								// skipped.
								string product_version = Installer.GetProductInfo(relatedProductCode, Installer.INSTALLPROPERTY_VERSIONSTRING, ref puStatus);

								if (puStatus != 1605) // ERROR_UNKNOWN_PRODUCT
								{
									string installedProductName = Installer.GetProductInfo(relatedProductCode, Installer.INSTALLPROPERTY_INSTALLEDPRODUCTNAME, ref puStatus);
									string productInstallLocation = Installer.GetProductInfo(relatedProductCode, Installer.INSTALLPROPERTY_INSTALLLOCATION, ref puStatus);
									string productLanguage = Installer.GetProductInfo(relatedProductCode, Installer.INSTALLPROPERTY_LANGUAGE, ref puStatus);
									Trace.WriteLine("Related products found " + installedProductName + " " + product_version
										+ " at " + productInstallLocation,
										TraceEventType.Information.ToString());
									int willbeupgraded = mur.WillUpgradeVersion(product_version);
									if (willbeupgraded > 0)
									{
										if (!ProductCodesThatWillBeUpgraded.ContainsKey(relatedProductCode))
										{
											ProductCodesThatWillBeUpgraded.Add(relatedProductCode, relatedProductCode);
										}
										// If several installed products match this MSI, it keeps
										// only the version, location and migrate flag of the last
										// match.
										mfi.UpgradeableVersion = product_version;
										// A result of 3 means the matching row has its
										// MigrateFeatures bit set.
										mfi.MigratingFeatureStates = willbeupgraded == 3;
										mfi.InstalledLocation = productInstallLocation;
										mfi.IsAnUpgradeTarget = true;
										AnInstalledProduct aip = new AnInstalledProduct(relatedProductCode, product_version, installedProductName, mfi.MSIProductGuid,productLanguage);
										aip.BuildInstalledFeatureList();
										Trace.WriteLine(mfi.MSIProductGuid + " will upgrade installed version " + product_version + " of " + installedProductName + " for " + mur.ToString(), TraceEventType.Information.ToString());
										Trace.WriteLine(installedProductName + " " + product_version + " installed features are " + aip.FeatureList + " and migrating feature states is " + willbeupgraded.ToString(), TraceEventType.Information.ToString());
										if (!WillBeUpgraded.Contains(aip))
											WillBeUpgraded.Add(aip);
										if (!bMsiCounted)
										{
											bMsiCounted = true;
											iUpgradeMsiCount += 1;
										}
									}
									else
									{
										Trace.WriteLine(mfi.MSIProductGuid + " will not upgrade installed version " + product_version + " for " + mur.ToString(),
											TraceEventType.Information.ToString());
									}
								}
								i++;
							}
						}
					}
					db.Dispose();
					mfi = msiCollection.GetNextMsi(mfi);
				}
			}

			/*The upgrade Types:
								In our if we should probably do it thus:
								if iUpgradeMsiCount=0 then None
								If iMsiCount=1 and iMsiCount=iupgradecount then the only option is to upgrade so we will call it an AllMsisCase
								if iupgradeMsiCount=0 then it is none because we haven't found a match.
								if iupgradeMsiCount = iMsiCount then they are all upgradable
								So we will set it to either All or Some upgradable msis
								*/
			if (iUpgradeMsiCount <= 0)
			{
				return UpgradeType.None;
			}
			if (iUpgradeMsiCount > 0)
			{
				Trace.Write(iUpgradeMsiCount.ToString() + " Msis are to be upgraded with product codes:");
				StringBuilder sb = new StringBuilder();
				foreach (DictionaryEntry ps in ProductCodesThatWillBeUpgraded)
				{
					sb.AppendFormat("{0},", ps.Value);
					Trace.Write(ps.Value + " ");
				}
				Trace.WriteLine(" ", TraceEventType.Information.ToString());
				// Drops the trailing comma, so codes A and B are stored as "A,B"; the table is not
				// empty here because every counted match adds its code.
				sb.Remove(sb.Length-1,1);
				// Requires an install property manager in the state under INSTALLPROPERTYMANAGER.
				ManageInstallProperties mip = State[StateConstants.INSTALLPROPERTYMANAGER] as ManageInstallProperties;
				mip.StoreInstallProperty("Install.UpgradeTargets", sb.ToString());
				// FormExecution.CheckCustomFormDisplay reads this list to decide whether a custom
				// form is shown for a product being upgraded.
				State[StateConstants.PRODUCTSBEINGUPGRADED] = WillBeUpgraded;
				Trace.WriteLine("Install.UpgradeTargets is " + sb.ToString(),TraceEventType.Information.ToString());
			}
			if (iUpgradeMsiCount == iMsiCount)
				return UpgradeType.AllMsis;
			return UpgradeType.SomeMsis;	
		}

		/// <summary>
		/// Counts a product as installed only when its state is Default or Local; name and version
		/// are read only in that case, and no parent product or language is recorded.
		/// </summary>
		[SecurityCritical]
		private void ProductIsInstalled(string guid)
		{
			QUAVIRA.MSI.InstallState state = Installer.QueryProductState(guid);
			if (state == QUAVIRA.MSI.InstallState.Default || state == QUAVIRA.MSI.InstallState.Local)
			{
				int ret = 0;
				string name = Installer.GetProductInfo(guid, Installer.INSTALLPROPERTY_INSTALLEDPRODUCTNAME, ref ret);

				string version = Installer.GetProductInfo(guid, Installer.INSTALLPROPERTY_VERSIONSTRING, ref ret);

				AlreadyInstalled.Add(new AnInstalledProduct(guid, version, name, null, null));
				Trace.WriteLine("mingui:Product " + name + " " + version + " is found to be installed on this machine." + Environment.NewLine,
				                  TraceEventType.Information.ToString());
			}
		}
	}
}
