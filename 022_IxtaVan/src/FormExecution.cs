/*
 * Drives the setup wizard. A background STA thread walks a list of form types kept in the shared
 * state hashtable and creates each one with that hashtable as its constructor argument. Each form
 * is then hidden, run silently with response-file values, or shown modally. The result and the
 * BACK flag a form leaves in the state move FormIx forward or back. Outside MinGui mode the state
 * is serialized and the position saved in the registry before each form, so setup can resume after
 * a reboot; when the loop ends, reboot handling runs unless the user cancelled, and the MinGui
 * window is closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using Microsoft.Win32;
using System.Threading;
using FormLib;


namespace IxtaVan
{
	/// <summary>
	/// Forms talk to this class only through the shared hashtable: they set keys such as
	/// SKIPTHISFORM, skipthisformonce and BACK, which the loop reads and then removes.
	/// </summary>
	public class FormExecution
	{
		bool bMinGuiInstall;
		int FormIx;//Current Position in Form Collection.
		List<Type> FormsToCall;
		Hashtable aState;
		XMLHashSerialization SerializeState;
		/// <summary>
		/// Counts forms removed through SKIPTHISFORM; it is saved with the restart position as
		/// NumberOfSkips.
		/// </summary>
		int numOfSkips;
		string MainProductGuid;
		List<KeyValuePair<string, string>> CustomFormGuids;
		ManageInstallProperties mips;
		string FormSequenceToFollow;
		Hashtable ResponseFileProperties;
		ReportErrors re;
		MinGuiForm mingui;
			
		/// <summary>
		/// Set to 3010 when a reboot is required after an install or upgrade; otherwise it stays 0.
		/// </summary>
		public int ReturnValue;

		public FormExecution(ref Hashtable args)
		{
			aState = args;
		}
		/// <summary>
		///  Main Entry Point of FormLoader dll. This thread will build the WIX dialogs. This thread will own
		///  and call to create the Forms as it goes.
		/// </summary>
		public void ExecuteFormThread()
		{
			Thread workerThread = new Thread(ExecuteForm);
			// WinForms dialogs need a single-threaded apartment; as a background thread it does
			// not by itself keep the process alive.
			workerThread.SetApartmentState(ApartmentState.STA);
			workerThread.IsBackground = true;
			workerThread.Start();
		}

		public void ExecuteForm()
		{
			// MINGUI and FORM_Ix must be present as a bool and an int, or these unboxing casts
			// throw.
			bMinGuiInstall = (bool)aState[StateConstants.MINGUI];

			FormIx = (int)aState[StateConstants.FORM_Ix];
			FormsToCall = aState[StateConstants.FORM_TO_CALL] as List<Type>;
			SerializeState = aState[StateConstants.XML_SERIALIZESTATE] as XMLHashSerialization;
			MainProductGuid = aState[StateConstants.MAINPRODUCTGUID] as string;
			CustomFormGuids = aState[StateConstants.CUSTOM_FORM_GUID] as List<KeyValuePair<string, string>>;
			mips = aState[StateConstants.INSTALLPROPERTYMANAGER] as ManageInstallProperties;
			FormSequenceToFollow = aState[StateConstants.FORM_SEQUENCE_TO_FOLLOW] as string;
			ResponseFileProperties = aState[StateConstants.RESPONSE_FILE_PROPERTIES] as Hashtable;
			re = aState[StateConstants.REPORTERRORS] as ReportErrors;
			mingui = aState[StateConstants.MINGUIINSTANCE] as MinGuiForm;
			bool CustomFormBack = false;
			// iRestartForm tracks the saved restart position apart from FormIx, because a removed
			// form leaves FormIx in place while the restart count still advances.
			int iRestartForm = FormIx;
			bool silentBreak = false;
			DisplayFormsPresentInFormsSection(ref CustomFormBack, ref iRestartForm, ref silentBreak);

			// Also runs after an Ignore result returns from the loop; only a cancel makes it do
			// nothing.
			ProcessRebootDetails();

			if (bMinGuiInstall)
			{
				if (mingui != null)
				{
					mingui.Close();
				}
			}

		}

		private void DisplayFormsPresentInFormsSection(ref bool CustomFormBack, ref int iRestartForm, ref bool silentBreak)
		{
			while (FormIx < FormsToCall.Count)
			{
				Type ToCall = FormsToCall[FormIx];
				// Written before the form is constructed so that its constructor can read its own
				// position.
				aState[StateConstants.FORMINDEX] = FormIx;
				if (!bMinGuiInstall)
				{
					// The hashtable returned by SerializeHashTable is used from here on, and the
					// position is saved before the form runs, so a reboot during the form resumes
					// at it.
					aState = SerializeState.SerializeHashTable(aState);
					SetRebootEntries(aState, iRestartForm, numOfSkips, MainProductGuid);
				}
				object[] param = { aState };
				object frm = null;
				Form ToRun = null;
				DialogResult dr = DialogResult.None;
				bool DontShow = false;
				bool bSkipFormOnce = false;
				bool CustomFormShow = true;
				// Produces "TypeName:ModuleName", which CheckCustomFormDisplay matches against the
				// configured custom form keys.
				string customFormName = ToCall.Name + ":" + ToCall.Assembly.ManifestModule.Name.ToString();

				CustomFormShow = CheckCustomFormDisplay(CustomFormShow, customFormName);
				
				if (CustomFormShow)
				{
					Trace.WriteLine("Creating " + ToCall.Name, TraceEventType.Information.ToString());
					frm = Activator.CreateInstance(ToCall, param);
					ToRun = frm as Form;

					// The flags are read after construction, so a form's constructor asks to be
					// skipped by adding these keys to the state.
					DontShow = aState.ContainsKey(StateConstants.SKIPTHISFORM);
					bSkipFormOnce = aState.ContainsKey("skipthisformonce");
					Trace.WriteLine(ToCall.Name + " DontShow is " + DontShow.ToString(), TraceEventType.Information.ToString());
				}
				
				if (bSkipFormOnce)
				{
					// Step back a form so that when it is incremented, we are in the same place
					if (FormIx > 0)
					{
						FormIx -= 1;
						iRestartForm = iRestartForm - 1;
					}
					// Removing the key means the form is handled normally the next time it is
					// created; at index 0 nothing moves, so the same form is created again without
					// the flag.
					aState.Remove("skipthisformonce");

				}
				else if ((DontShow || !CustomFormShow)) 
				{
					// Hidden forms are never shown; their removal and the step to the next
					// position happen in ProcessFormNavigation.
					iRestartForm = ProcessFormNavigation(CustomFormBack, iRestartForm, DontShow, CustomFormShow);
				}
				else
				{
					DisplayForm(ref CustomFormBack, ref silentBreak, ToCall, frm, ToRun, ref dr);
					if (dr == DialogResult.Cancel)
					{
						aState[StateConstants.USERCANCELED] = "true";
						using (CanceledForm cf = new CanceledForm(aState))
						{
							cf.ShowDialog();
						}
						// Leaving the loop with USERCANCELED set makes ProcessRebootDetails do
						// nothing.
						break;
					}
					if (dr == DialogResult.Ignore)
					{
						Trace.WriteLine("returned dialog result is ignore", TraceEventType.Warning.ToString());
						return;
					}
					// A form asks to go back by setting BACK to "true"; CustomFormBack then makes
					// hidden forms met on the way also step back instead of forward.
					if (((string)aState[StateConstants.BACK] == "true"))
					{
						aState.Remove(StateConstants.BACK);
						CustomFormBack = true;
						FormIx -= 1;
						iRestartForm = iRestartForm - 1;
					}
					else
					{
						FormIx += 1;
						iRestartForm = iRestartForm + 1;
						aState[StateConstants.BACK] = "false";
					}
					// A silent form that returned None ends the sequence, after the index has
					// already moved.
					if (silentBreak) return;
					// RESTARTEDONREBOOT applies only to the first form shown after a restart.
					if (aState.ContainsKey(StateConstants.RESTARTEDONREBOOT))
						aState.Remove(StateConstants.RESTARTEDONREBOOT);
				}
			}
		}

		/// <summary>
		/// Returns the new restart position. A form that skipped itself is removed from
		/// FormsToCall, so FormIx already points at the following form. For [A, B, C] with B
		/// skipped at index 1, the list becomes [A, C] and C runs next, unless the user is moving
		/// back, in which case A at index 0 runs. A hidden custom form stays in the list and is
		/// stepped over in the current direction.
		/// </summary>
		private int ProcessFormNavigation(bool CustomFormBack, int iRestartForm, bool DontShow, bool CustomFormShow)
		{
			if (DontShow)
			{
				FormsToCall.RemoveAt(FormIx);
				if (!bMinGuiInstall)
				{
					// This saves FormIx as the jump position, whereas the main loop saves
					// iRestartForm.
					SetRebootEntries(aState, FormIx, numOfSkips, MainProductGuid);
				}
				iRestartForm += 1;
				numOfSkips += 1;
			}

			if ((CustomFormBack && FormIx > 0))
			{
				FormIx -= 1;
				iRestartForm -= 1;
			}
			else
			{
			if (!CustomFormShow)
			{
				FormIx += 1;
				iRestartForm += 1;
			}
				}

			// Cleared so the next form starts without the skip flag.
			aState.Remove(StateConstants.SKIPTHISFORM);
			return iRestartForm;
		}

		/// <summary>
		/// Does nothing when the user cancelled. If a reboot is required during an install or
		/// upgrade, it sets 3010 and deletes the reboot entries without asking. In other reboot
		/// cases it asks through RebootForm, shuts down on OK and leaves the entries in place. With
		/// no reboot required it deletes the entries.
		/// </summary>
		private void ProcessRebootDetails()
		{
			if (!aState.ContainsKey(StateConstants.USERCANCELED))
			{
				RegistryRun rr = new RegistryRun(aState);

				if (aState.ContainsKey(StateConstants.REBOOTREQUIRED))
				{
					if ((Helper.DoingInstall(aState) || Helper.DoingUpgrade(aState)))
					{
						ReturnValue = 3010;
						Trace.WriteLine("Deleting reboot entries ... Error success reboot required.", TraceEventType.Information.ToString());
						rr.DeleteRebootEntries();
						return;
					}
					using (RebootForm rboot = new RebootForm(aState))
					{
						DialogResult dr = rboot.ShowDialog();
						if (dr == DialogResult.OK)
						{
							string productName = aState[StateConstants.MAINPRODUCTNAME] as string;
							CommonUtil.ShutDown(productName);
						}
					}
				}
				else
				{
					string guid = aState[StateConstants.MAINPRODUCTGUID] as string;
					Trace.WriteLine("Setup Installation is complete. Delete the Registry entries.", TraceEventType.Information.ToString());
					Trace.WriteLine("Deleting reboot entries ... Setup Installation is completed.", TraceEventType.Information.ToString());
					rr.DeleteRebootEntries();
				}
			}
		}

		/// <summary>
		/// Fills dr in one of three ways. Silent install modes set response-file properties and
		/// call SilentCall, and silent uninstall calls SilentCall alone. Interactive mode shows the
		/// Form modally or, for a type that is not a Form, calls its ObjectCall method.
		/// </summary>
		private void DisplayForm(ref bool CustomFormBack, ref bool silentBreak, Type ToCall, object frm, Form ToRun, ref DialogResult dr)
		{
			if (mips.GetInstallProperty("Install.SilentInstall") == "true" ||
				FormSequenceToFollow == "silentforms" ||
				FormSequenceToFollow == "silentmaintforms" ||
				FormSequenceToFollow == "silentupgradeforms")
			{
				// Assign responsefile properties to the form.
				PropertyInfo[] propsToSet = ToCall.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				foreach (PropertyInfo prop in propsToSet)
				{
					// Response-file keys have the form "FormType.PropertyName", and a found value
					// is passed to the setter as its string form.
					string keyToLookFor = ToCall.Name+"." + prop.Name;
					Trace.WriteLine("Looking for property " + keyToLookFor, TraceEventType.Information.ToString());
					object val = ResponseFileProperties[keyToLookFor];
					if (val != null)
					{
						string valAsString = val.ToString();
						Trace.WriteLine("Invoking " + prop.Name, TraceEventType.Information.ToString());
						ToCall.InvokeMember(prop.Name, BindingFlags.SetProperty, null, frm, new object[] { valAsString });
					}
				}

				Trace.WriteLine("Invoking " + frm.ToString() + " SilentCall ", TraceEventType.Information.ToString());
				dr = InvokeSilentCallMethod(ToCall, frm, dr);
				// A None result from SilentCall ends the whole sequence through silentBreak.
				if (dr == DialogResult.None)
				{
					silentBreak = true;
					return;
				}
			}
			else if (FormSequenceToFollow == "silentuninstallforms")
			{
				

				Trace.WriteLine("Invoking Silent Uninstall " + frm.ToString() + " SilentCall ", TraceEventType.Information.ToString());
				dr = InvokeSilentCallMethod(ToCall, frm, dr);
				return;
			}
			else
			{
				if (ToRun != null)
				{
					Trace.WriteLine("Showing form " + ToRun.Name, TraceEventType.Information.ToString());
					CustomFormBack = false;
					Helper.AskBeforeCancel(ToRun);
					dr = ToRun.ShowDialog();
				}
				else
				{
					try
					{
						Trace.WriteLine("Calling objectCall on " + ToCall.Name, TraceEventType.Information.ToString());
						// If ObjectCall throws, the failure is only traced and dr keeps the value
						// passed in, so the loop treats it as neither cancel nor ignore.
						dr = (DialogResult)ToCall.InvokeMember("ObjectCall", BindingFlags.InvokeMethod, null, frm, null);
					}
					catch (Exception e)
					{
						Trace.WriteLine("Object call failure " + e.Message + " " + e.StackTrace, TraceEventType.Warning.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Returns the passed value unchanged for forms that match no key. A form whose name
		/// contains a key is shown only if a feature of a product listed in that key's value is
		/// selected for install, or a product being upgraded has its upgrading product code listed
		/// there. The search stops at the first key that allows the form to show.
		/// </summary>
		private bool CheckCustomFormDisplay(bool CustomFormShow, string customFormName)
		{
			foreach (KeyValuePair<string, string> kvp in CustomFormGuids)
			{
				if (customFormName.Contains(kvp.Key))
				{
					CustomFormShow = false;
					// LISTFEATURENODES must be in the state whenever a custom form key matches.
					FeatureCollection aFC = aState[StateConstants.LISTFEATURENODES] as FeatureCollection;
					foreach (FeatureNode fn in aFC)
					{
						if (fn.MSIProdGuid != null)
						{
							if (kvp.Value.ToString().Contains(fn.MSIProdGuid) && fn.SelectedState == FeatureNode.SelectedStates.Install)
							{
								CustomFormShow = true;
								break;
							}
						}
					}

					// If config form is not displayed then display the form if products are being upgraded
					if (
						(CustomFormShow == false) && (aState.ContainsKey(StateConstants.PRODUCTSBEINGUPGRADED)))
					{
						List<AnInstalledProduct> productsBeingUpgraded = aState[StateConstants.PRODUCTSBEINGUPGRADED] as List<AnInstalledProduct>;
						foreach (AnInstalledProduct aip in productsBeingUpgraded)
						{
							string productCode = aip.UpgradingProductCode;
							if ((kvp.Value.ToString().Contains(productCode)))
							{
								CustomFormShow = true;
								break;
							}
						}
					}

					if (CustomFormShow)
						break;
				}
			}
			return CustomFormShow;
		}

		/// <summary>
		/// A form without a public SilentCall counts as OK so silent runs move past it; neither
		/// branch uses the incoming dr.
		/// </summary>
		private static DialogResult InvokeSilentCallMethod(Type ToCall, object frm, DialogResult dr)
		{
			MemberInfo[] memSilentCall = ToCall.GetMember("SilentCall",
				MemberTypes.Method,
				BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public);
			if (memSilentCall.Length > 0)
			{
				dr = (DialogResult)ToCall.InvokeMember("SilentCall", BindingFlags.InvokeMethod, null, frm, null);
				Trace.WriteLine(frm.ToString() + " SilentCall completed Result is " + dr.ToString(), TraceEventType.Information.ToString());
			}
			else
			{
				dr = DialogResult.OK;
				Trace.WriteLine("SilentCall method is not available in " + frm.ToString(), TraceEventType.Information.ToString());
			}
			return dr;
		}
		/// <summary>
		/// Records under HKLM, per main product GUID, that setup should restart, the form index to
		/// jump to and the skip count, then has RegistryRun create its startup entry. It needs
		/// write access to HKLM and creates the key when it does not exist.
		/// </summary>
		private void SetRebootEntries(Hashtable astate, int FormNumber, int NumberOfSkips, string mainProductGuid)
		{
			RegistryKey theKey = Registry.LocalMachine.OpenSubKey(@"Software\Galleto\Installs\" + mainProductGuid, true);
			if (theKey == null)
			{
				theKey = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Galleto\\Installs");
				theKey = theKey.CreateSubKey(mainProductGuid);
			}
			if (theKey != null)
			{
				theKey.SetValue("RestartOnReboot", "True".ToString());
				theKey.SetValue("JumpTo", FormNumber);
				theKey.SetValue("NumberOfSkips", NumberOfSkips);
				RegistryRun rr = new RegistryRun(astate);
				rr.CreateEntry();
			}
		}
	}
}
