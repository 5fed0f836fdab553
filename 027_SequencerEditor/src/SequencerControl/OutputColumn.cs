/*
 * Builds and manages the output alias columns of a pin chart. Each OutputColumn adds an "Entry"
 * and an "Exit" column to the chart's OutputList, plus an editable header TextBox in the header
 * panel, and then registers itself in the chart's m_OutputColumns. Renaming happens when the
 * header box loses focus: that path checks locks, asks for confirmation and then commits through
 * the step program and the chart. OutputColumnCollection holds the columns in display order and
 * drops duplicate names on append. StepNameEditBox is a TextBox that carries an index, which
 * starts at -1.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing ;

namespace SequencerControl
{
    public class OutputColumn
    {
        private PinChart m_pinchart;
        private  string	m_name ;
        public  TextBox m_outname ;
        private bool m_bSelected;
        private ColumnHeader m_entryCH;
        private ColumnHeader m_exitCH;

        public OutputColumn( Int32 inx, string	name, PinChart pc)
        {
            m_pinchart = pc;
            m_entryCH = pc.OutputList.Columns.Add("Entry", 50, HorizontalAlignment.Center);
            m_exitCH = pc.OutputList.Columns.Add("Exit", 50, HorizontalAlignment.Center);
            m_outname = new System.Windows.Forms.TextBox();
            m_outname.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            m_outname.BackColor = System.Drawing.Color.LightYellow ;
            // The position uses the collection count before this column is added, so the third
            // column (count 2) sits at x=200 and is named "Col2".
            m_outname.Location = new System.Drawing.Point(pc.m_OutputColumns.Count*100, 0);
            m_outname.Name = "Col" + pc.m_OutputColumns.Count.ToString() ;
            // The height equals the list's Y offset, so the box fills the strip above the list.
            m_outname.Size = new System.Drawing.Size(100, pc.OutputList.Location.Y );
            m_outname.TabIndex = 27;
            m_outname.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            m_outname.Text = name;
            m_name = name;
            m_outname.GotFocus +=new EventHandler(outname_GotFocus);
            m_outname.LostFocus +=new EventHandler(outname_LostFocus);

            // Alias names cannot be edited while the alias configuration is locked.
            m_outname.Enabled = !pc.m_SeqEditor.IsAliasConfigLocked();

            pc.OutputListHeaderPanel.Controls.Add(m_outname);

            // With inx -1, the collection's Add silently ignores a name that already exists. An
            // unchanged count reveals this, and the list columns and header box added above are
            // taken out again.
            int countBefore = pc.m_OutputColumns.Count;
            pc.m_OutputColumns.Add(inx, this);
            if (pc.m_OutputColumns.Count == countBefore)
            {
                pc.OutputList.Columns.Remove(m_entryCH);
                pc.OutputList.Columns.Remove(m_exitCH);
                pc.OutputListHeaderPanel.Controls.Remove(m_outname);
                return;
            }
            // The full sync is skipped while XML is loading from file.
            if(!pc.m_SeqPrg.m_bLoadingXMLFromFile)
            {
                pc.SyncAllStepsToAliases();
            }
        }

        public void Remove()
        {
            m_pinchart.OutputList.Columns.Remove(m_entryCH);
            m_pinchart.OutputList.Columns.Remove(m_exitCH);
            m_pinchart.OutputListHeaderPanel.Controls.Remove(m_outname);
            // This removes every collection entry whose current text matches the stored name.
            m_pinchart.m_OutputColumns.Remove(m_name);
        }
        public void Move(int x, int width)
        {
            m_outname.Left = x;
            m_outname.Width = width;
        }
        /// <summary>
        /// The getter reads the live text, which differs from m_name while an edit is uncommitted.
        /// The setter updates both, so the next focus loss does not treat the change as a rename.
        /// </summary>
        public string Name
        {
            get { return m_outname.Text; }  
            set { m_outname.Text = value; m_name = value;  }
        }
        /// <summary>
        /// Focusing the box makes this the only selected column.
        /// </summary>
        private void outname_GotFocus(object sender, EventArgs e)
        {
            //Deselect all columns
            foreach(OutputColumn col in m_pinchart.m_OutputColumns)
            {
                col.Select(false);
            }
            Select(true);
        }
        private void outname_LostFocus(object sender, EventArgs e)
        {
            // Native alias name changed
            if(m_name != m_outname.Text)
            {
                // A locked step program blocks a rename only when the old name is referenced by
                // steps. The box then reverts to the stored name.
                if (m_pinchart.m_SeqEditor.IsStepPrgLocked())
                {
                    if (m_pinchart.m_SeqPrg.IsReferencedAsInput(m_name) || 
                        m_pinchart.m_SeqPrg.IsReferencedAsOutput(m_name))
                    {
                        MessageBox.Show("Cannot rename alias!\nStep program is locked and alias is referenced by steps.", "ArchestrA IDE", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        m_outname.Text = m_name;
                        return;
                    }
                }                    
 
               // Answering No restores the old text without renaming.
               if (DialogResult.No == MessageBox.Show("Are you sure you want to rename the selected alias?", "ArchestrA IDE", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                {
                    m_outname.Text = m_name;
                    return;
                }

                string oldname = m_name;

                // m_name changes only after RenameInOut succeeds. On failure the text reverts.
                if (m_pinchart.m_SeqPrg.RenameInOut(m_name, m_outname.Text))
                {
                    m_pinchart.RenameAlias(oldname, m_outname.Text);                       
                    m_name = m_outname.Text;
                }
                else
                    m_outname.Text = m_name;
 
            }
            // The selection is refreshed only when the method does not return early. The reverting
            // branches above leave the selection as it was.
            foreach (OutputColumn col in m_pinchart.m_OutputColumns)
            {
                col.Select(false);
            }

            Select(true);
        }
        /// <summary>
        /// Selecting enables the delete button. Deselecting does not disable it.
        /// </summary>
        public void Select(bool bSel)
        {
            if(bSel)
            {
                m_outname.BackColor = m_pinchart.m_SelColumnColor;
                m_bSelected = true;
                m_pinchart.m_SeqEditor.EnableDeleteOutputBtn(true);
            }
            else
            {
                m_outname.BackColor = m_pinchart.m_DeselColumnColor;
                m_bSelected = false;
            }
        }
        public  bool IsSelected()
        {
            return m_bSelected;
        }
    }
    /// <summary>
    /// Keeps the output columns in positional order, and the index-based helpers below address them
    /// through InnerList.
    /// </summary>
    public class OutputColumnCollection : System.Collections.CollectionBase
    {
        public OutputColumnCollection()
        {}
        public void Add(Int32 inx, OutputColumn outcol)
        {
            // The value -1 means append, with a duplicate-name check. Any other index inserts at
            // that position without checking names.
            if (inx == -1)
            {
                //Look for a column with the same name
                foreach(OutputColumn outexist in List)
                {
                    if (outexist.Name == outcol.Name)
                    {
                        return;//Already exists; do not add another one
                    }
                }

                List.Add(outcol);
                return;
            }
            List.Insert(inx, outcol);
        }
        public void Remove(string name)
        {
            bool found;

            // The scan restarts after each removal, because changing the list ends the foreach.
            // Every column with a matching name is removed.
            do
            {
                found = false;

                foreach(OutputColumn outexist in List)
                {
                    if (outexist.Name == name)
                    {
                        List.Remove(outexist);
                        found = true;
                        break;
                    }
                }
            } while(found == true)  ;
        }
        /// <summary>
        /// This sets both the text and the stored name, so no rename prompt follows.
        /// </summary>
        public void SetNameAt(int inx, string name)
        {
            ((OutputColumn)(InnerList[inx])).Name = name;
        }
        public void EditNameAt(int inx)
        {
            ((OutputColumn)(InnerList[inx])).m_outname.Focus();
        }
        public void SetSelectAt(int inx)
        {
            // Only the upper bound is checked here.
            if(inx < Count)
            {
                ((OutputColumn)(InnerList[inx])).Select(true);
            }
        }
    }
    /// <summary>
    /// A TextBox that holds an index, -1 until it is set.
    /// </summary>
    public class StepNameEditBox : System.Windows.Forms.TextBox
    {
        private int m_inx;
        public StepNameEditBox()
        {
            m_inx = -1;
        }
        public int inx
        {
            get { return m_inx; }
            set { m_inx = value; }
        }
    }
}
