/*
 * Reads and writes sequencer programs as XML under a SEQ_PRG root with STEPS, ALIASES and SETTINGS
 * sections, holds the step list (m_Steps) and alias list (m_InOuts), and mirrors changes into the
 * SequencerEditor GUI. A file load runs in two phases: CheckSyntaxOfInOuts and
 * CheckStepsFromXMLSeqDoc check names and copy entries into temporary lists, and only if both pass
 * does LoadFromFile clear old data and build aliases, then steps, then settings. Steps and aliases
 * share reference counts, and the Add*ReferenceCount methods create aliases that are missing.
 * Saving needs the SEQ_PRG root element to exist first, because each Save*ToXMLSeqDoc method
 * appends its section under DocumentElement.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Collections;
namespace SequencerEditor
{
   /// <summary>
   /// file SequencerProgram.cs
   /// This class manages the loading of the step program and Inputs and Outputs from XML sequencer files
   ///    and initiates updates of the GUI.
   /// Steps, Inputs and Outputs are loaded from XML and saved to XML
   /// Sequencer setting parameters are loaded from and saved to XML as well
   /// The step program parameters, the operation type combo box, the step name combo boxes, etc. are updated by this class
   /// </summary>

   public class SequencerProgram
   {
      /// <summary>
      /// Element and attribute names of the sequencer XML format. The XPath strings further down,
      /// such as "SEQ_PRG/STEPS/STEP" and "SEQ_PRG/ALIASES/ALIAS", spell these same names out
      /// literally, so changing a constant here without changing those paths would make saving and
      /// loading disagree.
      /// </summary>
      public const string XMLKEY_SEQ_PRG						= "SEQ_PRG";
      public const string XMLKEY_NAME                       = "name";
      public const string XMLKEY_COMMENT                    = "comment";
      public const string XMLKEY_VALUE                      = "value";
      public const string XMLKEY_INITIALSTEP                = "StepInitial";
      public const string XMLKEY_FINALSTEP                  = "StepFinal";        
      /// <summary>
      /// Name of the STEPS section element; the program name, comment, initial step and final step
      /// are stored as attributes on it rather than as child elements.
      /// </summary>
      public const string XMLKEY_STEPPRG_SECTION            = "STEPS";
      public const string XMLKEY_STEP_ENTRY                 = "STEP";
      public const string XMLKEY_STEP_CONDITION             = "stepcondition";
      public const string XMLKEY_JUMP_CONDITION             = "jumpcondition";
      public const string XMLKEY_JUMP_STEPNAME              = "jumptostepname";
      public const string XMLKEY_STEP_ONENTRY               = "ONENTRY";
      public const string XMLKEY_STEP_ONEXIT                = "ONEXIT";
      public const string XMLKEY_STEP_OUTPUT                = "OUT";
      public const string XMLKEY_ALIAS_SECTION              = "ALIASES";
      public const string XMLKEY_ALIAS_ENTRY                = "ALIAS";
      /// <summary>
      /// Attribute on each ALIAS element that holds the alias's reference; a reference that has not
      /// been configured is written as CODE_DEFAULT_REFERENCE.
      /// </summary>
      public const string XMLKEY_ATTRIBUTE                  = "attr";
      public const string XMLKEY_SETTINGS_SECTION           = "SETTINGS";
      /// <summary>
      /// Setting names double as element names inside SETTINGS; SaveSettingsToXMLSeqDoc writes
      /// exactly these four, while LoadSettingsFromXMLSeqDoc accepts any child element name and
      /// passes it to SetSetting.
      /// </summary>
      public const string XMLKEY_INITIALCOMMAND             = "InitialCommand";
      public const string XMLKEY_HALTONCONDITIONERRORS      = "HaltOnConditionError";
      public const string XMLKEY_HALTONOUTPUTERRORS         = "HaltOnOutputError";
      public const string XMLKEY_RESUMEAFTERFAILOVER        = "AutoResume";
      /// <summary>
      /// Single-character codes for condition operators, triggers and timers. Case matters: 'T' and
      /// 't' are different trigger codes, and 'D' (delay operator) differs from 'd' (cyclic day
      /// timer), so IsValidTimerCode('D') returns false while IsValidTimerCode('d') returns true.
      /// </summary>
      public const char CODE_NONE							= '-';
      public const char CODE_OPERATOR_AND					= 'A';
      public const char CODE_OPERATOR_OR					= 'O';
      public const char CODE_OPERATOR_DELAY					= 'D';
      public const char CODE_TRIGGER_ONTRUE					= 'T';
      public const char CODE_TRIGGER_ONFALSE				= 'F';
      public const char CODE_TRIGGER_TOTRUE					= 't';
      public const char CODE_TRIGGER_TOFALSE				= 'f';
      public const char CODE_TRIGGER_ONCHANGE				= 'c';
      public const char CODE_SIMPLE_TIMER					= 'S';
      public const char CODE_RETENTIVE_TIMER				= 'R';
      public const char CODE_NONRETENTIVE_TIMER				= 'N';
      public const char CODE_CYCLICMONTH_TIMER				= 'M';
      public const char CODE_CYCLICWEEK_TIMER				= 'W';
      public const char CODE_CYCLICDAY_TIMER				= 'd';
      public const char CODE_CYCLICHOUR_TIMER				= 'h';
      public const char CODE_CYCLICMINUTE_TIMER				= 'm';
      /// <summary>
      /// LoadSingleStep compares only the first three characters of a jump condition with
      /// CODE_ALWAYS_FALSE to decide whether a jump target name is read.
      /// </summary>
      public const string CODE_ALWAYS_TRUE					= "111";
      public const string CODE_ALWAYS_FALSE					= "000";
      public const string CODE_TIMER_DEFAULT				= "00:00:00:00";
      public const string CODE_WRITE_ON_EXIT				= "!";
      public const string CODE_SEPARATOR					= "|";
      /// <summary>
      /// Text of the step initialization code is CODE_ALWAYS_TRUE, CODE_WRITE_ON_EXIT,
      /// CODE_TIMER_DEFAULT and CODE_SEPARATOR placed end to end, and the jump initialization code
      /// is CODE_ALWAYS_FALSE, CODE_SEPARATOR, CODE_TIMER_DEFAULT and CODE_SEPARATOR.
      /// </summary>
      public const string CODE_STEP_INITIALIZATION			= "111!00:00:00:00|";
      public const string CODE_JUMP_INITIALIZATION			= "000|00:00:00:00|";
      /// <summary>
      /// Placeholder reference given to new aliases created by CreateInOut(name) and CreateNewIO,
      /// and to referenced aliases kept by ClearInOutsUnRef.
      /// </summary>
      public const string CODE_DEFAULT_REFERENCE			= "---.---";
      public const int    MAX_NAME_LENGTH					= 32;
      public const int    MAX_STEP_PROGRAM_COMMENT			= 1024;
      public const char   NAME_SPECIALCHAR_DOT				= '.';
      public const char   NAME_SPECIALCHAR_UNDESCORE		= '_';
      /// <summary>
      /// Name prefixes for generated names: CreateStep appends a number to STEP_NAME_BODY (for
      /// example "Step_4"), and GenerateUniqueIOName appends a counter to ALIAS_NAME_BODY (for
      /// example "Alias_1").
      /// </summary>
      public const string STEP_NAME_BODY					= "Step_";
      public const string ALIAS_NAME_BODY					= "Alias_";

      //Members
      public SequencerEditor m_SeqEditor;
      /// <summary>
      /// Program-level properties held as strings; LoadProgramParameters fills them from the STEPS
      /// attributes, using "" for any that are missing, and SaveStepsToXMLSeqDoc writes them back.
      /// </summary>
      public string          m_name;
      public string          m_comment;
      public string          m_initialstep;
      public string          m_finalstep;

      /// <summary>
      /// Alias collection, addressed both by name and by index; the import code, the reference
      /// counters and the rename and remove methods all read and change it.
      /// </summary>
      public InOutManager    m_InOuts;

      /// <summary>
      /// Steps in program order; the step number shown to the user comes from a step's position
      /// here (GetStepNumber), and saving writes the steps in this order.
      /// </summary>
      public StepCollection  m_Steps;

      /// <summary>
      /// True only while LoadFromFile runs. LoadSingleStep reads it to decide whether step triggers
      /// must already exist as aliases, so LoadStepsFromFile and LoadSteps, which leave it false,
      /// skip that check.
      /// </summary>
      public bool            m_bLoadingXMLFromFile;
      /// <summary>
      /// Set by Initialize from the editor's data and never reset in this class; when true,
      /// imported outputs and triggers are checked against the current alias list.
      /// </summary>
      public bool            m_PrgAliasConfigLockedInParent;


      /// <summary>
      /// Creates empty step and alias collections; Initialize has to be called separately to read
      /// the lock setting.
      /// </summary>
      public SequencerProgram(SequencerEditor SeqEditor)
      {
         m_bLoadingXMLFromFile = false;
         m_SeqEditor = SeqEditor;
         m_Steps     = new StepCollection();
         m_InOuts    = new InOutManager();
      }

      /// <summary>
      /// Queries the editor only while the lock flag is still false, so once it becomes true later
      /// calls leave it true.
      /// </summary>
      public void Initialize()
      {
         // get the instance's configuration setting in the parent.
         if(m_PrgAliasConfigLockedInParent == false)
         {
            // The value from GetData is converted to a string and compared case-insensitively with
            // a fixed marker; any other value, including a null converted to an empty string,
            // leaves the flag false.
            m_PrgAliasConfigLockedInParent = (String.Compare(Convert.ToString(m_SeqEditor.GetData("PrgAliasConfig","lock")),"MxLockedInParent",true) == 0);
         }

      }

      /// <summary>
      /// Imports the selected parts of a sequencer file. Every part is checked before anything is
      /// cleared, so a failed check leaves the current program and aliases untouched. bInOuts and
      /// bStepPrg select what is replaced; bSettings is loaded last and is not checked beforehand.
      /// </summary>
      public void LoadFromFile(string filename, bool bStepPrg, bool bInOuts, bool bSettings)
      {
         // The flag and the suspended pin chart layout are undone on every early return and on the
         // rethrow below, so each exit path has to pair them again.
         m_bLoadingXMLFromFile = true;
         m_SeqEditor.m_SeqPinChart.SuspendLayout();
         XmlDocument xmlDoc = new XmlDocument();
         // With the resolver set to null, the document does not fetch external DTDs or entities
         // while it loads.
         xmlDoc.XmlResolver = null;
         try
         {
            // A missing file or malformed XML throws here; the exception is passed on to the
            // caller after the loading state has been restored.
            xmlDoc.Load(filename);
         }
         catch
         {
            m_bLoadingXMLFromFile = false;
            m_SeqEditor.m_SeqPinChart.ResumeLayout();
            throw;
         }

         // Filled by CheckSyntaxOfInOuts with one OutVal per ALIAS element; it stays empty when
         // bInOuts is false, so the cleanup code further down can read its Count safely.
         ArrayList aliasTable = new ArrayList();
         if(bInOuts == true)
         {
            // A failed alias check has already shown its own message box, so this path returns
            // silently and nothing is cleared.
            if(!CheckSyntaxOfInOuts(xmlDoc,ref aliasTable))
            {
               if(aliasTable.Count > 0)
               {
                  aliasTable.RemoveRange(0,aliasTable.Count);
                  aliasTable = null;
               }
               m_bLoadingXMLFromFile = false;
               m_SeqEditor.m_SeqPinChart.ResumeLayout();
               return;
            }
         }

         // Holds the STEP XmlNode objects themselves, which still belong to xmlDoc;
         // LoadStepsUsingTempArray reads their attributes later from the same document.
         ArrayList stepsTable = new ArrayList();
         if(bStepPrg == true)
         {
            // CheckStepsFromXMLSeqDoc also returns false without any message when the file has no
            // STEPS section, so asking for a step import from a file without one aborts the whole
            // load.
            if(!CheckStepsFromXMLSeqDoc(xmlDoc,ref stepsTable))
            {
               if(aliasTable.Count > 0)
               {
                  aliasTable.RemoveRange(0,aliasTable.Count);
                  aliasTable = null;
               }
               if(stepsTable.Count > 0)
               {
                  stepsTable.RemoveRange(0,stepsTable.Count);
                  stepsTable = null;
               }
               m_bLoadingXMLFromFile = false;
               m_SeqEditor.m_SeqPinChart.ResumeLayout();
               return;
            }
         }

         // the step program to be imported passes all import checks
         Clear(bStepPrg, bInOuts); // to clear the old one.

         if(bInOuts == true)
         {
            // Aliases are built before steps because LoadSingleStep, during a locked file load,
            // rejects a step whose trigger name is not yet in m_InOuts.
            LoadInOutsFromTempArray(aliasTable);
            m_SeqEditor.m_SeqPinChart.SyncAllStepsToAliases();

            if(bStepPrg == false)
            {
               // if only the the alias list from the ALIAS_SECTION is loaded (but not the steps)
               //    we will need to process trigger values (such as for a never-loaded program)
               m_SeqEditor.ValidateStepProgram();
            }
         }

         if(aliasTable.Count > 0)
         {
            aliasTable.RemoveRange(0,aliasTable.Count);
            aliasTable = null;
         }

         bool aliasLockFailure = false;
         if(bStepPrg == true)
         {
            // Works from the node list that was already checked. aliasLockFailure is set by
            // LoadSingleStep when it rejects a step; the steps are then cleared and the load still
            // goes on to the settings.
            LoadStepsUsingTempArray(xmlDoc,stepsTable,ref aliasLockFailure);
            m_SeqEditor.m_SeqPinChart.SyncAllStepsToAliases();
            m_SeqEditor.ValidateStepProgram();
         }

         if(stepsTable.Count > 0)
         {
            stepsTable.RemoveRange(0,stepsTable.Count);
            stepsTable = null;
         }

         if(bSettings == true)
         {
            // Settings are applied even if the step import failed inside LoadStepsUsingTempArray,
            // because that failure does not stop this method.
            LoadSettingsFromXMLSeqDoc(xmlDoc);
         }

         m_SeqEditor.m_SeqPinChart.ResumeLayout();
         m_bLoadingXMLFromFile = false;
      }

      /// <summary>
      /// Passes each child element of SETTINGS to SetSetting as a name and value pair. Elements
      /// handled before an error stay applied, so a bad setting can leave the earlier ones changed.
      /// </summary>
      public void LoadSettingsFromXMLSeqDoc(XmlDocument xmlDoc)
      {
         try
         {
            // A file without a SETTINGS section leaves all current settings unchanged.
            XmlNode SettingsRoot = xmlDoc.SelectSingleNode("SEQ_PRG/SETTINGS");
            if(SettingsRoot == null)
            {
               return;
            }

            foreach (XmlNode individualsetting in SettingsRoot.ChildNodes)
            {
               // GetNamedItem returns null when the value attribute is missing, and the resulting
               // exception ends up in the generic catch, which shows the section-level message.
               m_SeqEditor.SetSetting(individualsetting.Name, individualsetting.Attributes.GetNamedItem(XMLKEY_VALUE).Value); 
            }
         }
         catch(XmlException e)
         {
            MessageBox.Show("Syntax error in setting: " + e.Message);
         }
         catch(ArgumentException e)
         {
            MessageBox.Show("Syntax error in setting: " + e.Message);
         }
         catch
         {
            MessageBox.Show("Syntax error in setting section");
         }
      }

      #region IO section

      /// <summary>
      /// Loads aliases from an XML string and merges them over cleared lists. An empty string does
      /// nothing, and a parse error from LoadXml is not caught here but passed on to the caller.
      /// </summary>
      public void LoadInOuts(string XMLdata)
      {
         if(XMLdata == "")
         {
            return;
         }
         XmlDocument xmlDoc = new XmlDocument();
         xmlDoc.XmlResolver = null;
         xmlDoc.LoadXml(XMLdata);
         LoadInOutsFromXMLSeqDoc(xmlDoc);
      }
      
      /// <summary>
      /// Checks every ALIAS element in document order and copies valid ones into aliasList as
      /// OutVal entries. Names must be non-empty and unique ignoring case, so "Valve" and "valve"
      /// count as duplicates. On failure the list may already hold the entries read before the bad
      /// one, and the caller discards it.
      /// </summary>
      public bool CheckSyntaxOfInOuts(XmlDocument xmlDoc, ref ArrayList aliasList)
      {
         bool retVal = true;

         Hashtable myHashTable = new Hashtable();
         try
         {
            // SelectNodes gives back an empty list rather than failing when there is no ALIASES
            // section; the result is then true with an empty aliasList.
            XmlNodeList aliasTable = xmlDoc.SelectNodes("SEQ_PRG/ALIASES/ALIAS");
            if (aliasTable == null)
            {
               MessageBox.Show("No outputs configured");
               myHashTable = null;
               return false;
            }

            Int64 aliascount = 0;
            string aliasname;
            foreach(XmlNode aliasnode in aliasTable)
            {
               // One-based position of the current alias, used in the error message so the user
               // can find the bad entry.
               aliascount++;
               aliasname = aliasnode.Attributes.GetNamedItem(XMLKEY_NAME).Value;
               if(aliasname.Length < 1)
               {
                  // The localized format text gets the alias position as its argument; the loop
                  // stops at the first error, so only one message is shown.
                  MessageBox.Show(string.Format(Convert.ToString(m_SeqEditor.GetLocalizedText("EmptyAliasAt","ArchestrA:Sequencer1.aadct")),aliascount), Convert.ToString(m_SeqEditor.GetLocalizedText("AliasImportError","ArchestrA:Sequencer1.aadct")));
                  retVal = false;
                  break;
               }

               if (myHashTable.Count > 0) 
               {
                  if (myHashTable.Contains(aliasname.ToLower()))
                  {
                     MessageBox.Show(string.Format(Convert.ToString(m_SeqEditor.GetLocalizedText("DuplicateAliasAt","ArchestrA:Sequencer1.aadct")),aliasname,aliascount), Convert.ToString(m_SeqEditor.GetLocalizedText("AliasImportError","ArchestrA:Sequencer1.aadct")));
                     retVal = false;
                     break;
                  }
               }
               // Keys are lower-cased names, so a later alias that matches an earlier one ignoring
               // case is caught by the Contains check above.
               myHashTable.Add(aliasname.ToLower(), aliasname);

               // add to the alias table
               aliasList.Add(new OutVal(aliasname,aliasnode.Attributes.GetNamedItem(XMLKEY_ATTRIBUTE).Value));
            }
         }
         catch(XmlException e)
         {
            MessageBox.Show("Syntax error in alias configuration: " + e.Message, "Error importing aliases");
            retVal = false;
         }
         catch(ArgumentException e)
         {
            MessageBox.Show("Syntax error in alias configuration: " + e.Message, "Error importing aliases");
            retVal = false;
         }
         catch
         {
            MessageBox.Show("Syntax error in alias configuration", "Error importing aliases");
            retVal = false;
         }
         finally
         {
            if(myHashTable != null)
            {
               if (myHashTable.Count > 0) 
               {
                  myHashTable.Clear();
                  myHashTable = null; 
               }
            }
         }

         return retVal;
      }

      /// <summary>
      /// Builds aliases from the list checked by CheckSyntaxOfInOuts. The existing aliases are
      /// cleared only when the list is non-empty, so an empty list leaves whatever the caller's
      /// Clear already left.
      /// </summary>
      public void LoadInOutsFromTempArray(ArrayList aliasTable)
      {
         try
         {
            if(aliasTable.Count > 0)
            {
               m_InOuts.Clear();
               m_SeqEditor.ClearInOuts();
            }

            OutVal ov;
            for(int i = 0; i < aliasTable.Count; i++)
            {
               ov = (OutVal)aliasTable[i];
               // The new InOut is not stored here; its constructor receives this program and the
               // editor.
               new InOut(ov.m_name,ov.m_value,this, m_SeqEditor);
            }

            // Lets each step report the aliases it references, after the file's aliases exist.
            GenerateStepReferencedInOuts();
         }
         catch(ArgumentException e)
         {
            MessageBox.Show("Syntax error in alias configuration: " + e.Message, "Error importing aliases");
            // Any failure while building aliases clears the whole alias list instead of keeping a
            // partial one.
            ClearInOuts();
         }
         catch
         {
            MessageBox.Show("Syntax error in alias configuration", "Error importing aliases");
            ClearInOuts();
         }
      }
      /// <summary>
      /// Merges ALIAS elements straight from a document, without the separate check phase. Because
      /// both lists are cleared first, the ContainsKey branch is hit only when a name repeats
      /// within the document; the later entry's attr then replaces the earlier one.
      /// </summary>
      public void LoadInOutsFromXMLSeqDoc(XmlDocument xmlDoc)
      {
         try
         {
            XmlNodeList aliasTable = xmlDoc.SelectNodes("SEQ_PRG/ALIASES/ALIAS");
            if (aliasTable != null)
            {
               m_InOuts.Clear();
               m_SeqEditor.ClearInOuts();
            }

            string aliasname;
            foreach(XmlNode aliasnode in aliasTable)
            {
               aliasname = aliasnode.Attributes.GetNamedItem(XMLKEY_NAME).Value;
               // An empty name aborts the import and clears the aliases already created from this
               // document.
               if(aliasname == string.Empty)
               {
                  MessageBox.Show("Empty alias name in alias configuration - alias configuration is not imported", "Error importing aliases");
                  ClearInOuts();
                  return;
               }

               if (m_InOuts.ContainsKey(aliasname))
               {
                  m_InOuts[aliasname].m_attr = aliasnode.Attributes.GetNamedItem(XMLKEY_ATTRIBUTE).Value;
               }
               else
               {
                  new InOut(aliasname,aliasnode.Attributes.GetNamedItem(XMLKEY_ATTRIBUTE).Value,this, m_SeqEditor);
               }
            }

            GenerateStepReferencedInOuts();
         }
         catch(XmlException e)
         {
            MessageBox.Show("Syntax error in alias configuration: " + e.Message, "Error importing aliases");
            ClearInOuts();
         }
         catch(ArgumentException e)
         {
            MessageBox.Show("Syntax error in alias configuration: " + e.Message, "Error importing aliases");
            ClearInOuts();
         }
         catch
         {
            MessageBox.Show("Syntax error in alias configuration", "Error importing aliases");
            ClearInOuts();
         }
      }



      /// <summary>
      /// For creating an input or output with the given name and the default reference
      /// </summary>
      public void CreateInOut(string name)
      {
         // The editor flag is raised only around the creation so that the editor can recognize an
         // alias that was just added; it is lowered again after the call returns.
         m_SeqEditor.m_bAddingBrandNewAttr = true;
         CreateInOut(name, CODE_DEFAULT_REFERENCE);
         m_SeqEditor.m_bAddingBrandNewAttr = false;
      }

      /// <summary>
      /// For creating an input or output with the given name and attribute reference
      /// </summary>
      public void CreateInOut(string name, string attr)
      {
         // An empty name creates a generated output and returns without reaching the ContainsKey
         // check below.
         if(name.Length == 0)
         {
            // An empty name creates a generated output such as "Alias_1", and the generated name
            // is not returned to the caller.
            CreateNewOutput();
            return;
         }

         // An existing alias with this name is left unchanged, including its attribute;
         // SetIoAttributeName is the method that updates an existing one.
         if (m_InOuts.ContainsKey(name) == false)
         {
            new InOut(name, attr, this, m_SeqEditor);
         }
      }

      /// <summary>
      /// For creating a new input
      /// </summary>
      public string CreateNewInput()
      {
         // The prefix has no underscore, so inputs are named "Input1", "Input2" and so on, while
         // outputs get "Alias_1", "Alias_2".
         return CreateNewIO("Input");
      }

      /// <summary>
      /// For creating a new output
      /// </summary>
      public string CreateNewOutput()
      {
         return CreateNewIO(ALIAS_NAME_BODY);
      }

      /// <summary>
      /// For creating a new input or output
      /// </summary>
      public string CreateNewIO(string NameBody)
      {
         // Shows the wait cursor and raises the new-attribute flag for the time it takes to create
         // the alias, then restores both; an exception thrown by the InOut constructor would skip
         // the restore.
         m_SeqEditor.m_bAddingBrandNewAttr = true;
         Cursor oldCursor = Cursor.Current;
         Cursor.Current = Cursors.WaitCursor;

         string inoutnamestr = GenerateUniqueIOName(NameBody);
         new InOut(inoutnamestr, CODE_DEFAULT_REFERENCE, this, m_SeqEditor);

         m_SeqEditor.m_bAddingBrandNewAttr = false;

         Cursor.Current = oldCursor;
         return inoutnamestr;
      }

      /// <summary>
      /// Used when an input or output is about to be created.
      /// Given the NameBody, find a unique alias name.
      /// </summary>
      public string GenerateUniqueIOName(string NameBody)
      {
         // Counts up from 1 until a free name is found. Example: with "Alias_1" and "Alias_2"
         // present, "Alias_1" and "Alias_2" are tried and "Alias_3" is returned. The match follows
         // whatever key comparison m_InOuts.ContainsKey uses.
         string uniquename;      
         int cnt = 0;
         do
         {
            cnt++;
            uniquename = NameBody + cnt.ToString();
         }
         while(m_InOuts.ContainsKey(uniquename));
         return uniquename;
      }

      /// <summary>
      /// User renamed an IO.
      /// </summary>
      public bool RenameInOut(string oldname, string newname)
      {
         // Renaming to the same name counts as success and does nothing else.
         if(oldname == newname)
         {
            return true;
         }
         
         // All used steps and their trigger tuple names will be renamed.
         // All ItemTag*Editor components will be updated.

         if(m_InOuts.RenameInOut(oldname, newname, m_SeqEditor))
         {
            ReplaceInOutNameInSteps(oldname, newname);
            return true;
         }
         return false;
      }

      /// <summary>
      /// User renamed an IO.
      /// </summary>
      public bool RenameInOut(int inx, string newname)
      {
         // Valid indexes run from 0 to GetCount() - 1; anything outside returns false without
         // touching the collection.
         if((inx < 0) || (inx >= m_InOuts.GetCount()))
         {
            return false;
         }
         return RenameInOut(m_InOuts[inx].m_name, newname);
      }

      /// <summary>
      /// User removed an IO.
      /// </summary>
      public void RemoveInOut(string name)
      {
         // Removal order: the collection, then every step's use of the name, then the editor's
         // display.
         m_InOuts.Remove(name);
         RemoveInOutNameInSteps(name);
         m_SeqEditor.RemoveInOut(name);
      }

      /// <summary>
      /// Unlike LoadFromFile, this reads steps without the check phase and without setting
      /// m_bLoadingXMLFromFile, so the trigger-in-alias check in LoadSingleStep is skipped; load
      /// errors from the file are passed on to the caller.
      /// </summary>
      public void LoadStepsFromFile(string filename)
      {
         XmlDocument xmlDoc = new XmlDocument();
         xmlDoc.XmlResolver = null;
         xmlDoc.Load(filename);
         bool bLockFailure = false;
         LoadStepsFromXMLSeqDoc(xmlDoc,ref bLockFailure);
      }

      /// <summary>
      /// Loads steps from an XML string; an empty string does nothing, and the lock-failure result
      /// is dropped.
      /// </summary>
      public void LoadSteps(string XMLdata)
      {
         if(XMLdata == "")
         {
            return;
         }
         XmlDocument xmlDoc = new XmlDocument();
         xmlDoc.XmlResolver = null;
         xmlDoc.LoadXml(XMLdata);
         bool bLockFailure = false;
         LoadStepsFromXMLSeqDoc(xmlDoc,ref bLockFailure);
      }


      /// <summary>
      /// Checks every STEP element in document order: each name must be non-empty and unique
      /// ignoring case, and valid nodes are appended to stepsList. Returns false without a message
      /// when there is no STEPS section, and true with an empty list when the section has no STEP
      /// children.
      /// </summary>
      public bool CheckStepsFromXMLSeqDoc(XmlDocument xmlDoc, ref ArrayList stepsList)
      {
         string lastKnownGoodStepName = "";
         bool retVal = true;
         Hashtable myHashTable = new Hashtable();

         try
         {
            XmlNode StepsRoot = xmlDoc.SelectSingleNode("SEQ_PRG/STEPS");
            if(StepsRoot == null)
            {
               myHashTable = null;
               return false;
            }
            XmlNodeList step = xmlDoc.SelectNodes("SEQ_PRG/STEPS/STEP");
      
            if (step != null)
            {
               Int32 stepcount = 0;
               foreach (XmlNode nodeStep in step)
               {
                  stepcount++;
                  // A missing name attribute throws from here before lastKnownGoodStepName is
                  // updated, so the generic catch reports the previous step's name, or the
                  // first-step message if this is the first step.
                  string stepname = nodeStep.Attributes.GetNamedItem(XMLKEY_NAME).Value;
                  // Updated before the empty-name check, so it holds the latest name that was
                  // read, not only names that passed.
                  lastKnownGoodStepName = stepname;
                  if(stepname.Length < 1)
                  {
                     MessageBox.Show(string.Format(Convert.ToString(m_SeqEditor.GetLocalizedText("EmptyStepNameAt","ArchestrA:Sequencer1.aadct")),stepcount), Convert.ToString(m_SeqEditor.GetLocalizedText("ProgramImportError","ArchestrA:Sequencer1.aadct")));
                     retVal = false;
                     break;
                  }
            
                  if (myHashTable.Count > 0) 
                  {
                     if (myHashTable.Contains(stepname.ToLower()))
                     {
                        MessageBox.Show(string.Format(Convert.ToString(m_SeqEditor.GetLocalizedText("DuplicateStepNameAt","ArchestrA:Sequencer1.aadct")),stepname,stepcount), Convert.ToString(m_SeqEditor.GetLocalizedText("ProgramImportError","ArchestrA:Sequencer1.aadct")));
                        retVal = false;
                        break;
                     }
                  }
                  // Keys are lower-cased, so "Step_1" followed by "step_1" is reported as a
                  // duplicate at position 2.
                  myHashTable.Add(stepname.ToLower(), stepname);
                  stepsList.Add(nodeStep);
               }
            }
         }
         catch(XmlException e)
         {
            string titleCaption = Convert.ToString(m_SeqEditor.GetLocalizedText("AAIDE","ArchestrA:Sequencer1.aadct"));
            MessageBox.Show("Syntax error in step program: " + e.Message, titleCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            retVal = false;
         }
         catch(ArgumentException e)
         {
            string titleCaption = Convert.ToString(m_SeqEditor.GetLocalizedText("AAIDE","ArchestrA:Sequencer1.aadct"));
            MessageBox.Show("Syntax error in step program: " + e.Message, titleCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            retVal = false;
         }
         catch
         {
            // Chooses between two localized messages: one naming the last step name read, or one
            // saying the first step is at fault when no name was read at all.
            string messageText = "";
            string titleCaption = Convert.ToString(m_SeqEditor.GetLocalizedText("AAIDE","ArchestrA:Sequencer1.aadct"));
            if(lastKnownGoodStepName.Length > 0)
            {
               messageText = string.Format(Convert.ToString(m_SeqEditor.GetLocalizedText("StepProgramError_LastKnownGoodStep","ArchestrA:Sequencer1.aadct")),lastKnownGoodStepName);
            }
            else
            {
               messageText = Convert.ToString(m_SeqEditor.GetLocalizedText("StepProgramError_ErrorInFirstStep","ArchestrA:Sequencer1.aadct"));
            }
            MessageBox.Show(messageText, titleCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);

            retVal = false;
         }
         finally
         {
            if(myHashTable != null)
            {
               if (myHashTable.Count > 0) 
               {
                  myHashTable.Clear();
                  myHashTable = null; 
               }
            }
         }
         return retVal;
      }

      /// <summary>
      /// Copies the four STEPS attributes into the fields, using "" for any that are missing, and
      /// passes all four to the editor together.
      /// </summary>
      public void LoadProgramParameters(XmlNode steps)
      {
         XmlNode attributenode = steps.Attributes.GetNamedItem(XMLKEY_NAME);
         if(attributenode == null) m_name = ""; else m_name = attributenode.Value.ToString();
         attributenode = steps.Attributes.GetNamedItem(XMLKEY_COMMENT);
         if(attributenode == null) m_comment = ""; else m_comment = attributenode.Value.ToString();
         attributenode = steps.Attributes.GetNamedItem(XMLKEY_INITIALSTEP);
         if(attributenode == null) m_initialstep = ""; else m_initialstep = attributenode.Value.ToString();
         attributenode = steps.Attributes.GetNamedItem(XMLKEY_FINALSTEP);
         if(attributenode == null) m_finalstep = ""; else m_finalstep = attributenode.Value.ToString();
         m_SeqEditor.SetPrgProperties(m_name, m_comment, m_initialstep, m_finalstep);
      }

      /// <summary>
      /// Builds one step from its XML node and adds it to the editor only after its outputs and,
      /// during a locked file load, its triggers have passed. On any failure the steps and the
      /// editor's step views are cleared, the user is told, aliasLockFailure is set and false is
      /// returned. stepName is set right after the name is read so that callers can name the step
      /// if a later line throws.
      /// </summary>
      public bool LoadSingleStep(XmlNode nodeStep, int stepnum, ref bool aliasLockFailure, ref string stepName)
      {
         string stepname = nodeStep.Attributes.GetNamedItem(XMLKEY_NAME).Value;
         stepName = stepname;
         if(stepname.Length < 1)
         {
            MessageBox.Show("Empty step name in step program - steps are not imported", "Error importing step program");
            ClearSteps();
            return false;
         }

         // A missing jumpcondition attribute throws here, and the exception is caught by the
         // caller.
         string jumpcondition = nodeStep.Attributes.GetNamedItem(XMLKEY_JUMP_CONDITION).Value;
         string jmpstepname = "";
         // Compares the first three characters case-sensitively. Example: "000|00:00:00:00|"
         // matches, so no jump target is read and jmpstepname stays ""; "111|00:00:00:00|" does
         // not match, so jumptostepname must be present.
         if(string.Compare(jumpcondition  ,0,CODE_ALWAYS_FALSE,0,3,false) != 0) // "!= 000" means if it has an active trigger
         {
            jmpstepname = nodeStep.Attributes.GetNamedItem(XMLKEY_JUMP_STEPNAME).Value;
         }

         // The final false keeps the step out of the editor until the checks below pass; it still
         // goes into m_Steps through CreateStep, and ClearSteps removes it there on failure.
         Step newstep = CreateStep(Convert.ToString(stepnum), stepname,
               nodeStep.Attributes.GetNamedItem(XMLKEY_STEP_CONDITION).Value,
               jumpcondition, jmpstepname,false); // don't add to list in this function, to separate sensitive outputs imports from unsensitive ones

         // there are step outputs for this particular step in the sequencer file
         string outmessage = "";
         string errOutputStr = "";
         // Reads this step's output entries from its node; with the lock flag set these outputs
         // are checked against the alias list. A non-empty errOutputStr chooses the value-error
         // message, an empty one the name-error message.
         if( newstep.GetXMLOutputValues(nodeStep, m_PrgAliasConfigLockedInParent, ref outmessage, ref errOutputStr) == false)
         {
            if(errOutputStr.Length > 0)
            {
               MessageBox.Show(string.Format(Convert.ToString(m_SeqEditor.GetLocalizedText("OutputValueImportError","ArchestrA:Sequencer1.aadct")), errOutputStr, newstep.m_name, outmessage));
            }
            else
            {
               MessageBox.Show(string.Format(Convert.ToString(m_SeqEditor.GetLocalizedText("OutputNameImportError","ArchestrA:Sequencer1.aadct")), outmessage, newstep.m_name));
            }
            ClearSteps();// totally fails
            m_SeqEditor.ClearSteps();
            m_SeqEditor.ClearAllStepNameComboBoxes();
            m_SeqEditor.ClearProgNameAndComments();
            aliasLockFailure = true;
            return false;
         }
         else // imported aliases and outputs can be sensitive
         {
            // Runs only during LoadFromFile with the alias configuration locked: a jump or step
            // trigger name that is not an existing alias rejects the whole import.
            if (m_bLoadingXMLFromFile && m_PrgAliasConfigLockedInParent)
            {
               // check if trigger is not found in alias list
               string trigname = newstep.GetJumpTrigger();
               if(trigname.Length > 0)
               {
                  if (!(m_InOuts.ContainsKey(trigname)))
                  {
                     MessageBox.Show(string.Format(Convert.ToString(m_SeqEditor.GetLocalizedText("TriggerImportError","ArchestrA:Sequencer1.aadct")), trigname, newstep.m_name, "Jump"), Convert.ToString(m_SeqEditor.GetLocalizedText("ErrorImportingStepProgram","ArchestrA:Sequencer1.aadct")));
                     ClearSteps();// totally fails
                     m_SeqEditor.ClearSteps();
                     m_SeqEditor.ClearAllStepNameComboBoxes();
                     m_SeqEditor.ClearProgNameAndComments();
                     aliasLockFailure = true;
                     return false;
                  }
               }

               trigname = newstep.GetStepTrigger();
               if(trigname.Length > 0)
               {
                  if (!(m_InOuts.ContainsKey(trigname)))
                  {
                     MessageBox.Show(string.Format(Convert.ToString(m_SeqEditor.GetLocalizedText("TriggerImportError","ArchestrA:Sequencer1.aadct")), trigname, newstep.m_name, "Step"), Convert.ToString(m_SeqEditor.GetLocalizedText("ErrorImportingStepProgram","ArchestrA:Sequencer1.aadct")));
                     ClearSteps();// totally fails
                     m_SeqEditor.ClearSteps();
                     m_SeqEditor.ClearAllStepNameComboBoxes();
                     m_SeqEditor.ClearProgNameAndComments();
                     aliasLockFailure = true;
                     return false;
                  }
               }
            }
         }

         // Reached only when all checks passed.
         newstep.AddToList(m_SeqEditor);
         return true;
      }

      /// <summary>
      /// Loads steps from nodes already checked by CheckStepsFromXMLSeqDoc, numbering them 1, 2, 3…
      /// in list order, and stops at the first step LoadSingleStep rejects. The program parameters
      /// are applied before the steps are cleared, so they stay set even if a later step fails.
      /// </summary>
      public void LoadStepsUsingTempArray(XmlDocument xmlDoc, ArrayList stepsTable, ref bool aliasLockFailure)
      {
         string lastKnownGoodStepName = "";
         string thisStepName = "";
         try
         {
            XmlNode StepsRoot = xmlDoc.SelectSingleNode("SEQ_PRG/STEPS");
            if(StepsRoot == null)
            {
               return;
            }

            LoadProgramParameters(StepsRoot);
            ClearSteps();
            XmlNode nodeStep;
            // Increases only after a successful step; since a failure returns at once, each loaded
            // step's number equals its position.
            int stepcount = 1;
            for(int i = 0; i < stepsTable.Count; i++)
            {
               nodeStep = (XmlNode)stepsTable[i];
               thisStepName = ""; // reset
               if(LoadSingleStep(nodeStep, stepcount,ref aliasLockFailure,ref thisStepName))
               {
                  stepcount++;
               }
               else
               {
                  return;
               }

               lastKnownGoodStepName = thisStepName;
            }
         }
         catch(XmlException e)
         {
            string titleCaption = Convert.ToString(m_SeqEditor.GetLocalizedText("AAIDE","ArchestrA:Sequencer1.aadct"));
            MessageBox.Show("Syntax error in step program: " + e.Message, titleCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            ClearSteps();
         }
         catch(ArgumentException e)
         {
            string titleCaption = Convert.ToString(m_SeqEditor.GetLocalizedText("AAIDE","ArchestrA:Sequencer1.aadct"));
            MessageBox.Show("Syntax error in step program: " + e.Message, titleCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            ClearSteps();
         }
         catch
         {
            // Chooses the message from the two names: only the last good name set means the
            // failure came before the next step's name was read; neither set means the first step
            // failed early; otherwise the step whose name had been read when the exception
            // occurred is named.
            string messageText = "";
            string titleCaption = Convert.ToString(m_SeqEditor.GetLocalizedText("AAIDE","ArchestrA:Sequencer1.aadct"));
            if (lastKnownGoodStepName.Length > 0 && thisStepName.Length == 0)
            {
               messageText = string.Format(Convert.ToString(m_SeqEditor.GetLocalizedText("StepProgramError_LastKnownGoodStep","ArchestrA:Sequencer1.aadct")),lastKnownGoodStepName);
            }
            else if(lastKnownGoodStepName.Length == 0 && thisStepName.Length == 0)
            {
               messageText = Convert.ToString(m_SeqEditor.GetLocalizedText("StepProgramError_ErrorInFirstStep","ArchestrA:Sequencer1.aadct"));
            }
            else
            {
               messageText = string.Format(Convert.ToString(m_SeqEditor.GetLocalizedText("StepProgramError_ErrorInStep","ArchestrA:Sequencer1.aadct")),thisStepName);
            }
            MessageBox.Show(messageText, titleCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);

            ClearSteps();
         }
      }

      /// <summary>
      /// Same flow as LoadStepsUsingTempArray, but reads STEP nodes directly from the document
      /// without the empty-name and duplicate checks of CheckStepsFromXMLSeqDoc; LoadSingleStep
      /// still rejects an empty name.
      /// </summary>
      public void LoadStepsFromXMLSeqDoc(XmlDocument xmlDoc, ref bool aliasLockFailure)
      {
         string lastKnownGoodStepName = "";
         string thisStepName = "";
         try
         {
            XmlNode StepsRoot = xmlDoc.SelectSingleNode("SEQ_PRG/STEPS");
            if(StepsRoot == null)
            {
               return;
            }
            LoadProgramParameters(StepsRoot);

            ClearSteps();
            XmlNodeList step = xmlDoc.SelectNodes("SEQ_PRG/STEPS/STEP");
       
            if (step != null)
            {
               Int32 stepcount = 1;
               foreach (XmlNode nodeStep in step)
               {
                  thisStepName = ""; // reset
                  if(LoadSingleStep(nodeStep, stepcount,ref aliasLockFailure,ref thisStepName))
                  {
                     stepcount++;
                  }
                  else
                  {
                     return;
                  }

                  lastKnownGoodStepName = thisStepName;
               }
            }
         }
         catch(XmlException e)
         {
            string titleCaption = Convert.ToString(m_SeqEditor.GetLocalizedText("AAIDE","ArchestrA:Sequencer1.aadct"));
            MessageBox.Show("Syntax error in step program: " + e.Message, titleCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            ClearSteps();
         }
         catch(ArgumentException e)
         {
            string titleCaption = Convert.ToString(m_SeqEditor.GetLocalizedText("AAIDE","ArchestrA:Sequencer1.aadct"));
            MessageBox.Show("Syntax error in step program: " + e.Message, titleCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            ClearSteps();
         }
         catch
         {
            string messageText = "";
            string titleCaption = Convert.ToString(m_SeqEditor.GetLocalizedText("AAIDE","ArchestrA:Sequencer1.aadct"));
            if (lastKnownGoodStepName.Length > 0 && thisStepName.Length == 0)
            {
               messageText = string.Format(Convert.ToString(m_SeqEditor.GetLocalizedText("StepProgramError_LastKnownGoodStep","ArchestrA:Sequencer1.aadct")),lastKnownGoodStepName);
            }
            else if(lastKnownGoodStepName.Length == 0 && thisStepName.Length == 0)
            {
               messageText = Convert.ToString(m_SeqEditor.GetLocalizedText("StepProgramError_ErrorInFirstStep","ArchestrA:Sequencer1.aadct"));
            }
            else
            {
               messageText = string.Format(Convert.ToString(m_SeqEditor.GetLocalizedText("StepProgramError_ErrorInStep","ArchestrA:Sequencer1.aadct")),thisStepName);
            }
            MessageBox.Show(messageText, titleCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);

            ClearSteps();
         }
      }

      /// <summary>
      /// Type codes for the parts of a step condition; the explicit values fix each member's
      /// integer value.
      /// </summary>
      public enum eCondType  {eAlwaysTrue = 0, eAlwaysFalse = 1, eTriggerOnly = 2, eTimerOnly = 3, eTriggerAndTimer = 4, eTriggerOrTimer = 5, eTriggerTimerDelay = 6};
      public enum eTrigType  {eNoTrig = 0, eOnTrue = 1, eOnFalse = 2, eToTrue = 3, eToFalse = 4, eOnChange = 5};
      public enum eTimerType {eNoTimer = 0, eSimple = 1, eRetentive = 2, eNonRetentive = 3, 
                              eCyclicMonth = 4, eCyclicWeek = 5, eCyclicDay = 6, eCyclicHour = 7, eCyclicMinute = 8};
         
      /// <summary>
      /// Creates a step, inserts it into m_Steps and, when bAddToEditor is true, also adds it to
      /// the editor. An empty name gets a generated one. number is a one-based position text that
      /// is turned into a zero-based index, or -1 when no valid position is given.
      /// </summary>
      public Step CreateStep(string number, string name, string stepcondition, string jumpcondition, string jmpstepname, bool bAddToEditor)
      {
         int defaultnumber = m_Steps.Count;

         // Generated names start after the current step count. Example: with 3 steps and "Step_4"
         // already taken, "Step_4" is tried, found, and "Step_5" is used.
         if(name == "")
         {
            do
            {
               defaultnumber++;
               name = STEP_NAME_BODY + defaultnumber.ToString();
            }
            while(m_Steps.StepNameExists(name));
         }
         Step step = new Step(name, stepcondition, jumpcondition,jmpstepname,this);

         if(number == "")
         {
            defaultnumber = -1;
         }
         else
         {
            try
            {
               // A text that is not a number makes Convert.ToInt32 throw, and the catch below
               // turns this into -1.
               defaultnumber = System.Convert.ToInt32(number);
            }
            catch
            {
               defaultnumber = -1;
            }
         }

         // Converts to zero-based: "5" becomes index 4, while "0", negative numbers, "" and
         // unparsable text all become -1.
         if(defaultnumber > 0)
         {
            defaultnumber--;
         }
         else
         {
            defaultnumber = -1;
         }

         m_Steps.Add(step,defaultnumber);
         if(bAddToEditor == true) step.AddToList(m_SeqEditor);
         return step;
      }

      /// <summary>
      /// After removal, every step whose jump target was the removed step's name has it set to ""
      /// by UpdateAllJumpStepNames.
      /// </summary>
      public void Remove(Step s)
      {
         m_Steps.Remove(s);
         m_SeqEditor.RemoveStep(s);
         
         //When a step is deleted check for and clear any step jump names and jump triggers the deleted step is used for
         UpdateAllJumpStepNames( s.m_name, "" );
      }

      /// <summary>
      /// Serializes only the STEPS section into a string; the SEQ_PRG root is created first because
      /// SaveStepsToXMLSeqDoc appends under DocumentElement.
      /// </summary>
      public string SaveSteps()
      {
         XmlDocument xmlDoc = new XmlDocument();
         XmlElement SEQ_PRG = xmlDoc.CreateElement(XMLKEY_SEQ_PRG);
         xmlDoc.AppendChild(SEQ_PRG);
         SaveStepsToXMLSeqDoc(xmlDoc);
         System.IO.StringWriter stringWriter = new System.IO.StringWriter();
         xmlDoc.Save(stringWriter);
         System.Text.StringBuilder xmlStr = new System.Text.StringBuilder();
         xmlStr = stringWriter.GetStringBuilder();
         return xmlStr.ToString();
      }

      /// <summary>
      /// Reuses an existing STEPS element or creates one under the root, writes the program
      /// attributes, then appends one STEP element per step in m_Steps order with its name,
      /// conditions, jump target and output children.
      /// </summary>
      public void SaveStepsToXMLSeqDoc(XmlDocument xmlDoc)
      {
         XmlNode StepsRoot = xmlDoc.SelectSingleNode("SEQ_PRG/STEPS");
         if(StepsRoot == null)
         {
            // create a STEPS tag
            XmlElement Steps = xmlDoc.CreateElement(XMLKEY_STEPPRG_SECTION);
            // DocumentElement must already exist, so callers have to add the SEQ_PRG root before
            // this call.
            StepsRoot = xmlDoc.DocumentElement.AppendChild(Steps);
         }
         XmlAttribute attr = xmlDoc.CreateAttribute(XMLKEY_NAME); attr.Value = m_name; StepsRoot.Attributes.Append(attr);
         attr = xmlDoc.CreateAttribute(XMLKEY_COMMENT); attr.Value = m_comment; StepsRoot.Attributes.Append(attr);
         attr = xmlDoc.CreateAttribute(XMLKEY_INITIALSTEP); attr.Value = m_initialstep; StepsRoot.Attributes.Append(attr);
         attr = xmlDoc.CreateAttribute(XMLKEY_FINALSTEP); attr.Value = m_finalstep; StepsRoot.Attributes.Append(attr);

         int count = 1;
         foreach(Step step in m_Steps)
         {
            XmlElement stepEntry = xmlDoc.CreateElement(XMLKEY_STEP_ENTRY);
            stepEntry.SetAttribute(XMLKEY_NAME, step.m_name);
            stepEntry.SetAttribute(XMLKEY_STEP_CONDITION, step.GetStepCondition());
            stepEntry.SetAttribute(XMLKEY_JUMP_CONDITION, step.GetJumpCondition());
            stepEntry.SetAttribute(XMLKEY_JUMP_STEPNAME, step.m_jumpstepname);
            StepsRoot.AppendChild(stepEntry);
                        
            // Each step writes its own output children under its STEP element.
            step.FillXMLOutputNode(xmlDoc, stepEntry);

            ++count;
         }
      }

      /// <summary>
      /// Each step rewrites its own uses of the alias name; RenameInOut calls this only after the
      /// alias collection accepted the rename.
      /// </summary>
      private void ReplaceInOutNameInSteps(string oldname, string newname)
      {
         foreach(Step step in m_Steps)
         {
            step.ReplaceInOutName(oldname, newname);
         }
      }


      private void RemoveInOutNameInSteps(string name)
      {
         foreach(Step step in m_Steps)
         {
            step.RemoveInOutName(name);
         }
      }

      /// <summary>
      /// For SaveConfiguration to save the IO lists to XML
      /// </summary>
      public string SaveIOConfiguration()
      {
         // Serializes only the ALIASES section, under a freshly created SEQ_PRG root, and returns
         // the XML text.
         XmlDocument xmlDoc = new XmlDocument();
         XmlElement SEQ_PRG = xmlDoc.CreateElement(XMLKEY_SEQ_PRG);
         xmlDoc.AppendChild(SEQ_PRG);

         this.SaveInOutsToXMLSeqDoc(xmlDoc);
         System.IO.StringWriter stringWriter = new System.IO.StringWriter();
         xmlDoc.Save(stringWriter);
         System.Text.StringBuilder xmlStr = new System.Text.StringBuilder();
         xmlStr = stringWriter.GetStringBuilder();
         return xmlStr.ToString();
      }

      public void SaveInOutsToXMLSeqDoc(XmlDocument xmlDoc)
      {
         // Reuses an existing ALIASES element or creates one, then lets the alias collection write
         // its entries under it.
         XmlNode aliasesRoot = xmlDoc.SelectSingleNode("SEQ_PRG/ALIASES");
         if(aliasesRoot == null)
         {
            // create an ALIASES tag
            XmlElement Steps = xmlDoc.CreateElement(XMLKEY_ALIAS_SECTION);
            aliasesRoot = xmlDoc.DocumentElement.AppendChild(Steps);
         }

         this.m_InOuts.SaveToXML(xmlDoc, aliasesRoot);
      }

      /// <summary>
      /// Rebuilds the SETTINGS section from the editor's current values for the four known
      /// settings, in a fixed order.
      /// </summary>
      public void SaveSettingsToXMLSeqDoc(XmlDocument xmlDoc)
      {
         XmlNode SettingsRoot = xmlDoc.SelectSingleNode("SEQ_PRG/SETTINGS");

         if(SettingsRoot == null)
         {
            // create a SETTINGS tag
            XmlElement Settings = xmlDoc.CreateElement(XMLKEY_SETTINGS_SECTION);
            SettingsRoot = xmlDoc.DocumentElement.AppendChild(Settings);
         }

         // RemoveAll drops existing children and attributes, so saving twice into the same
         // document does not leave duplicate setting elements.
         SettingsRoot.RemoveAll(); // to empty the <SETTINGS> section

         this.SaveSetting(XMLKEY_INITIALCOMMAND, SettingsRoot, xmlDoc);
         this.SaveSetting(XMLKEY_HALTONCONDITIONERRORS, SettingsRoot, xmlDoc);          
         this.SaveSetting(XMLKEY_HALTONOUTPUTERRORS, SettingsRoot, xmlDoc);        
         this.SaveSetting(XMLKEY_RESUMEAFTERFAILOVER, SettingsRoot, xmlDoc);
      }

      private void SaveSetting(string settingname, XmlNode SettingsRoot, XmlDocument xmlDoc)
      {
         // The element name is the setting name itself, and its value attribute holds the editor's
         // current value, which LoadSettingsFromXMLSeqDoc reads back.
         XmlElement _setting = xmlDoc.CreateElement(settingname);
         _setting.SetAttribute(XMLKEY_VALUE, m_SeqEditor.GetSetting(settingname));
         SettingsRoot.AppendChild(_setting);
      }

      /// <summary>
      /// This function is used to fill the combobox in ConfigInOuts
      /// </summary>
      public void FillComboBoxWithAliasNames(ComboBox cb)
      {
         m_InOuts.UpdateComboBox(cb);
      }

      /// <summary>
      /// Position-based number comes from the step collection; GetMaxStepNumber is simply the
      /// number of steps.
      /// </summary>
      public int GetStepNumber(Step s)
      {
         return m_Steps.GetStepNumber(s);
      }
      public int GetMaxStepNumber()
      {
         return m_Steps.Count;
      }
      /// <summary>
      /// Updates the attribute of an existing alias, or creates the alias with that attribute; an
      /// empty inout_name goes to CreateInOut, which generates an output name instead.
      /// </summary>
      public void SetIoAttributeName(string inout_name, string attr_name)
      {
         if (m_InOuts.ContainsKey(inout_name))
         {
            m_InOuts[inout_name].m_attr = attr_name;
         }
         else
         {
            CreateInOut(inout_name, attr_name);
         }
      }
 
      private bool ClearInOutList()
      {
         return true;
      }

      /// <summary>
      /// Writes a UTF-8 XML file with the SEQ_PRG root and the selected sections in the order
      /// STEPS, ALIASES, SETTINGS. Loading finds sections by path, so this order does not matter
      /// when reading back.
      /// </summary>
      public void SaveToFile(string filename, bool bSteps, bool bInOuts, bool bSettings)
      {
         XmlDocument xmlDoc = new XmlDocument();

         //Write some info about this xml file
         XmlProcessingInstruction xmlDeclaration = xmlDoc.CreateProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
         // The "xml" processing instruction is added as the document's declaration before the root
         // element.
         xmlDoc.AppendChild(xmlDeclaration);

         XmlElement SEQ_PRG = xmlDoc.CreateElement(XMLKEY_SEQ_PRG);
         xmlDoc.AppendChild(SEQ_PRG);

         if(bSteps == true)
         {
            SaveStepsToXMLSeqDoc(xmlDoc);
         }

         if(bInOuts == true)
         { 
            SaveInOutsToXMLSeqDoc(xmlDoc);  
         }

         if(bSettings == true)
         { 
            SaveSettingsToXMLSeqDoc(xmlDoc);  
         }
    
         //Save the document to the file
         xmlDoc.Save(filename);
      }

      /// <summary>
      /// Clears only the parts whose flags are true; LoadFromFile calls this after its checks have
      /// passed.
      /// </summary>
      public void Clear(bool bStepPrg, bool bInOuts)
      {
         if(bStepPrg == true)
         {
            ClearSteps();
         }
         if(bInOuts == true)
         {
            ClearInOuts();
         }
      }

      /// <summary>
      /// Clear all step data
      /// </summary>
      public void ClearSteps()
      {
         // Clears the model, the editor view and then all alias reference counts, since no step
         // references anything once the steps are gone.
         m_Steps.Clear();
         m_SeqEditor.ClearSteps();
         ClearAllOutputReferenceCounts(); // cap all references in IO chart to 0
      }

      /// <summary>
      /// Clear all configuration data
      /// </summary>
      public void ClearInOuts()
      {
         // After clearing, each step re-reports the aliases it references, so aliases that steps
         // still use are made again through the reference-count methods.
         m_InOuts.Clear();
         m_SeqEditor.ClearInOuts();
         GenerateStepReferencedInOuts(); // display step referenced alias who have been cleared
      }

      /// <summary>
      /// Clear all unreferenced Input/Output aliases, but save the referenced ones to the IO list
      /// </summary>
      public void ClearInOutsUnRef()
      {
         // Aliases that any step still uses stay, with their attribute reset to the default
         // reference; all others are removed. Names are collected first and removed after the
         // loop, because removing inside the indexed loop would shift the indexes being visited.
         ArrayList removelist = new ArrayList();
         int count = m_InOuts.GetCount();
         for (int i = 0; i < count; i++)
         {
            if(m_InOuts[i].m_onexitref !=0 || m_InOuts[i].m_onentryref != 0 || m_InOuts[i].m_inputref !=0)
            {
               m_InOuts[i].m_attr = CODE_DEFAULT_REFERENCE;
            }
            else
            {
               removelist.Add(m_InOuts[i].m_name);
            }
         }
         foreach(object o in removelist)
         {
            m_InOuts.Remove((string)o);
            RemoveInOutNameInSteps((string)o);
            m_SeqEditor.RemoveInOut((string)o);
         }
         // Refreshes the editor's alias list once, after all removals.
         m_InOuts.UpdateEditorInOutList(m_SeqEditor);
      }

      public void ClearConfig()
      {
      }

      /// <summary>
      /// Show what aliases are referenced in each step, on exit outputs, onentry outputs or as inputs in this step's output/output conditions
      /// </summary>
      public void GenerateStepReferencedInOuts()
      {
         // Each step reports its referenced aliases; the Add*ReferenceCount methods create any
         // that do not yet exist.
         foreach(Step step in m_Steps)
         {
            step.GenerateAllReferencedInOuts(); 
         }
      }

      /// <summary>
      /// Counts are reset before each step adds its own again; without the reset, every call would
      /// add to the previous totals. The editor lists are refreshed after all steps are counted.
      /// </summary>
      public void UpdateAllOutputStepReferenceCounts()
      {
         ClearAllOutputReferenceCounts();

         foreach(Step step in m_Steps)
         {
            step.UpdateAllOutputReferenceCounts();
         }
         m_SeqEditor.UpdateOutputReferenceLists();
      }

      public void ClearAllOutputReferenceCounts()
      {
         m_InOuts.ClearReferenceCounts();
      }

      public void UpdateInOutReferenceList()
      {
         m_InOuts.UpdateEditorInOutList(m_SeqEditor);
      }

      /// <summary>
      /// Creates a missing alias with the default reference before counting, so a step can refer to
      /// a name that was never configured. Example: a first on-entry use of "Pump" creates it and
      /// sets its on-entry count to 1.
      /// </summary>
      public void AddOnEntryReferenceCount(string ioname)
      {
         if (m_InOuts.ContainsKey(ioname) == false)
         {
            CreateInOut(ioname);
         }
         m_InOuts[ioname].m_onentryref++;         
      }

      public void AddOnExitReferenceCount(string ioname)
      {
         if (m_InOuts.ContainsKey(ioname) == false)
         {
            CreateInOut(ioname);
         }
         m_InOuts[ioname].m_onexitref++;         
      }

      public void AddInputReferenceCount(string ioname)
      {
         if (m_InOuts.ContainsKey(ioname) == false)
         {
            CreateInOut(ioname);
         }
         m_InOuts[ioname].m_inputref++;
      }
      /// <summary>
      /// These getters index the alias collection directly and do not create missing aliases,
      /// unlike the Add* counters.
      /// </summary>
      public int GetInputRefCount(string ioname)
      {
         return (m_InOuts[ioname].m_inputref);
      }
      public int GetOnEntryRefCount(string ioname)
      {
         return (m_InOuts[ioname].m_onentryref);
      }
      public int GetOnExitRefCount(string ioname)
      {
         return (m_InOuts[ioname].m_onexitref);
      }

      /// <summary>
      /// Each step adds its own rows for the named alias to the given list view.
      /// </summary>
      public void UpdateInOutStepCrossReferences(string ioname, ListView InOutStepCrossReference)
      {
         foreach(Step step in m_Steps)
         {
            step.UpdateInOutStepCrossReferences(ioname, InOutStepCrossReference);
         }
      }

      /// <summary>
      /// Exact, case-sensitive match on the old name; Remove(Step) passes "" as the new name to
      /// clear jumps that pointed to a deleted step. The editor is updated after the model.
      /// </summary>
      public void UpdateAllJumpStepNames(string oldjumpsstepname, string newjumpstepname)
      {
         foreach(Step step in m_Steps)
         {
            if(step.m_jumpstepname == oldjumpsstepname)
               step.m_jumpstepname = newjumpstepname;
         }
         m_SeqEditor.UpdateAllJumpStepNames(oldjumpsstepname, newjumpstepname);
      }

      /// <summary>
      /// Equal indexes do nothing. After the move, the editor's step alias display is resynced,
      /// since step positions changed.
      /// </summary>
      public void MoveStep(int target_index, int source_index, SequencerEditor seqeditor)
      {
         if(target_index == source_index) return;

         m_Steps.MovePosition(target_index, source_index, seqeditor);
         seqeditor.SyncAllStepInOuts();
      }

      public void MoveInOut(int target_index, int source_index, SequencerEditor seqeditor)
      {
         if(target_index == source_index) return;

         // Only the alias order changes; steps that reference the alias are not touched.
         m_InOuts.MovePosition(target_index, source_index, seqeditor);

         // only move alias itself, not steps referencing this alias
      }

      /// <summary>
      /// Sets only the fields; unlike LoadProgramParameters, it does not push the values to the
      /// editor.
      /// </summary>
      public void SetPrgProperties(string name, string comment, string initialstep, string finalstep)
      {
         m_name = name;
         m_comment = comment;
         m_initialstep = initialstep;
         m_finalstep = finalstep;
      }

 
      //---------------------------------------------
      /// <summary>
      ///  validate codes taken from EQNode Editor
      /// </summary>
      public bool IsValidTriggerCode(char triggercode)
      {
         // Accepts the five trigger codes exactly as cased; operator codes such as 'A' or 'D'
         // return false.
         if (  (triggercode==CODE_TRIGGER_ONTRUE) || 
               (triggercode==CODE_TRIGGER_ONFALSE) || 
               (triggercode==CODE_TRIGGER_TOTRUE) || 
               (triggercode==CODE_TRIGGER_TOFALSE) || 
               (triggercode==CODE_TRIGGER_ONCHANGE) )
         {
            return true;
         }

         return false;
      }

      /// <summary>
      ///  validate codes taken from EQNode Editor
      /// </summary>
      public bool IsValidTimerCode(char timercode)
      {
         // Accepts the eight timer codes; the lowercase 'd' (cyclic day) is valid, while the
         // uppercase 'D' delay operator is not.
         if (  (timercode==CODE_SIMPLE_TIMER) || 
               (timercode==CODE_RETENTIVE_TIMER)   || 
               (timercode==CODE_NONRETENTIVE_TIMER)   || 
               (timercode==CODE_CYCLICMONTH_TIMER)   || 
               (timercode==CODE_CYCLICWEEK_TIMER) || 
               (timercode==CODE_CYCLICDAY_TIMER) || 
               (timercode==CODE_CYCLICHOUR_TIMER) || 
               (timercode==CODE_CYCLICMINUTE_TIMER) )
         {
            return true;
         }

         return false;
      }

      /// <summary>
      /// Stops at the first step that reports the alias as an input; false when no step does,
      /// including when there are no steps.
      /// </summary>
      public bool IsReferencedAsInput(string aliasname)
      {
         foreach(Step step in m_Steps)
         {
            if(step.IsReferencedAsInput(aliasname)) return true;
         }
         return false;
      }

      /// <summary>
      /// Same early-stopping search as IsReferencedAsInput, but asks each step about output use.
      /// </summary>
      public bool IsReferencedAsOutput(string aliasname)
      {
         foreach(Step step in m_Steps)
         {
            if(step.IsReferencedAsOutput(aliasname)) return true;
         }
         return false;
      }

      #endregion
   }
}
