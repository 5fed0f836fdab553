using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using SequencerEditor;

namespace ArchestraEditorFramework
{
  /// <summary>
  /// In-place editor for the output list: column 0 is a 1-based row ID, column 1 the alias, column
  /// 2 the value. unusedAliases has to be assigned before an alias edit begins, because StartEdit
  /// and ShowNewAliasInEditMode read from it.
  /// </summary>
  public class OutputsListView : aaListView
  {
    public System.Collections.Hashtable allAliases;								// used to hold all alias tags 
    public System.Collections.Hashtable unusedAliases;							// used to hold all alias tags not already used
    public System.Collections.Hashtable allAliasesLC;								// used to hold all lower case alias tags
    private System.Windows.Forms.ComboBox m_cbAlias;
    private System.Windows.Forms.ComboBox m_cbValue;
    private bool m_bCancelEditAlias	= false;					// used to ignore change
    private bool m_bCancelEditOutputValue	= false;					// used to ignore change
    private bool m_bEditValue = false;
    private bool m_bEditAlias = false;
    private SequencerEditor.SequencerEditor m_SeqEditor;

    public OutputsListView(System.Collections.Hashtable totalAliases, System.Collections.Hashtable totalAliasesLC, SequencerEditor.SequencerEditor editor)
    {
      m_SeqEditor = editor;
      allAliases   = totalAliases;
      allAliasesLC = totalAliasesLC;

      m_cbAlias = new System.Windows.Forms.ComboBox();
      m_cbValue = new System.Windows.Forms.ComboBox();
      this.Controls.AddRange(new System.Windows.Forms.Control[] {m_cbAlias, m_cbValue});
        
      // setup Alias ControlEdit
      m_cbAlias.AllowDrop = true;											// must be able to drag/drop alias
      m_cbAlias.DropDownStyle = ComboBoxStyle.DropDownList;
      m_cbAlias.MaxDropDownItems = 8;
      m_cbAlias.Sorted = true;

      m_cbAlias.LostFocus += new System.EventHandler(this.cbAlias_LostFocus);		// should it cause an update?
      m_cbAlias.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cbAlias_KeyPress);	// <enter> or <esc>
      m_cbAlias.Hide();

      // setup IntialValue ControlEdit
      m_cbValue.AllowDrop = true;											// must be able to drag/drop alias
      m_cbValue.MaxDropDownItems = 8;
      m_cbValue.Sorted = true;

      // The value drop-down lists every alias key once, at construction, so aliases added to
      // allAliases later never show up in it.
      object[] objAliases = new object[allAliases.Count];
      IDictionaryEnumerator aliaseEnum = allAliases.GetEnumerator();
      for (int nItem = 0; aliaseEnum.MoveNext(); ++ nItem)
      {																												// populate two combo column	
        objAliases[nItem] = aliaseEnum.Key.ToString();
      }
      m_cbValue.Items.AddRange(objAliases);
  
      m_cbValue.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.m_cbValue_KeyPress);		// <enter> or <esc>
      m_cbValue.LostFocus += new System.EventHandler(this.m_cbValue_LostFocus);		// should it cause an update?
      m_cbValue.Hide();
    }

    #region Handling Alias Edit
    /// <summary>
    /// Runs only while the combo is visible, which keeps a second completion from running when
    /// Enter hides the box and LostFocus follows.
    /// </summary>
    void AliasEditComplete()
    {
      if( m_cbAlias.Visible == true)
      {
        Logger.LogTrace( "AliasEditComplete");
        m_bEditAlias = false;
        // Throws if nothing is selected in the combo; StartEdit always selects the current alias,
        // so an index is set.
        string strNewAlias = m_cbAlias.Items[ m_cbAlias.SelectedIndex].ToString();
        string strOldAlias = this.SelectedItems[0].SubItems[1].Text;
        Logger.LogTrace( String.Format( "New value {0}, old value {1}", strNewAlias, strOldAlias));
        if( strNewAlias != strOldAlias)
        {
          RepositionItems( this.SelectedItems[0].Index, strNewAlias);
        }
      }
    }

    /// <summary>
    /// The alias editor is a fixed drop-down list of unused aliases plus the current one, so only
    /// those can be chosen. The value editor is free text and is checked when editing ends.
    /// </summary>
    protected override void StartEdit(String sText)
    {
      if ( m_ColEdit == (int)ColumnIndex.Alias)					// in column, must be 
      {
        String strOldAlias = this.SelectedItems[0].SubItems[1].Text;
        m_bEditAlias = true;												// remember that we stsrted to edit 
        m_cbAlias.Items.Clear();										// remove all
        object[] objAliases = new object[unusedAliases.Count];
        IDictionaryEnumerator aliaseEnum = unusedAliases.GetEnumerator();
        for (int nItem = 0; aliaseEnum.MoveNext(); ++ nItem)
        {																												// populate two combo column	
          objAliases[nItem] = aliaseEnum.Value.ToString();
        }
        m_cbAlias.Items.AddRange(objAliases);
        // The current alias is not in unusedAliases, so it is added here so that it can be
        // selected and so that choosing it means no change.
        m_cbAlias.Items.Add( strOldAlias);									// add existing alias to get it pixel perfect centered
        m_cbAlias.Size     = m_sizeEdit;										// new size
        m_cbAlias.Location = m_ptEditOrigin;								// underneeth old text
        m_cbAlias.SelectedIndex = m_cbAlias.Items.IndexOf( strOldAlias);// position to selected alias
        m_cbAlias.Show();																// display it
        m_cbAlias.Focus();															// must have the focus
      }
      else
        if ( m_ColEdit == (int)ColumnIndex.Value )					// in column, must be 
        {
          m_bEditValue = true;												// remember that we stsrted to edit 
          m_cbValue.Size     = m_sizeEdit;									// new size
          m_cbValue.Location = m_ptEditOrigin;							// underneeth old text
          m_cbValue.Text = this.SelectedItems[0].SubItems[2].Text;			// populate with current value
          m_cbValue.Show();																// display it
          m_cbValue.Focus();															// must have the focus
        }
    }

    /// <summary>
    /// After Escape, the cancel flag makes this discard the edit and then clear itself, so the next
    /// focus loss behaves normally again.
    /// </summary>
    private void cbAlias_LostFocus(object sender, System.EventArgs e)
    {
      if(! m_bCancelEditAlias)
      {
        Logger.LogTrace( "cbAlias_LostFocus - Update");
        if( m_bEditAlias == true)
        {
          AliasEditComplete();							// there have been changes in the alias
        }
        m_cbAlias.Hide();
      }
      else
      {
        Logger.LogTrace( "cbAlias_LostFocus - Cancel");
        m_bCancelEditAlias = false;					// reset indication
        m_bEditAlias = false;
      }
    }

    public void cbAlias_KeyPress(object sender, KeyPressEventArgs e)
    {
      // Escape only hides the box and sets the flag; the LostFocus that follows resets the editing
      // state without applying anything.
      if(e.KeyChar == 0x1b)									// <esc>, update or cancel?
      {
        Logger.LogTrace( "cbAlias_KeyPress - Escape key");
        m_bCancelEditAlias = true;					// remember
        m_cbAlias.Hide();
      }
      else
        if(e.KeyChar == 0x0d)								// <enter>, move selected item
        {
          m_bCancelEditAlias = false;					// remember
          if( m_bEditAlias == true)
          {
            AliasEditComplete();						// there have been changes in the alias
          }
          m_cbAlias.Hide();
        }
    }

    public int AliasPosInEditMode()
    {
      // returns the location of the item that is currently edited 
      // in case of editing alias values, -1 otherwise
      if( m_bEditAlias)
        return this.SelectedItems[0].Index;
      return -1;
    }

    /// <summary>
    /// Reports the alias chosen in the combo while an alias edit is in progress. Otherwise it gives
    /// the row's current alias and returns false.
    /// </summary>
    public bool NewAliasSpecified( out string strNewAlias)
    {
      // returns true if new text is entered
      strNewAlias = this.SelectedItems[0].SubItems[1].Text;
      if( m_bEditAlias)
      {
        strNewAlias = m_cbAlias.Items[ m_cbAlias.SelectedIndex].ToString();
        if( strNewAlias != this.SelectedItems[0].SubItems[1].Text)
        {
          return true;
        }
      }
      return false;
    }
    public void SelectNewAlias(String strText)
    {
      if( m_bEditAlias == false)
        return;
      m_cbAlias.SelectedIndex = m_cbAlias.Items.IndexOf( strText);
    }
    /// <summary>
    /// Reopens the alias editor on row nItem with strAlias chosen. The box is placed using the
    /// widths of the first columns, so its left edge is right only while the list is not scrolled
    /// sideways.
    /// </summary>
    public void ShowNewAliasInEditMode( int nItem, string strAlias)
    {
      //Sets the combo box location and text to be at the appropriate cell and displays it
      m_cbAlias.Items.Clear();										// remove all
      object[] objAliases = new object[unusedAliases.Count+1];
      IDictionaryEnumerator aliaseEnum = unusedAliases.GetEnumerator();
      int i;
      for (i = 0; aliaseEnum.MoveNext(); ++ i)
        objAliases[i] = aliaseEnum.Value.ToString();
      // The extra slot holds strAlias, because an alias in use is not in unusedAliases.
      objAliases[i] = strAlias;
      m_cbAlias.Items.AddRange(objAliases);

      ListViewItem itemCurrent = this.Items[nItem];
      m_bEditAlias = true;
      m_cbAlias.Size = new Size(this.Columns[1].Width, itemCurrent.Bounds.Height);
      m_cbAlias.Location = new Point(this.Columns[0].Width, itemCurrent.Bounds.Y);
      m_cbAlias.SelectedIndex = m_cbAlias.Items.IndexOf( strAlias);
      m_cbAlias.Show();
      m_cbAlias.Focus();
    }

    public int OutputPosInEditMode()
    {
      // returns the location of the item that is currently edited 
      // in case of editing output values, -1 otherwise
      if( m_bEditValue)
        return this.SelectedItems[0].Index;
      return -1;
    }

    public void OutputSpecified(out string strValue)
    {
      strValue = this.SelectedItems[0].SubItems[2].Text;
      if( m_bEditValue)
      {
        strValue = m_cbValue.Text;
      }
    }
    /// <summary>
    /// Reopens the value editor with strText, so a rejected or pending value can be shown again for
    /// correction.
    /// </summary>
    public void RestoreOutputValueInEditMode( int nItem, string strText)
    {
      ListViewItem itemCurrent = this.Items[nItem];
      m_bEditValue = true;
      m_cbValue.Size = new Size(this.Columns[2].Width, itemCurrent.Bounds.Height);
      m_cbValue.Location = new Point(this.Columns[1].Width+this.Columns[0].Width, itemCurrent.Bounds.Y);
      m_cbValue.Text = strText;
      m_cbValue.Show();
      m_cbValue.Focus();
    }
  
    private void RepositionItems( int nItemToChange, string newAlias)
    {
      ListViewItem itemToChange = Items[nItemToChange];
      string oldAlias = itemToChange.SubItems[(int)ColumnIndex.Alias].Text;			// get old alias value
      // allAliases maps alias name to its position, and the rows are kept in that order. Both
      // casts throw if either alias is missing from the table.
      int    newAliasPos = (int)allAliases[newAlias];														// get alias position in eth column
      int    oldAliasPos = (int)allAliases[oldAlias];														// do the same for old alias
      int    maxAliasPos = allAliases.Count-1;																		// max. alias position
      int    nNewItem = nItemToChange;																						// default = 

      // A row that is already first or last and whose new alias sorts to that same end cannot
      // move, so the list is left untouched.
      if( (newAliasPos >= maxAliasPos && nItemToChange == Items.Count -1) ||
        (newAliasPos == 0            && nItemToChange == 0) )							// if the new alias yieled in the last one an
      {                                                                       // on avery was positiond on tha last line
        nNewItem = nItemToChange;															// not possible to move item down so
      }
      else
      {
        Items.Remove( itemToChange);                 					// remove current item
        int nItemToBeInserted = 0;															// find position to 
        // Scans the remaining rows for the first whose alias position is greater than the new one
        // and inserts before it. If none is greater, the loop ends at Items.Count and the row is
        // appended.
        for (nItemToBeInserted = 0; nItemToBeInserted < Items.Count; nItemToBeInserted++)
        {
          ListViewItem curItem = Items[nItemToBeInserted];
          string iItemAlias = curItem.SubItems[(int)ColumnIndex.Alias].Text;
          int    iAliasPos = (int)allAliases[iItemAlias];										// get alias position in eth column
          if( iAliasPos > newAliasPos)													        // find the one which is greater then the new one
          {
            break;                                                        // stop looking here
          }
        }
        
        itemToChange.SubItems[0].Text = string.Format( "{0}",nItemToBeInserted+1);	// change ID
        Items.Insert( nItemToBeInserted, itemToChange);																// insert in osrted list

        // now update all ID's after new position
        for (int iItem = 0; iItem < Items.Count; iItem++)															// loop through all items
        {
          ListViewItem curItem = Items[iItem];
          curItem.SubItems[0].Text = string.Format( "{0}", iItem+1);											// initialize ID sequentially
        }
        nNewItem = nItemToBeInserted;
      }
      // The alias text changes only after the insert position is found, so the search compares
      // positions and never reads this row's own text.
      itemToChange.SubItems[(int)ColumnIndex.Alias].Text = newAlias;         // update to new one
      
      // unusedAliases is keyed by alias position with the name as value, unlike allAliases. Add
      // throws if the old position is already present.
      unusedAliases.Add( oldAliasPos, oldAlias);                      // make old one unused

      unusedAliases.Remove( newAliasPos);                             // apparently in use

      // Selection is moved only when the row changed index; a row that stayed keeps its selection.
      if( nItemToChange != nNewItem)                                  // item has moved
      {
        Items[nNewItem].Selected = true; 														// select new item
        Items[nNewItem].Focused = true;
        Items[nNewItem].EnsureVisible();
      }
    }
    #endregion

    #region Handling InitValue Edit
    private void m_cbValue_LostFocus(object sender, System.EventArgs e)
    {
      if(! m_bCancelEditOutputValue)
      {
        Logger.LogTrace( "cbValue_LostFocus - Update");
        if( m_bEditValue)
        {
          ValueEditComplete();							// there have been changes in the value
        }
        m_cbValue.Hide();
      }
      else
      {
        Logger.LogTrace( "cbValue_LostFocus - Cancel");
        m_bCancelEditOutputValue = false;					// reset indication
        m_bEditValue = false;
      }
    }

    public void m_cbValue_KeyPress(object sender, KeyPressEventArgs e)
    {
      if(e.KeyChar == 0x1b)			// <esc>, update or cancel?
      {
        Logger.LogTrace( "cbValue_KeyPress - Escape key");
        m_bCancelEditOutputValue = true;					// remember
        m_cbValue.Hide();
      }
      else
        if(e.KeyChar == 0x0d)								// <enter>, move selected item
        {
          m_bCancelEditOutputValue = false;					// remember
          if( m_bEditValue)
          {
            ValueEditComplete();						// there have been changes in the Value
          }
          m_cbValue.Hide();
        }
    }
    /// <summary>
    /// Checking visibility stops Enter followed by LostFocus from validating twice. Unchanged text
    /// is never validated.
    /// </summary>
    private void ValueEditComplete()					// update single value
    {
      if( m_cbValue.Visible == true)
      {
        Logger.LogTrace( "ValueEditComplete");
        m_bEditValue = false;
        string strNewVal = m_cbValue.Text;
        string strOldVal = this.SelectedItems[0].SubItems[(int)ColumnIndex.Value].Text;
        Logger.LogTrace( String.Format( "New value {0}, old value {1}", strNewVal, strOldVal));
        if( strNewVal != strOldVal)
        {
          ValidateNewValue( strNewVal);
        }
      }
    }
    bool ValidateNewValue( string strNewVal)
    {
      // The trimmed text is what gets stored for quoted strings, true/false and numbers, so
      // surrounding spaces never reach the cell.
      strNewVal = strNewVal.Trim();
      if( strNewVal.Length == 0)
      {
        this.SelectedItems[0].SubItems[(int)ColumnIndex.Value].Text = "";
        // empty value is OK
        return true;
      }
      // Alias matching ignores case. The cell gets the spelling stored in allAliasesLC, so "MYTAG"
      // and "mytag" end up with the same text.
      if( allAliasesLC.ContainsKey( strNewVal.ToLower()) == true)   // check if it is alias
      {                                                             // yes it is
        this.SelectedItems[0].SubItems[(int)ColumnIndex.Value].Text = allAliasesLC[strNewVal.ToLower()].ToString(); // use uniform case replacement
        return true;
      }
      // A single character cannot be a quoted string or true/false, but it can still pass as a
      // number below.
      if( strNewVal.Length >= 2)	              // could be quoted string or true/false
      {
        // Only the first and last characters are checked; quotes inside the string are not
        // examined.
        if( strNewVal[0]=='"' && strNewVal[strNewVal.Length-1]=='"')
        {                                           // valid string
          this.SelectedItems[0].SubItems[(int)ColumnIndex.Value].Text = strNewVal;
          return true;
        }
        if( String.Compare( strNewVal, "true",true) == 0)
        {
          this.SelectedItems[0].SubItems[(int)ColumnIndex.Value].Text = strNewVal;
          return true;
        }
        if( String.Compare( strNewVal, "false",true) == 0)
        {
          this.SelectedItems[0].SubItems[(int)ColumnIndex.Value].Text = strNewVal;
          return true;
        }
      }
      bool bIsNoNumber = false;
      try
      {
        Convert.ToDouble( strNewVal);
      }
      catch( System.OverflowException)
      {
        bIsNoNumber = true;
      }
      catch( System.FormatException)
      {
        bIsNoNumber = true;
      }
      catch( System.ArgumentException)
      {
        bIsNoNumber = true;
      }
      catch( System.Exception)
      {
        bIsNoNumber = true;
      }
      if( bIsNoNumber == false)
      {
        this.SelectedItems[0].SubItems[(int)ColumnIndex.Value].Text = strNewVal;
        return true;
      }
      // An invalid value leaves the cell unchanged and shows a warning; the false return is the
      // only other sign of it.
      String strErrorMsg = string.Format(
        Convert.ToString(
          m_SeqEditor.GetLocalizedText( "InvalidOutputValue", "ArchestrA:Sequencer1.aadct")), 
        strNewVal);

      MessageBox.Show( strErrorMsg, "ArchestrA IDE", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
      return false;
    }
    #endregion
  }
}
