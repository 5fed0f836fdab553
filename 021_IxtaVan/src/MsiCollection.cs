using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using WW.MSI;
using System.Text;

namespace IxtaVan
{
	/// <summary>
	/// Holds the packages for this setup, keyed by product code; their install order comes from
	/// each package's order value, not from the table.
	/// </summary>
	[Serializable]
	public class MsiCollection : IEnumerable
	{
		/// <summary>
		/// Constructor.
		/// </summary>

		public MsiCollection() 
		{
			MsiList = new Hashtable();
		}


		/// <summary>
		/// Add a msi for this install.
		/// </summary>

		public void AddOne(MsiForInstall ms) 
		{
			// Hashtable.Add throws if a package with the same product code is added twice.
			MsiList.Add(ms.MSIProductGuid,ms);
		}

		/// <summary>
		/// Get a Msi With This Guid.
		/// </summary>
		public MsiForInstall GetMsiByGuid (string msiguid)
		{
			// Returns null when the product code is not in the collection.
			return MsiList[msiguid] as MsiForInstall;

		}

		/// <summary>
		/// Msi Count
		/// </summary>

		public int MsiCountForDirectories
			// This count supplies how many things we have to back up the registry for in the upgrade case
		{
			get 
			{
				// Go through the list, if the auxiliary flag is not set, add it to the count.
				int count = 0;
				foreach (DictionaryEntry de in MsiList)
				{
					MsiForInstall msi = de.Value as MsiForInstall;
					// Auxiliary packages are left out of this count.
					if (msi.AuxiliaryMsi == false)
						count++;
				}
				return count;
			}
		}

		public int MsiCount
			// This count supplies how many things can get installed in total
		{
			get 
			{
				return MsiList.Count;
			}
		}

		
		/// <summary>
		/// Returns a list of installed products
		/// </summary>
		public SortedList<string,string> StoreInstalledARPLocations() 
		{
			Trace.WriteLine("Storing the Installed locations for already installed products.",
				TraceEventType.Information.ToString());

			SortedList<string,string>  UpgradeRegkeys = new SortedList<string,string>(); 
			// Go through the object our the list of msis, through the list of properties that
			// marks the guid we saw earlier
			foreach (DictionaryEntry de in MsiList)
			{

				MsiForInstall mfi = de.Value as MsiForInstall;
				// Only the package marked as the upgrade locator can add an entry; its location is
				// added only when it is not empty.
				if (mfi != null && mfi.IsTheUpgradeInstalledLocationMarker)
				{
					Trace.WriteLine("Installed Product = " + mfi.MSIProductGuid + "is installed in " 
						+ mfi.InstalledLocation , TraceEventType.Information.ToString());
					// If we don't find an installed version, we get back null string
					if (!string.IsNullOrEmpty(mfi.InstalledLocation))
						UpgradeRegkeys.Add(mfi.MSIProductGuid, mfi.InstalledLocation);
				}
				else
				{
					Trace.WriteLine("Upgrade Locator is not specified.",
						TraceEventType.Information.ToString());
				}

			}

			return UpgradeRegkeys;
		}

		
		/// <summary>
		/// Looks for upgrade in the MSI list
		/// </summary>

		public string UpgradeLocatorMsiPath
		{
			get 
			{
				// The first marker package found is used; Hashtable order is not defined, so with
				// more than one marker the result can change.
				foreach (DictionaryEntry de in MsiList)
				{

					MsiForInstall mfi = de.Value as MsiForInstall;
					if (mfi != null)
					{
						if (mfi.IsTheUpgradeInstalledLocationMarker)
						{
							// This may be null when the product was not found installed.
							return mfi.InstalledLocation;
						}
					}
				}
				return null;
			}
		}
		
		/// <summary>
		/// Returns First Msi In The List
		/// </summary>

		public MsiForInstall GetFirstMsi()
		{
			// go througth the list, find the msi w/ the lowest order value
			MsiForInstall result = null;
			// A linear scan for the lowest order value; the result is null when the collection is
			// empty.
			foreach (DictionaryEntry de in MsiList)
			{
				MsiForInstall mfi = de.Value as MsiForInstall;

				if (mfi != null)
				{
					if (result == null)
						result = mfi;
					else
					{
						// The results so far, see if this one has a lower
						// order	value, if so return that instead
						if (mfi.order < result.order)
							result = mfi;
					}
				}
			}
			return result;
		}

		
		/// <summary>
		/// Return Starting with the passed Msi, go to the next in the sorted list.
		/// </summary>
		public MsiForInstall GetNextMsi(MsiForInstall prev)
		{
			MsiForInstall result = null;

			// Try and find the next higher order msi
			SortedList sm = new SortedList();
			foreach (DictionaryEntry de in MsiList)
			{
				MsiForInstall mfi = de.Value as MsiForInstall;

				if (mfi != null)
				{
					// SortedList.Add throws when two packages share an order value, so order
					// values must be unique.
					sm.Add(mfi.order, mfi);
				}
			}

			// we should be able to just moved ahead in the enumeration one spot
			int loop = 0;
			foreach (DictionaryEntry de in sm)
			{
				// If prev's order is not in the list, or prev is the last one, null is returned.
				if ((int) de.Key == prev.order)
				{
					// There is actually something to return
					if (sm.Count > (loop + 1))
					{
						// For example, with orders 1, 3 and 7 and prev at 3, index 2 gives the
						// package with order 7.
						result = sm.GetByIndex(loop+1) as MsiForInstall;
						return result;
					}
				}
				loop++;
			}

			return null;
		}

		/// <summary>
		/// Store a list of msis that we started with in the registry in case we do a
		/// reversal later
		/// </summary>
		public int PreserveMsiList()
		{
			// Creating the key under LocalMachine needs administrator rights to write there.
			RegistryKey key = Registry.LocalMachine.CreateSubKey("Software\\Ellelix\\SiMsiList");
			using (key)
			{
				foreach (DictionaryEntry de in MsiList)
				{
					MsiForInstall mfi = de.Value as MsiForInstall;

					if (mfi != null)
					{
						// Each value is stored as the path, then " * ", then the command line,
						// under the product code as the value name.
						key.SetValue(mfi.MSIProductGuid, mfi.PathTo + " * " + mfi.InstallCommandLine);
					}
				}

			}
			// Always returns 1; failures surface only as exceptions from the registry calls.
			return 1;
		}

		#region IEnumerable Members

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            // Enumerates the packages themselves, not the dictionary entries.
            return MsiList.Values.GetEnumerator();
        }

		#endregion

		private Hashtable MsiList;
		private string browsefolder;

        public string BrowseFolder
        {
            get {
                return browsefolder;
            }
            set {
                browsefolder = value;
            }
        }
		/// <summary>
		/// Set by callers; nothing in this class reads it.
		/// </summary>
		public bool CostingComplete;

		/// <summary>
		/// Returns whether the MSI collection contains the MSI product guid specified.
		/// </summary>
		/// <param name="msiProdGuid">The (string) product code ("guid") to check.</param>
		/// <returns>True if the MSI is in the collection; False otherwise.</returns>
		public bool Contains(string msiProdGuid)
		{
			return MsiList.ContainsKey(msiProdGuid);
		}
	}



	/// <summary>
	/// This class is used to gather and serialize the contents of an MSI file that was selected for installation.
	/// </summary>
	[Serializable]
	public class MsiForInstall
	{
		/// <summary>
		/// Constructor.
		/// </summary>

		public MsiForInstall(string _guid, string _path, string _installdir, 
			string _localdirectory, string _msicmd, int _order, string _refPathTo,
			bool _auxiliary, string _primaryinstalldir, bool _upgradelocator)
		{
			MSIProductGuid = _guid;
			InstallDir = _installdir;
			PathTo = _path;
			local_directory = _localdirectory;
			MsiCmd = _msicmd;
			order = _order;
			auxiliarymsi = _auxiliary;
			primaryinstalldir = _primaryinstalldir;
			upgradelocator_msi = _upgradelocator;
			AllFeatures = new List<string>();
			AddLocal = new Hashtable();
			FeatureCosts = new Hashtable();
			CommentForFeature = new Hashtable();
			TitleOfFeature = new Hashtable();
			UpgradeFeatures = new Hashtable();
			refPathTo = _refPathTo;
		}

		#region Private Variables

		public string MSIProductGuid;
		public string PathTo;
		public string refPathTo;
		public string msiTransformName;
		private string CommandLine;
		private Hashtable AddLocal;
		public Hashtable UpgradeFeatures;
		public Hashtable FeatureCosts;
		public List<string> AllFeatures;
		private Hashtable CommentForFeature;
		private Hashtable TitleOfFeature;
		public int order;
		private string InstallDir;
		private string MsiCmd;
		
		private string local_directory;
		private string primaryinstalldir;
		private string upgradeableversion;
		private string installed_location;
		private bool upgrade_target;
		private bool upgradelocator_msi;
		private bool upgrademigratingfeatures;
		
		private bool auxiliarymsi;
		private bool dontuselocaldirectory;
		private string custompathdirectory;

		private static Object Locking = new Object();
		#endregion


		#region Public Properties

		public string PrimaryInstallDir
		{
			get
			{
				return primaryinstalldir;
			}
		}
		public string InstalledLocation
		{
			get
			{
				return installed_location;
			}
			set
			{
				installed_location = value;
			}
		}
		public bool IsAnUpgradeTarget
		{
			get
			{
				return upgrade_target;
			}
			set
			{
				upgrade_target = value;
			}
		}
		public bool IsTheUpgradeInstalledLocationMarker
		{
			get
			{
				return upgradelocator_msi;
			}
		}
		public bool DontUseLocalDirectory
		{
			get
			{
				return dontuselocaldirectory;
			}
			set
			{
				dontuselocaldirectory = value;
			}
		}
		public string InstallDirProperty
		{
			get
			{
				return InstallDir;
			}
		}
		public bool AuxiliaryMsi
		{
			get
			{
				return auxiliarymsi;
			}
		}
		public bool MigratingFeatureStates
		{
			get
			{
				return upgrademigratingfeatures;
			}
			set
			{
				upgrademigratingfeatures = value;
			}
		}
		public string LocalDirectory
		{
			get
			{
				return local_directory;
			}
			set
			{
				local_directory = value;
			}
		}
		public string MsiCommandString
		{
			get
			{
				return MsiCmd;
			}
		}
		public string UpgradeableVersion
		{
			get 
			{
				return upgradeableversion;
			}
			set
			{
				upgradeableversion = value;
			}
		}
		public string InstallCommandLine
		{
			get
			{
				return CommandLine;
			}
			set
			{
				CommandLine = value;
			}
		}
		public string CustomPathDirectory
		{
			get
			{
				return custompathdirectory;
			}
			set
			{
				custompathdirectory = value;
			}
		}
		#endregion

		#region Public Methods

		public void AddUpgradeFeature(string FeatureName)
		{
			if (UpgradeFeatures.ContainsKey(FeatureName))
				return;
			// Duplicates are ignored, so each feature appears once.
			UpgradeFeatures.Add(FeatureName, FeatureName);
		}

		public string GetUpgradeFeatureList()
		{
			// Returns null, not an empty string, when there are no upgrade features.
			if (UpgradeFeatures.Count == 0)
				return null;
			StringBuilder strbuilder = new StringBuilder();
			foreach (DictionaryEntry de in UpgradeFeatures)
			{
				strbuilder.Append(de.Value.ToString());
				strbuilder.Append(",");
			}
			// Removes the trailing comma: "A,B," becomes "A,B". Hashtable order means the order of
			// the names is not fixed.
			if (strbuilder.Length > 0)
				strbuilder.Remove(strbuilder.Length-1,1);
			return strbuilder.ToString();
		}
		
		public void AddFeature(string FeatureName)
		{
			if (AddLocal.ContainsKey(FeatureName))
				return;

			AddLocal.Add(FeatureName, FeatureName);
		}


		public string GetTitleOfFeature(string FeatureName)
		{
			if (TitleOfFeature.ContainsKey(FeatureName))
			{
				return TitleOfFeature[FeatureName] as string;
			}
			// Falls back to the feature name itself when no title was read.
			return FeatureName;
		}

		public string GetCommentForFeature(string FeatureName)
		{
			if (CommentForFeature.ContainsKey(FeatureName))
			{
				return CommentForFeature[FeatureName] as string;
			}
			return "";
		}
		public string[] GetAddLocal()
		{
			// Returns null, not an empty array, when no features were added.
			if (AddLocal.Count == 0)
				return null;

			List<string> namelist = new	List<string>();

			foreach (DictionaryEntry de in AddLocal)
			{
				namelist.Add(de.Value.ToString());
			}

			// Return an array
			return namelist.ToArray();
		}

        /// <summary>
		///  This method sets the default features to require as well as sets the real cost for each feature in this MSI
		/// </summary>
		[SecuritySafeCritical]
		public void SetRequiredFeaturesAndCosts(bool DoingModify)
		{

			// Initialize Wiwrapper Sysinteral UI handler (2 = no UI)
			System.IntPtr hwnd = System.IntPtr.Zero;
			// Level 2 means no UI, so opening and costing the package shows no dialogs.
			WW.MSI.Installer.SetInternalUI(2, hwnd);

			WW.MSI.Package pkg = new WW.MSI.Package(PathTo);
			WW.MSI.Database db = null;
			int handle = 0;

			// Wiwrapper views an database objects in the constructor, so we can't avoid constructing it
			// here, in the lock instead.
			WW.MSI.Session session = null;
			// The named global mutex puts this work in line with any other process that takes the
			// same name; the lock below does the same for threads in this process.
			using (Mutex SetReqMutex = new Mutex(false, @"Global\_MSIExecute"))
			{
				try
				{
					// WaitOne has no timeout, so this blocks until the mutex is free.
					SetReqMutex.WaitOne();

					lock (MsiForInstall.Locking)
					{
						db = pkg.Open(out handle);
						Trace.WriteLine("Opening MSI " + PathTo + " returned " + handle.ToString(),
							TraceEventType.Information.ToString());

						if (db != null)
						{
							session = new WW.MSI.Session(db.Handle);

							WW.MSI.Database activedb = session.ActiveDatabase;
							if (activedb != null)
							{
								WW.MSI.View view = activedb.OpenView("Select `Feature`,`Attributes`, `Description`, `Title` FROM `Feature`");
								view.Execute();
								WW.MSI.Record rec = view.Fetch();
								while (rec != null)
								{
									int attributes = rec.GetInteger(2);
									string name = rec.GetString(1);
									// Required features have the 16 bit turned on in the attributes
									attributes &= 16;
									if (attributes == 16)
									{
										// required
										AddFeature(name);
									}
									// Remember the comments
									string comment = rec.GetString(3);
									if (comment != null)
									{

										// Hashtable.Add throws if this method runs twice on the
										// same object; the catch below then ends the read partway.
										CommentForFeature.Add(name, comment);
									}
									string title = rec.GetString(4);
									if (title != null)
									{
										TitleOfFeature.Add(name, title);
									}
									AllFeatures.Add(name);
									rec.Dispose();
									rec = view.Fetch();
								}
								// Sizes are worked out only after AllFeatures is complete, because
								// the full list is passed in.
								MsiFeatureSizes cost = new MsiFeatureSizes(this, AllFeatures, db);
								if (DoingModify)
								{
									cost.SetModifyFeatureSizes();
								}
								else
								{
									cost.SetFeatureSizesFreshInstall();
								}
								view.Dispose();
								activedb.Dispose();
								db.Dispose();
							}

						}
					}
				}
				catch (Exception ex)
				{
					// Don't worry about it, just leave
					Trace.WriteLine("Exception error while SetRequiredFeaturesAndCosts" + ex.Message,
						TraceEventType.Warning.ToString());
				}
				finally 
				{
					// The release runs even after an exception, so the mutex is not left held by
					// this process.
					SetReqMutex.ReleaseMutex();
					SetReqMutex.Close();
				}

			}
		}

		/// <summary>
		/// Query Install State
		/// </summary>

		[SecuritySafeCritical]
		public WW.MSI.InstallState IsInstalled()
		{
			return WW.MSI.Installer.QueryProductState(MSIProductGuid);
		}

		[SecuritySafeCritical]
		public WW.MSI.InstallState IsFeatureInstalled(string FeatureName)
		{
			return WW.MSI.Installer.QueryFeatureState(MSIProductGuid, FeatureName);
		}

		[SecuritySafeCritical]
		public static WW.MSI.InstallState IsFeatureInstalled(string MSIProductGuid, string FeatureName)
		{
			return WW.MSI.Installer.QueryFeatureState(MSIProductGuid, FeatureName);
		}

		#endregion
	}

	/// <summary>
	/// A plain holder with a public parameterless constructor and settable properties for one
	/// feature's data.
	/// </summary>
	[Serializable]
	public class MsiToSerialize
	{
		public MsiToSerialize()
		{
			
		}

		private string Msi_GUID;
		public string MSIGuid
		{
			get
			{
				return Msi_GUID;
			}
			set
			{
				Msi_GUID = value;
			}
		}

		// Name of the feature 
		private string Feature_Comment;
		private long Feature_Cost;
		private bool Feature_Required;
		private string Feature_Name;
		private string Feature_Title;
		
		public string MSIFeatureName
		{
			get
			{
				return Feature_Name;
			}
			set
			{
				Feature_Name = value;
			}
		}
		public string MSIFeatureTitle
		{
			get
			{
				return Feature_Title;
			}
			set
			{
				Feature_Title = value;
			}
		}
		public string MSIFeatureComment
		{
			get
			{
				return Feature_Comment;
			}
			set
			{
				Feature_Comment = value;
			}
		}
		public long MSIFeatureCost
		{
			get
			{
				return Feature_Cost;
			}
			set
			{
				Feature_Cost = value;
			}
		}
		public bool MSIFeatureRequired
		{
			get
			{
				return Feature_Required;
			}
			set
			{
				Feature_Required = value;
			}
		}
	}

}
