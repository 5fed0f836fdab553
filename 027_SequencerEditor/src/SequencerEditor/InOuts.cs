/*
 * Keeps the program's aliases (InOut objects), each with a name, an attribute string and three
 * reference counters. InOutManager indexes them two ways: a Hashtable keyed by the upper-cased
 * name for case-insensitive lookup, and an ArrayList of names in display order. The int indexer
 * turns a position into a name and then into the object, so Add, Remove and RenameInOut each
 * update both structures together. After a reorder or rename, the manager pushes names back to the
 * editor, its pin chart or a ComboBox by walking positions 0 to count-1. SaveToXML writes aliases
 * in that same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace SequencerEditor
{
	public class InOut
	{
		public string m_name;
		public string m_attr;
		/// <summary>
		/// Counters start at zero here and are reset together by InOutManager.ClearReferenceCounts.
		/// </summary>
		public int m_inputref;
		public int m_onentryref;
		public int m_onexitref;

        // Constructor
		public InOut(string name, string attr,
            SequencerProgram seqprg, SequencerEditor SeqEditor)
		{
			this.m_name = name;
			this.m_attr = attr;
			this.m_inputref = 0;
			this.m_onentryref = 0;
			this.m_onexitref = 0;

			// Constructing an InOut has side effects: it adds itself to the program's alias list
			// and appends itself to the editor.
			seqprg.m_InOuts.Add( this );
			SeqEditor.AppendInOut( this );
		}

        public void SaveToXML(XmlDocument xmlDoc, XmlNode AliasRoot)
        {
            // Only name and attr are written; the reference counters are not persisted.
            XmlElement xmlRow = xmlDoc.CreateElement("ALIAS");

            xmlRow.SetAttribute("name", m_name);
            xmlRow.SetAttribute("attr", m_attr);

            AliasRoot.AppendChild(xmlRow);
        }
	}

	public class InOutManager
	{
		/// <summary>
		/// Maps the upper-cased alias name to its InOut, which gives case-insensitive lookup.
		/// </summary>
		private Hashtable m_InOuts;
		/// <summary>
		/// Holds names in their original case and in display order; position i here is row i in the
		/// editor.
		/// </summary>
		private ArrayList m_InOutKeyPos;

		public InOutManager()
		{
			m_InOuts = new Hashtable( );
			m_InOutKeyPos = new ArrayList();
		}
		public void Clear()
		{
			m_InOuts.Clear( );
			m_InOutKeyPos.Clear( );
		}

        public void ClearReferenceCounts()
        {
            foreach (InOut io in m_InOuts.Values)
            {
                io.m_onentryref = 0;
                io.m_onexitref = 0;
                io.m_inputref = 0;
            }
        }
		public void Add(InOut io )
		{
			// The duplicate check ignores case, so adding "valve1" when "Valve1" exists is
			// silently skipped.
			if( ContainsKey( io.m_name ) ) return;
			m_InOuts.Add(io.m_name.ToUpper(), io );
			m_InOutKeyPos.Add(io.m_name );
		}

        // RETURNS the position index of the removed entry.
        // return -1 if there is no index (name not found)
		public int Remove( string name )
		{
            string _tmp = name.ToUpper();

            if (m_InOuts.ContainsKey(_tmp))
            {
                // The stored casing is needed because IndexOf on the position list is
                // case-sensitive; for example, Remove("valve1") finds the entry stored as
                // "Valve1".
                string oldName = this[_tmp].m_name;
                m_InOuts.Remove(_tmp);

                int rowIndex = m_InOutKeyPos.IndexOf(oldName);

                if (rowIndex >= 0)
                {
                    m_InOutKeyPos.RemoveAt(rowIndex);
                }

                // The returned position lets the caller delete the matching editor row.
                return rowIndex;
            }

            return -1;
		}

        /// <summary>
        /// Only the order list changes, not the Hashtable. The source is removed before the insert,
        /// so target_index counts positions after removal: moving 0 to 2 in [A,B,C,D] gives
        /// [B,C,D], then [B,C,A,D]. The pin chart, IO list and step outputs are refreshed
        /// afterwards.
        /// </summary>
        public void MovePosition(int target_index, int source_index, SequencerEditor seqeditor)
        {
            string oldname = this[source_index].m_name;

            m_InOutKeyPos.RemoveAt(source_index);
            m_InOutKeyPos.Insert(target_index, oldname);
            UpdateOutputColumnNames(seqeditor);

            // Update IO Mapping List
            UpdateEditorInOutList(seqeditor);

            seqeditor.SyncAllStepInOuts();
        }

		public bool ContainsKey( string name )
		{
			return m_InOuts.ContainsKey( name.ToUpper() );
		}

		public bool RenameInOut( string oldname , string newname,
            SequencerEditor seqeditor)
        {
            // A default text that ValidateName may replace through the ref parameter; it is shown
            // in the warning.
            string _emsg = "error message";

            if (seqeditor.ValidateName(newname, ref _emsg) == false)
            {
                MessageBox.Show(
                    "Invalid alias name: '" + newname + 
                    "'\n" + _emsg, 
                    "Alias validation",
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Exclamation);

                return false;
            }

            // When the names differ only in case, the upper-cased Hashtable key stays the same, so
            // only the stored name and the position list entry change.
            if (String.Compare(oldname, newname, true) == 0)
            {
                //The new Name is only different in charaters' case.
                if (ContainsKey(oldname))
                {
                    InOut io = this[oldname];
                    string name = io.m_name;

                    int rowIndex = m_InOutKeyPos.IndexOf(name);

                    if (rowIndex >= 0)
                    {
                        io.m_name = newname;
                        m_InOutKeyPos[rowIndex] = newname;
                        seqeditor.AddOrUpdateAliasNameAt(rowIndex, newname);
                        return true;
                    }
                }
                // Reached when oldname is unknown or has no position in the order list.
                MessageBox.Show("Cannot rename alias name!", "Internal Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            else
            {
                // The new name must not exist under any casing. The entry is re-keyed by removing
                // the old upper-cased key and adding the new one.
                if (ContainsKey(oldname) && !ContainsKey(newname))
                {
                    InOut io = this[oldname];
                    string storedName = io.m_name;

                    m_InOuts.Remove(oldname.ToUpper());
                    io.m_name = newname;
                    m_InOuts.Add(newname.ToUpper(), io);

                    int rowIndex = m_InOutKeyPos.IndexOf(storedName);

                    if (rowIndex >= 0)
                    {
                        m_InOutKeyPos[rowIndex] = newname;
                    }

                    seqeditor.AddOrUpdateAliasNameAt(rowIndex, newname);
                    return true;
                }
                else
                {
                    string msg = String.Format("Invalid alias name '{0}'\nThe name must be unique.",
                        newname);
                    MessageBox.Show(msg, "Alias validation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
        }

		/// <summary>
		/// Lookup ignores case; an unknown name gives null, because that is what Hashtable returns
		/// for a missing key.
		/// </summary>
		public InOut this[string name]
		{
			get 
			{ 
				return (InOut)m_InOuts[name.ToUpper()];
			}
		}

	    /// <summary>
	    /// Out-of-range positions return null instead of throwing.
	    /// </summary>
	    public InOut this[int inx]
	    {
		    get 
		    {
                if (inx >= 0 && inx < this.m_InOutKeyPos.Count)
                {
			        return (InOut)m_InOuts[ m_InOutKeyPos[inx].ToString().ToUpper() ];
                }
                else
                {
                    return null;
                }
		    }
	    }

        /// <summary>
        /// The editor list, alias names and pin-chart columns are each refreshed position by
        /// position, so they follow the order in m_InOutKeyPos.
        /// </summary>
        public void UpdateEditorInOutList(SequencerEditor SeqEditor)
        {
            int icnt = this.m_InOutKeyPos.Count;
            for (int i = 0; i < icnt; i++)
            {
                SeqEditor.UpdateInOutListAt(i, this[i]);
            }
        }

        public void UpdateEditor(SequencerEditor SeqEditor)
        {
            int icnt = this.m_InOutKeyPos.Count;
            for (int i = 0; i < icnt; i++)
            {
                SeqEditor.AddOrUpdateAliasNameAt(i, this[i].m_name);
            }
        }

		public void UpdateOutputColumnNames( SequencerEditor SeqEditor )
		{
			int icnt = this.m_InOutKeyPos.Count;
			for( int i = 0; i < icnt; i ++ )
			{
                SeqEditor.m_SeqPinChart.AddOrUpdateAliasNameAt(i, this[i].m_name);
			}
		}

        public void UpdateComboBox(ComboBox cb)
        {
            cb.Items.Clear();
            int icnt = this.m_InOutKeyPos.Count;
            for (int i = 0; i < icnt; i++)
            {
                cb.Items.Add(this[i].m_name);
            }
        }

		public int GetCount()
		{
			return this.m_InOutKeyPos.Count;
		}

        public void SaveToXML(XmlDocument xmlDoc, XmlNode AliasRoot)
        {
            // Aliases are saved in display order, so reloading in file order keeps the same
            // positions.
            int icnt = this.m_InOutKeyPos.Count;
            for (int i = 0; i < icnt; i++)
            {
                InOut inout = (InOut)this[i];
                inout.SaveToXML(xmlDoc, AliasRoot);
            }
        }
	}
}
