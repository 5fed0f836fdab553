using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using IWWPluginInterfaces;

namespace Configurator
{
	internal class AsyncInfo
	{
		TreeNode tn = null;
		FeaturePlugin fp = null;
		Form ConfiguratorForm = null;
		public AsyncInfo(TreeNode _tn, FeaturePlugin _fp, Form _ConfigForm)
		{
			tn = _tn;
			fp = _fp;
			ConfiguratorForm = _ConfigForm;
		}

		public TreeNode TheNode {get { return tn;}}
		public FeaturePlugin ThePlugin { get { return fp; } }
		public Form TheConfigurator { get { return ConfiguratorForm; } }
	}


	/// <summary>
	/// Summary description for FeaturePlugin.
	/// </summary>
	public class FeaturePlugin : IWWFeatureHost
	{
		#region Constants
		/// <summary>
		/// This is the name of the attribute used to denote the status of the feature as returned from the get attribute function
		/// </summary>
		public const string IWWFEATURE_STATUS_ATTR = "status";

		/// <summary>
		/// Attribute to return the feature name
		/// </summary>
		public const string IWWFEATURE_FEATURENAME_ATTR = "featurename";

		/// <summary>
		/// Attribute to return the version string
		/// </summary>
		public const string IWWFEATURE_VERSIONSTRING = "versionstring";

		#endregion

		#region Private data

		private int m_pluginFeatureOrder = 0;
		private string m_friendlyName = null;
		private object m_classObject = null;
		private string m_MsiFeatureName = null;
		private string m_ProductName = null;
		private List<FeaturePluginCollection> m_ProductPlugins= null;
		private bool m_RunningSilent = false;
		private string installAction=null;
		private int m_threadingmodel = 0;
		private bool m_Removing = false;
		private Configurator HostConfigForm = null;
		private IWWFeature IWWFeatureInstance = null;
		CommandLineParser.UpgradeStatus MyUpgradeStatus = CommandLineParser.UpgradeStatus.Unknown;
		private Hashtable FeatureStringToFeatureStatus = new Hashtable();
		List<string> m_DependentPluginNames = null;
		#endregion

		/// <summary>
		/// C'Tor - Create the plugin based on the registered feature
		/// </summary>
		public FeaturePlugin(RegisteredFeature _rf, string installaction,  string _productname, bool _silent, bool _removing, List<string> _dependecyList, CommandLineParser.UpgradeStatus _upgradestatus)
		{
			m_MsiFeatureName = _rf.m_szFeaturename;
			m_ProductName = _productname;
			m_threadingmodel = _rf.m_ThreadingModel;
			m_RunningSilent = _silent;
			m_Removing = _removing;
			MyUpgradeStatus = _upgradestatus;
			this.installAction = installaction;

			string classname = _rf.m_szClassname;
			try
			{
				// Load the assembly from the manifest file
				System.Reflection.Assembly a = System.Reflection.Assembly.LoadFrom(_rf.m_szLocation);
				Type[] theTypes = a.GetExportedTypes();
				

				foreach (Type t in theTypes)
				{
					if (t.IsClass)
					{
						if (t.Name == classname)
						{
							// Only the first exported class whose simple name matches is
							// instantiated. The outer break stops the scan after that first match
							// even if CreateInstance failed.
							if (m_classObject == null )
							{
								try
								{
									System.Diagnostics.Trace.WriteLine("Ctor for class " + classname + " for " + _productname + " " + m_MsiFeatureName);
									m_classObject = Activator.CreateInstance(t);
								}
								catch (Exception ex)
								{
									IWWPluginInterfaces.CreateMessage cm = new IWWPluginInterfaces.CreateMessage(m_ProductName, m_MsiFeatureName);
									string msg = cm.CreateXmlMessage(Environment.UserName, ex.StackTrace, DateTime.Now.ToString("yyyyMMddHHmmss"), ex.Message, "Constructor", "Error");
									System.Diagnostics.Trace.WriteLine(msg, "log");
									// The message box is shown only when not running silent.
									if (!m_RunningSilent)
										MessageBox.Show(ex.StackTrace, "Constructor " + ex.Message);
								
								}
								
							}

							// iterate through the custom attributes, identify the plugin feature order value of this plugin, which could be different for each product. 
							foreach (Object readit in t.GetCustomAttributes(true))
							{
								if (readit is IWWPluginInterfaces.pluginFeatureOrderAttribute)
								{
									IWWPluginInterfaces.pluginFeatureOrderAttribute theValue = (IWWPluginInterfaces.pluginFeatureOrderAttribute)readit;
									m_pluginFeatureOrder = theValue.Order;
									break;
								}
							}
							break;
						}
					}
				}

			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine("Exception occurred in FeaturePluginC'tor " + ex.Message + "\n" + ex.StackTrace);
			}

			if (m_classObject == null)
			{
				System.Diagnostics.Trace.WriteLine("Could not find IWWFeature class implementation in assembly '" + _rf.m_szLocation + "'");
			}
			else
			{
				// Get the friendly name for display by calling GetAttribute("featurename")
				IWWFeatureInstance = m_classObject as IWWFeature;
				if (IWWFeatureInstance != null)
				{
					// The host must be assigned before GetAttribute is called, because the plugin
					// may call back into GetHostInfo while answering.
					IWWFeatureInstance.Host = (IWWFeatureHost)this;
					m_friendlyName = IWWFeatureInstance.GetAttribute(IWWFEATURE_FEATURENAME_ATTR);
				}

				// If it's empty, just use the class name
				if (m_friendlyName == null || m_friendlyName == "")
				{
					m_friendlyName = classname;
				}
				System.Diagnostics.Trace.WriteLine("Product " + _productname + " MSI Feature " + m_MsiFeatureName  + " has display name " + m_friendlyName);

				// Populate the hashtable
				foreach (int i in Enum.GetValues(typeof(eFeatureStatus)))
				{
					// The lookup keys are the lower-cased enum names, which lets the status text
					// returned by the plugin match regardless of its case. The table is filled
					// only when a class object was created, so for a plugin that failed to load
					// FeatureStatus never reaches it.
					FeatureStringToFeatureStatus.Add(System.Enum.GetName(typeof(eFeatureStatus),i).ToLower(), (eFeatureStatus) i );
				}
			}

			// The dependency list is copied rather than kept, and an empty list leaves
			// m_DependentPluginNames null, so DependentPlugins can return null.
			if (_dependecyList.Count > 0)
			{
				m_DependentPluginNames = new List<string>();
				foreach (string s in _dependecyList)
				{
					m_DependentPluginNames.Add(s);
				}
			}
		}

		public List<string> NotConfgiuredDependecyPlugins()
		{
			List<string> tempList = new List<string>();
			if (m_DependentPluginNames != null)
			{
				foreach (string s in m_DependentPluginNames)
				{
					// Each dependency name is expected in the form "product.feature". A name
					// without a '.' makes split[1] throw an IndexOutOfRangeException.
					string[] split = s.Split(new char[]{'.'});
					string status = GetFeaturePluginStatus(split[0],split[1]);
					// A null status means the dependency was not found among the loaded products,
					// and such a dependency is not reported as unconfigured.
					if (string.IsNullOrEmpty(status) == false)
					{
						// Only the exact lower-case strings "configured" and "disabled" count as
						// satisfied, so differently cased status strings are listed as
						// unconfigured.
						if (status.CompareTo("configured") != 0 && status.CompareTo("disabled") != 0) tempList.Add(s);
					}
				}
			}
			return tempList;
		}


		/// <summary>
		/// Used to set the Configurator as the owner of this feature
		/// Needed for MessageBox and Setting the Configure button functionality
		/// </summary>
		public Form SetHostingConfiguratorForm
		{
			set
			{
				HostConfigForm = value as Configurator;
			}
		}
		/// <summary>
		/// Called by either MenuForm off of processing Configurator from command line
		/// Basically the list of products and their installed features
		/// </summary>
		public List<FeaturePluginCollection> PluginList
		{
			set { m_ProductPlugins = value; }
		}
		/// <summary>
		/// Returns a list of all plugin names that this plugin depends upon for work.
		/// </summary>
		public List<string> DependentPlugins
		{
			get { return m_DependentPluginNames; }
		}
		#region Public Data Members

		/// <summary>
		/// Returns the name of the MSI feature this Feature is installed under
		/// </summary>
		public string NameOfMsiFeature{get{return m_MsiFeatureName;}}

		/// <summary>
		/// This is the value that we used to set where in the order the plug is placed in the PluginFeatureList cllection
		/// </summary>
		public int PluginFeatureOrder{get{return m_pluginFeatureOrder;}}

		/// <summary>
		/// Identifies whether the featurette is being uninstalled.
		/// </summary>
		public bool Uninstalling
		{
			get
			{
				return m_Removing;
			}
		}

		/// <summary>
		/// The Product Name for this instance
		/// </summary>
		public string ProductName{get{return m_ProductName;}}

		/// <summary>
		/// This is the friendly name for display purposes.
		/// </summary>
		public string FeatureNameForDisplay{get{return m_friendlyName;}}

		/// <summary>
		/// This is the actual class instance of this class
		/// </summary>
		public object ClassObject{get{return m_classObject;}}

		/// <summary>
		/// Property used to determine whether IWWFeature implementation supports threading.
		/// </summary>
		public bool SingleThreaded
		{
			get
			{
				// A threading model of 1 is the only value treated as single-threaded.
				if (m_threadingmodel  == 1)
					return true;
				else
					return false;
			}
		}

		/// <summary>
		/// <p>Called from the ConfiguratorChecker to query the Status of the IWWFeature</p>
		/// <p>Also called to obtain the status of any other IWWFeature for that matter as long as you know
		/// the Product and MSI Feature Name.</p>
		/// <p>Calls the GetAttribute method on the IWWFeature to obtain it's status.</p>
		/// <p>Before passing back, verifies that the returned string is the valid Enumeration - related constants.</p>
		/// </summary>
		public eFeatureStatus FeatureStatus
		{
			get
			{
			// This assumes the plugin loaded and implements IWWFeature, and that GetAttribute
			// returns non-null; otherwise a NullReferenceException is thrown here.
			string status = ((IWWPluginInterfaces.IWWFeature)this.IWWFeatureInstance).GetAttribute(IWWFEATURE_STATUS_ATTR).ToLower();
			if (FeatureStringToFeatureStatus.ContainsKey(status) == false)
			{
				System.Diagnostics.Trace.WriteLine( status + " is not a valid status" );
				return eFeatureStatus.unknown;
			}
			else
				return (eFeatureStatus)FeatureStringToFeatureStatus[status];
			}
		}
		#endregion

		#region helper methods

		private string GetExtFeatureStatus(string product, string feature)
		{
		
			// This requires PluginList to have been set first; while m_ProductPlugins is still
			// null, the foreach throws.
			foreach (FeaturePluginCollection fpc in m_ProductPlugins)
			{
				if (fpc.m_Productname == product)
				{
					foreach (FeaturePlugin fp in fpc)
					{
						if (fp.NameOfMsiFeature == feature)
						{
							object classObject = fp.ClassObject;
							if (classObject != null)
							{
								IWWFeature iwwfeat = classObject as IWWFeature;
								if (iwwfeat != null)
								{
									return iwwfeat.GetAttribute(IWWFEATURE_STATUS_ATTR);
								}
							}
						}
					}
				}
			}
			return null;
		}

		public string GetFeaturePluginStatus(string product, string feature)
		{
			return this.GetExtFeatureStatus(product, feature);
		}
		#endregion
		#region IWWFeatureHost Members

		string IWWFeatureHost.GetHostInfo(string request, string data1, string data2)
		{
			string retval = null;
			// The request name is matched without regard to case. Unrecognized requests return
			// null, as does setconfigurebuttonenabled.
			switch (request.ToLower())
			{
				case "featurestatus":
					return GetExtFeatureStatus(data1, data2);
				case "silent":
					return m_RunningSilent ? "true" : "false";
				case "remove":
					return m_Removing ? "true" : "false";
				case "setconfigurebuttonenabled":
					if (HostConfigForm != null)
					{
						// data1 must not be null here; values other than "true" or "false" leave
						// the button unchanged.
						if (data1.ToLower() == "true")
							HostConfigForm.SetConfigureButton(true);
						else if (data1.ToLower() == "false")
							HostConfigForm.SetConfigureButton(false);
					}
					break;
				case "upgrading":
					switch (MyUpgradeStatus)
					{
						case CommandLineParser.UpgradeStatus.Upgrading:
							return "true";
						case CommandLineParser.UpgradeStatus.NotUpgrading:
							return "false";
						case CommandLineParser.UpgradeStatus.Unknown:
							return "unknown";
					}
					break;
				case "installaction":
					return installAction;
			}

			return retval;
		}

		#endregion
	}

	/// <summary>
	/// Summary description for FeaturePluginCollection.
	/// </summary>
	public class FeaturePluginCollection : System.Collections.IEnumerable
	{
		public string m_Productname;
		public List<FeaturePlugin> m_FeaturePluginList = new List<FeaturePlugin>();
		public FeaturePluginCollection(string Productname)
		{
			m_Productname = Productname;
		}
		
		/// <summary>
		/// Order the FeaturePlugins by the Order attribute
		/// </summary>
		/// <param name="fpi"></param>
		public void Add(FeaturePlugin fpi)
		{
			// default collection order is in the order of the WXS file <Component> tags under <Feature> tag
			// This method places the feature in the collection based on the PluginFeatureOrder value.
			// The feature's PluginFeatureOrder value was obtained from a custom attribute on the Class and set in class ctor.

			// Iterate through the elements in the collection, if the feature's order is less than one of the elements,
			// place the feature before the element.
			// If at the end of the loop, we didn't find a match, the element feature is larger than all other features in the collection
			// so add to the end.
			for (int i = 0; i < m_FeaturePluginList.Count; i++)
			{
				// The strict '<' means plugins with an equal order keep their insertion order. For
				// example, adding orders 2, 1, 2 gives 1, 2, 2, with the first 2 still ahead of
				// the second.
				if (fpi.PluginFeatureOrder < m_FeaturePluginList[i].PluginFeatureOrder)
				{
					m_FeaturePluginList.Insert(i, fpi);
					return;
				}
			}
			m_FeaturePluginList.Add(fpi);
			return;
		}

		#region IEnumerable Members

		public System.Collections.IEnumerator GetEnumerator()
		{
			return m_FeaturePluginList.GetEnumerator();
		}

		#endregion
	}

	/// <summary>
	/// Summary description for GetSilentResponses.
	/// </summary>
	internal class GetSilentResponses
	{
		private string responsefilename = null;
		public GetSilentResponses(string _filename)
		{
			responsefilename = _filename;
		}
		public System.Collections.Specialized.ListDictionary GetResponsePropertyValues()
		{
			System.Collections.Specialized.ListDictionary returnthis = new System.Collections.Specialized.ListDictionary();

			System.Xml.XmlDocument responsefile = new System.Xml.XmlDocument();
			// With XmlResolver set to null, external entities and DTDs referenced by the response
			// file are not fetched.
			responsefile.XmlResolver = null;
			responsefile.Load(responsefilename);

			System.Xml.XmlNode rootKids = responsefile.SelectSingleNode("responsefile/configurator");

			if (null == rootKids)
				return returnthis;

			// Only the first child of <configurator> is read; its text is taken as lines of the
			// form "name=value".
			System.Xml.XmlNode perProductKids = rootKids.FirstChild;

			if (null == perProductKids)
				return returnthis;

			string theStuff = perProductKids.InnerText;

			using (System.IO.StringReader sr = new System.IO.StringReader(theStuff))
			{
				string line = null;
				char[] sep = new char[]{'='};

				while ((line = sr.ReadLine()) != null)
				{
					if (line == "")
					{
						// Ignore
						continue;
					}

					string[] split = line.Split(sep, 2);

					// The key is trimmed but the value is not, so spaces after the '=' are kept in
					// the property value.
					if (split.Length == 2)
					{
						// ListDictionary.Add throws an ArgumentException on a duplicate key, so a
						// response file that repeats an entry aborts reading.
						returnthis.Add(split[0].Trim(), split[1]);
					}
					else
					{
						// A method entry may appear without a value, for example "Method.P.F.Run";
						// it is stored with the placeholder value 1. A method entry that does have
						// a '=' goes through the branch above instead.
						if (split[0].StartsWith("method.", StringComparison.OrdinalIgnoreCase))
						{
							returnthis.Add(split[0].Trim(), 1);
						}
						else
						{
							// Invalid, couldn't split
							System.Diagnostics.Trace.WriteLine("Invalid response file entry " + line);
						}
					}
				}
			}
			return returnthis;
		}

	}

	/// <summary>
	/// Summary description for CollectPropertiesAndMethods.
	/// </summary>
	internal class CollectPropertiesAndMethods
	{
		private string m_Product = null;
		private string m_Feature = null;
		public CollectPropertiesAndMethods(string _product, string _feature)
		{
			m_Product = _product;
			m_Feature = _feature;
		}

		public List<MethodOrPropertyItem> AllPropertiesAndMethods(object o, Type t)
		{
			List<MethodOrPropertyItem> returnthis = new List<MethodOrPropertyItem>();

			// DeclaredOnly limits the list to members declared on the plugin class itself, so
			// inherited members cannot be set or invoked.
			System.Reflection.PropertyInfo[] properties = t.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance| System.Reflection.BindingFlags.DeclaredOnly);
			foreach(System.Reflection.PropertyInfo property in properties)
			{
				string myproperty = m_Product + "." + m_Feature + "." + property.Name;
				CallInfo theCallInfo = new CallInfo(t, System.Reflection.BindingFlags.SetProperty, o);
				returnthis.Add(new MethodOrPropertyItem(myproperty, property.Name, false, theCallInfo, m_Product, m_Feature));
				System.Diagnostics.Trace.WriteLine("Added property " + myproperty + " for " + property.Name);
			}

			System.Reflection.MethodInfo[] methods = t.GetMethods(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly );
			foreach(System.Reflection.MethodInfo method in methods)
			{
				// Method keys carry a "Method." prefix so they match the response-file check for
				// "method.", which ignores case.
				string mymethod = "Method." + m_Product + "." + m_Feature + "." + method.Name;
				CallInfo theCallInfo = new CallInfo(t, System.Reflection.BindingFlags.InvokeMethod, o);
				returnthis.Add(new MethodOrPropertyItem(mymethod, method.Name, true, theCallInfo, m_Product, m_Feature));
				System.Diagnostics.Trace.WriteLine("Added method " + mymethod + " for " + method.Name);
			}

			return returnthis;
		}

	}

	/// <summary>
	/// Summary description for MethodOrPropertyItem.
	/// </summary>
	internal class MethodOrPropertyItem
	{
		public string ObjectName = null;
		public string ActualName = null;
		public bool	ItsMethod = false;
		public string PropertyValueToSet = null;
		CallInfo callit = null;
		public string ProductName = null;
		public string FeatureName = null;
		public MethodOrPropertyItem(string _oname, string _actualname, bool _method, CallInfo _c, string _prod, string _feat)
		{
			ObjectName = _oname;
			ActualName = _actualname;
			ItsMethod = _method;
			callit = _c;
			ProductName  = _prod;
			FeatureName = _feat;
		}

		/// <summary>
		/// For a method, parm is ignored and the method is invoked with no arguments. For a
		/// property, parm is passed as a string, so the property must accept one.
		/// </summary>
		public void DoCall(string parm)
		{
			if (this.ItsMethod)
			{
				System.Diagnostics.Trace.WriteLine("Calling method " + ActualName + " from " + ObjectName);
				// This is a method
				try
				{
					// Exceptions from the call are written to the log and not rethrown, so a
					// failing method or setter does not stop the calls that follow.
					callit.TheType.InvokeMember(ActualName, callit.Flags, null, callit.Underlying, (object[]) null);
				}
				catch(Exception ex)
				{
					// Need to trace something out.
					IWWPluginInterfaces.CreateMessage cm = new IWWPluginInterfaces.CreateMessage(ProductName, FeatureName);
					string msg = cm.CreateXmlMessage(Environment.UserName, ex.StackTrace, DateTime.Now.ToString("yyyyMMddHHmmss"), ex.Message, this.ActualName, "Error");
					System.Diagnostics.Trace.WriteLine(msg, "log");
				}
			}
			else
			{
				System.Diagnostics.Trace.WriteLine("Setting property " + this.ActualName + " in " + ObjectName + " to " + parm );
				// This is a property
				try
				{
					callit.TheType.InvokeMember(ActualName, callit.Flags, null, callit.Underlying, new object[]{parm});
				}
				catch(Exception ex)
				{
					// Need to trace something out.
					IWWPluginInterfaces.CreateMessage cm = new IWWPluginInterfaces.CreateMessage(ProductName, FeatureName);
					string msg = cm.CreateXmlMessage(Environment.UserName, ex.StackTrace, DateTime.Now.ToString("yyyyMMddHHmmss"), ex.Message, this.ActualName, "Error");
					System.Diagnostics.Trace.WriteLine(msg, "log");				
				}
			}
		}
	}

	/// <summary>
	/// Summary description for CallInfo.
	/// </summary>
	internal class CallInfo
	{
		public Type TheType = null;
		public System.Reflection.BindingFlags Flags = System.Reflection.BindingFlags.Default;
		public object Underlying = null;
		public CallInfo(Type _type, System.Reflection.BindingFlags _flags, object _o )
		{
			TheType = _type;
			Flags = _flags;
			Underlying = _o;
		}
	}

	/// <summary>
	/// Summary description for MessageHandler.
	/// </summary>
	internal class MessageHandler
	{
		private System.Resources.ResourceManager rm = null;

		private bool bSilentConfig = false;

		private string Caption = null;
		public MessageHandler(bool bSilent)
		{
			bSilentConfig = bSilent;
			rm = new System.Resources.ResourceManager("Configurator.Resources.ConfigResource", System.Reflection.Assembly.GetExecutingAssembly()); 

		}

		public string GetMessage(string Param)
		{
			return rm.GetString(Param);
		}

		public void DisplayMessage(string Param, params string[] extraData)
		{
			int inextraDataParams = 0;
			string Message = rm.GetString(Param);

			if(extraData!=null)
				inextraDataParams=extraData.Length;

			// For a missing resource key the "cannotfindresource" text is shown with the key
			// filled in, and extraData is ignored.
			if(Message == null)
			{
				Message = rm.GetString("cannotfindresource");
				Message = String.Format(Message, Param);
			}
			else
			{
				switch ( inextraDataParams)
				{
					case 0:
						break;
					case 1:
						Message = String.Format(Message, extraData[0]);
						break;
					case 2:
						Message = String.Format(Message, extraData[0], extraData[1]);
						break;
					case 3:
						Message = String.Format(Message, extraData[0], extraData[1], extraData[2]);
						break;
					case 4:
						Message = String.Format(Message, extraData[0], extraData[1], extraData[2], extraData[3]);
						break;
					// More than four arguments replace the whole message with this notice instead
					// of formatting the resource.
					default:
						Message = String.Format("Maximum parameters is 4, you pass in {0} parameters", inextraDataParams);
						break;
				}
			}//else
			System.Diagnostics.Trace.WriteLine(Message);
			if(bSilentConfig == false)
			{
				//Log the Message in the MessageBox and write to log file if Message string is not null
				Caption = "Configurator";
				// The message is always traced, and it is shown in a box only when not running
				// silent.
				System.Windows.Forms.MessageBox.Show(Message.ToString(), Caption);

			}//if(bSilentConfig == false)
		}

	}
    /// <summary>
	/// Strips the features out of the MSI
	/// </summary>
	class MsiFeatureList
	{
		List<string> FeatList = null;

		public MsiFeatureList(string ProductGuid)
		{
			FeatList = new List<string>();
			// A capacity of 39 fits a 38-character braced GUID plus a terminator.
			StringBuilder newFeature = new StringBuilder(39);
			StringBuilder unused = new StringBuilder(39);
			Int32 iFeatureIndex = 0;
			MSI_h.FLAGS ret;


			// Enumerate the features
			ret = MSI_h.MsiEnumFeatures(ProductGuid, iFeatureIndex, newFeature, unused);

			if (ret.Equals(MSI_h.FLAGS.ERROR_SUCCESS))
			{
				FeatList.Add(newFeature.ToString().ToLower());
			}
			else
			{
				return;
			}
			// The loop also stops on any error other than success, through the return statements.
			// Feature names are stored in lower case to match ProductHasFeature.
			while (  ret != MSI_h.FLAGS.ERROR_NO_MORE_ITEMS )
			{
				iFeatureIndex++;

				ret = MSI_h.MsiEnumFeatures(ProductGuid, iFeatureIndex, newFeature, unused);
				if (ret.Equals(MSI_h.FLAGS.ERROR_SUCCESS))
				{
					FeatList.Add(newFeature.ToString().ToLower());
				}
				else
				{
					return;
				}
			}

		}

		public bool ProductHasFeature(string Feature)
		{
			// The lookup ignores case because both sides are lower-cased.
			string F = Feature.ToLower();
			return FeatList.Contains(F);
		}



	}
    /// <summary>
    /// Used to make the calls into the msi dll to get product information.
    /// </summary>
    public class MSI_h
	{
		/// <summary>
		/// Values returned from functions
		/// </summary>
		public enum FLAGS : uint
		{
			ERROR_BAD_CONFIGURATION = 1610,
			ERROR_INVALID_PARAMETER = 87,
			ERROR_NO_MORE_ITEMS = 259,
			ERROR_SUCCESS =0,
			ERROR_UNKNOWN_PRODUCT = 1605

		};

		/// <summary>
		/// DLL call to enumerate the features
		/// </summary>
		/// <param name="szProduct">ProductCode guid</param>
		/// <param name="iFeatureIndex">Index value to iterate</param>
		/// <param name="lpFeatureBuf">return value into this variable</param>
		/// <param name="lpParentBuf">Don't use this one, it's unused.</param>
		[System.Runtime.InteropServices.DllImport("Msi.dll")]
		public static extern FLAGS MsiEnumFeatures(
			[System.Runtime.InteropServices.In()]
			[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPTStr)]
			string szProduct,
			[System.Runtime.InteropServices.In()]
			Int32 iFeatureIndex,
			[System.Runtime.InteropServices.Out()]
			System.Text.StringBuilder lpFeatureBuf,
			[System.Runtime.InteropServices.Out()]
			System.Text.StringBuilder lpParentBuf);

	}

	public class CommandLineParser
	{
		#region Constants
		public enum eAction
		{
			Add,
			Remove,
			Not_defined
		}
		public enum UpgradeStatus
		{
			Unknown,
			Upgrading,
			NotUpgrading
		}
		#endregion

		#region Data Members
		private string installaction=string.Empty;
		private bool _silent=false;
		private UpgradeStatus MyUpgradeStatus = UpgradeStatus.Unknown;
		private eAction _action=eAction.Not_defined;
		private List<Product> _productList = new List<Product>();
		private string m_responsefile = null;
		#endregion

		/// <summary>
		/// Returns the install action value
		/// </summary>
		public string InstallAction
		{
			get { return installaction; }
		}
		/// <summary>
		/// Returns the silent value
		/// </summary>
		public bool Silent
		{
			get { return _silent; }
		}

		/// <summary>
		/// Returns the action value, add or remove.
		/// </summary>
		public eAction Action
		{
			get { return _action; }
		}

		/// <summary>
		/// Returns the list of products and features based on command line.
		/// </summary>
		public List<Product> ProductList
		{
			get { return _productList; }
		}

		/// <summary>
		/// Returns the response file, if one is specified.
		/// </summary>
		public string ResponseFile
		{
			get { return m_responsefile; }
		}

		/// <summary>
		/// Returns the upgrading value, if supplied
		/// </summary>
		public UpgradeStatus Upgrading
		{
			get { return this.MyUpgradeStatus; }
		}

		public string ErrorMsg
		{
			get
			{
				return errstring;
			}
		}
		#region CmdLine Parser
		/// <summary>
		/// Parse the command line, i.e. /silent=true /action=add /feature=prod1:feat1,prod1:featb,prod2:feat2
		/// </summary>
		/// <param name="CmdLine"></param>
		public void Parse(string CmdLine)
		{
			// Element 0 is whatever precedes the first '/', so it is blanked and later skipped by
			// the empty check below. This assumes the command line does not begin with '/'; if it
			// does, element 0 is empty and blanking it loses nothing.
			string[] sep = CmdLine.Split(new Char[]{'/'});
			sep.SetValue(" ",0);
			foreach(string seperator in sep)
			{
				if (seperator.Trim().Length == 0)
				{
					continue;
				}
				int equalspos = seperator.IndexOf("=");
				if (equalspos > 0)
				{
					string key = seperator.Substring(0,equalspos).ToLower();
					// rawvalue keeps the original case because file paths and the install action
					// are passed on as typed, while every other option is compared in lower case.
					string rawvalue = seperator.Remove(0,equalspos+1).Trim();
					string value = rawvalue.ToLower();
					value = RemoveQuotes(value);
					switch (key)
					{
						case "loadfile":
							string loadedfilecmdline = GetLoadFile(RemoveQuotes(rawvalue));
							// Parsing restarts on the loaded file's contents, and the return skips
							// any options after /loadfile, as well as the required-option checks
							// further down in this call. The nested Parse call runs its own checks
							// on the file's options.
							Parse(loadedfilecmdline);
							return;
						case "silent":
							if (string.IsNullOrEmpty(value))
								_silent = false;
							else
								_silent = System.Convert.ToBoolean(value);
					
							RequiredOptions["silent"] = 1;
							break;
						case "response":
							m_responsefile = value;
							if (string.IsNullOrEmpty(m_responsefile))
								m_responsefile = null;
							break;
						case "action":
							if (value == "add")
							{
								_action = eAction.Add;
								RequiredOptions["action"]= 1;
							}
							else if (value == "remove")
							{
								_action = eAction.Remove;
								RequiredOptions["action"]= 1;
							}
							else
								_action = eAction.Not_defined;
							break;
						case "feature":
							if (!string.IsNullOrEmpty(rawvalue))
							{
								// Remove any quotes that might be there
								rawvalue = RemoveQuotes(rawvalue);
								ParseProductsAndFeatures(rawvalue);
							}
							// The feature key is marked as given even when the value is empty, so
							// "/feature=" passes the required-option check but adds no products.
							if (!RequiredOptions.ContainsKey("feature"))
								RequiredOptions["feature"]= 1;
							break;
						case "upgrade":
							// An empty or non-boolean value here throws, because there is no
							// empty-value check as there is for silent.
							bool bupgrade = System.Convert.ToBoolean(value);
							MyUpgradeStatus = (bupgrade?UpgradeStatus.Upgrading:UpgradeStatus.NotUpgrading);
							break;
						case "installaction":
							installaction = rawvalue;
							break;
					}

				}
			}

			// Each failed check overwrites errstring, so only the last one is reported. With all
			// three options missing, ErrorMsg returns "featurenotspecified".
			if (!RequiredOptions.ContainsKey("silent"))
				errstring = "silentnotspecified";
			if (!RequiredOptions.ContainsKey("action"))
				errstring = "actionnotspecified";
			if (!RequiredOptions.ContainsKey("feature"))
				errstring = "featurenotspecified";
		}

		/// <summary>
		/// Hashtable used to determine errors on params if features, silent and action not specified.
		/// </summary>
		private Hashtable RequiredOptions = new Hashtable();

		/// <summary>
		/// This is the error message returned from parsing the command line.
		/// </summary>
		private string errstring = null;



		/// <summary>
		/// Parse the product and featurs, this is a list. , is a seperator then a :
		/// i.e.  /feature=prod1:feat1,prod1:featb,prod2:feat2
		///returns prod1:feat1, prod1:featb, prod2:feat2
		/// </summary>
		/// <param name="FeatureString">Product Feature string Prod1:Feat1,Prod1:Feat2</param>
		private void ParseProductsAndFeatures(string FeatureString)
		{
			string str = FeatureString;
			string[] SeperatedProductFeatures = str.Split(new char[] { ',' });
			foreach(string seperator in SeperatedProductFeatures)
			{
				string[] features = seperator.Split(new char[] {':'});
				// Entries without exactly one ':' are dropped silently. For example,
				// "p1:f1,bad,p2:f2" yields two products.
				if ( features.Length == 2 )
				{
					Product p = new Product(features[0]);
					Feature f = new Feature(features[1]);
					bool bFound = false;
					// Features for a product that is already listed are appended to the existing
					// entry. For example, "p1:a,p1:b" gives a single product p1 with features a
					// and b.
					for (int i = 0; i < _productList.Count; i++)
					{
						if (_productList[i].ProductName == p.ProductName)
						{
							_productList[i].Features.Add((Feature) f );
							bFound = true;
							break;
						}
					}
					if (!bFound)
					{
						p.Features.Add((Feature) f );
						_productList.Add( (Product) p );
					}
				}
			}
		}

		private string GetLoadFile(string pathvalue)
		{
			using (System.IO.StreamReader sr = new System.IO.StreamReader(pathvalue))
			{
				string returnthis = sr.ReadToEnd();
				return returnthis;
			}
		}

		private static string RemoveQuotes(string value)
		{
			// Remove any quotes that might be there
			if (value.StartsWith("\"") && value.EndsWith("\""))
			{
				value = value.Substring(1, value.Length-2);
			}
			return value;
		}
		#endregion
	}

	/// <summary>
	/// Summary description for RegisteredFeature.
	/// </summary>
	public class RegisteredFeature
	{
		#region Data Members
		public string m_szClassname;
		public string m_szFeaturename;
		public string m_szLocation;
		public AssemblyType m_eType;
		public int m_ThreadingModel;
		public string m_szProductCode;
		string m_sDependencies = null;
		#endregion
		public RegisteredFeature(FeatureParams _fp)
		{
			m_szClassname = _fp.ClassName;
			m_szFeaturename = _fp.FeatureName;
			m_szLocation = _fp.Location;
			m_eType = _fp.EType;
			m_ThreadingModel = _fp.ThreadingModel;
			m_szProductCode = _fp.ProductCode;
			m_sDependencies = _fp.Dependencies;
		}
		public string Dependencies 
		{ 
			get
			{
				return m_sDependencies;
			} 
		}
	}

	public class FeatureParams
	{
		#region Data Members
		public string ClassName;
		public string FeatureName;
		public string Location;
		public string ProductCode;
		public string Dependencies;
		public AssemblyType EType;
		public int ThreadingModel;
		#endregion
		public FeatureParams(string _classname, string _featurename, string _location, AssemblyType _etype, int _threadmodel, string _productcode, string _dependencies)
		{
			ClassName = _classname;
			FeatureName = _featurename;
			Location = _location;
			EType = _etype;
			ThreadingModel = _threadmodel;
			ProductCode = _productcode;
			Dependencies = _dependencies;
		}
	}

	public class Product
	{
		#region Data members
		private string name;
		public ArrayList Features;
		#endregion
		public Product(string productName)
		{
			name = productName;
			Features = new ArrayList();
		}

		public string ProductName
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}
	}
}
