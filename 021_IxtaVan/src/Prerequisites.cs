/*
 * Holds serializable records describing install prerequisites. PrerequisitesMap stores where one
 * prerequisite is defined and can recheck whether it is still met. It does this by building a
 * CheckPrereqIniFile on the ini file's folder and checking the stored section.
 * PrerequisiteSwitches pairs a default prerequisite with alternates, and PreSpecifiedFeatures
 * keeps a duplicate-free set of feature names.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace IxtaVan
{
	[Serializable]
	public class PrerequisitesMap
	{
		private string PrereqName;
		private string PrereqSectionName;
		private string OwnerGuid;
		private bool LocalizedPrereq;
		private string PrereqLoc;

		private string iniFilePath;

		/// <summary>
		/// Leaves every field null or false, so the property getters return null until the full
		/// constructor is used.
		/// </summary>
		public PrerequisitesMap()
		{
		}

		// for creation of map
		public PrerequisitesMap(string prereqName, string prereqSectionName, string prereqOwnerGuid, string prereqLocation, string IniFilePath, bool IsLocalizedPrereq)
		{
			this.PrereqName = prereqName;
			this.PrereqSectionName = prereqSectionName;
			this.OwnerGuid = prereqOwnerGuid;
			this.PrereqLoc = prereqLocation;
			this.iniFilePath = IniFilePath;
			this.LocalizedPrereq = IsLocalizedPrereq;
		}

		public string PrereqIniFilePath
		{
			get { return this.iniFilePath; }
		}

		public string PrereqLocation
		{
			get
			{
				return this.PrereqLoc;
			}
		}

		public string PrerequisiteName
		{
			get
			{
				return this.PrereqName;
			}
		}

		public string PrerequisiteSectionName
		{
			get
			{
				return this.PrereqSectionName;
			}
		}

		public string PrereqOwnerGuid
		{
			get
			{
				return this.OwnerGuid;
			}
		}

		public bool IsLocalizedPrereq
		{
			get
			{
				return this.LocalizedPrereq;
			}

		}

		/// <summary>
		/// Returns true only when ChooseBy equals this map's name and the stored section, checked
		/// in the ini file's folder, meets all prerequisites; every other outcome is traced and
		/// returns false.
		/// </summary>
		public bool GetReferenceWinner(string ChooseBy)
		{
			PrerequisitesMap map = null;

			if (this.PrereqName == ChooseBy)
			{
				map = this;
			}

			if (map != null)
			{
				string path = map.PrereqIniFilePath;
				// Cuts the file name off so only the folder is passed on, e.g. "C:\pkg\setup.ini"
				// becomes "C:\pkg" on Windows; a path with no separator is passed unchanged.
				if (path.IndexOf(Path.DirectorySeparatorChar) >= 0)
				{
					path = path.Substring(0, map.PrereqIniFilePath.LastIndexOf(Path.DirectorySeparatorChar));
				}

				CheckPrereqIniFile chooseBychk = new CheckPrereqIniFile(path, false);

				int rval = chooseBychk.CheckSection(map.PrerequisiteSectionName);

				// some issue with chooseBychk
				if (rval < 0)
				{
					Trace.WriteLine("Reference ChooseBy " + ChooseBy + "Cannot find chooseby section", TraceEventType.Information.ToString());
					return false;
				}
				if (chooseBychk.MeetsAllPrereq)
				{
					Trace.WriteLine("Reference ChooseBy " + ChooseBy + "found", TraceEventType.Information.ToString());
					return true;
				}
				else // reference product now failed to meet requirement
				{
					Trace.WriteLine("Reference ChooseBy " + ChooseBy + "does not met all prerequisites", TraceEventType.Information.ToString());
					return false;
				}
			}

			Trace.WriteLine("Reference PrerequisiteMap doesn't Found for " + ChooseBy, TraceEventType.Information.ToString());
			return false;
		}
	}

	/// <summary>
	/// Stores prerequisites switch information
	/// </summary>
	[Serializable]
	public class PrerequisiteSwitches
	{

		private string defaulPrereq;
		private string[] prerequisites;

		/// <summary>
		/// Alternates may be omitted, giving an empty array; the array is kept as passed rather
		/// than copied.
		/// </summary>
		public PrerequisiteSwitches(string defPrereq, params string[] arguments)
		{
			this.defaulPrereq = defPrereq;
			this.prerequisites = arguments;
		}


		public string DefaultPrerequiste
		{
			get
			{
				return this.defaulPrereq;
			}
		}

		public string[] AlternatePrerequistes
		{
			get
			{
				return this.prerequisites;
			}
		}
	}

	[Serializable]
	public class PreSpecifiedFeatures
	{
		private Hashtable FeatureList = new Hashtable();

		/// <summary>
		/// The name serves as both key and value, and repeated adds are ignored, so Count is the
		/// number of distinct feature names.
		/// </summary>
		public void Add(string Feature)
		{
			if (!this.FeatureList.Contains(Feature))
			{
				FeatureList.Add(Feature, Feature);
			}
		}

		public bool ContainsFeature(string featurename)
		{
			return this.FeatureList.ContainsKey(featurename);
		}

		public int Count
		{
			get
			{
				return this.FeatureList.Count;
			}
		}

	}

}
