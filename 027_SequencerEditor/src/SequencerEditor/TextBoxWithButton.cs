/*
 * A user control that pairs an edit field with a small browse button. Assigning Text fills the
 * field and records that value as the original. Enter or Escape, in the field's key-down, key-up
 * or key-press handlers, raises the control's own Leave event, and Escape first restores the
 * original text. The field losing focus to anything but the button also raises Leave, and a button
 * click raises Browse. On message 0x000F the control lays the two children out again from its
 * current size.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

namespace SequencerEditor
{
	public delegate void BrowseEvent();

	public class TextBoxWithButton : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.TextBox m_edtTextBox;
        private Button m_btnMore;
		private System.ComponentModel.IContainer components;
		public event BrowseEvent Browse;
		private string m_OriginalText;

        public TextBoxWithButton()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Make the background color of the button image transparent
			Bitmap bmp = (Bitmap)imageList1.Images[0];	
			Color backColor = bmp.GetPixel(0,0);
			bmp.MakeTransparent(backColor);
		
			// Add event handler for key pressed event 
			m_edtTextBox.KeyDown  += new  KeyEventHandler(m_edtTextBox_KeyDown);
			m_edtTextBox.KeyUp    += new KeyEventHandler(m_edtTextBox_KeyUp);
			m_edtTextBox.Leave    += new EventHandler(m_edtTextBox_Leave);
            m_edtTextBox.KeyPress += new KeyPressEventHandler(m_edtTextBox_KeyPress);
			m_btnMore.Click       +=new EventHandler(m_btnMore_Click);
		}

		public void SetFocusToEditField()
		{
			m_edtTextBox.Focus();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TextBoxWithButton));
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.m_edtTextBox = new System.Windows.Forms.TextBox();
			this.m_btnMore = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.White;
			// 
			// m_edtTextBox
			// 
			this.m_edtTextBox.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_edtTextBox.Location = new System.Drawing.Point(0, 0);
			this.m_edtTextBox.Name = "m_edtTextBox";
			this.m_edtTextBox.Size = new System.Drawing.Size(80, 20);
			this.m_edtTextBox.TabIndex = 0;
			this.m_edtTextBox.Text = "";
			// 
			// m_btnMore
			// 
			this.m_btnMore.BackColor = System.Drawing.SystemColors.Control;
			this.m_btnMore.Dock = System.Windows.Forms.DockStyle.Right;
			this.m_btnMore.ImageIndex = 0;
			this.m_btnMore.ImageList = this.imageList1;
			this.m_btnMore.Location = new System.Drawing.Point(80, 0);
			this.m_btnMore.Name = "m_btnMore";
			this.m_btnMore.Size = new System.Drawing.Size(32, 20);
			this.m_btnMore.TabIndex = 1;
			// 
			// TextBoxWithButton
			// 
			this.Controls.Add(this.m_btnMore);
			this.Controls.Add(this.m_edtTextBox);
			this.Name = "TextBoxWithButton";
			this.Size = new System.Drawing.Size(112, 20);
			this.ResumeLayout(false);

		}
		#endregion
	

		protected override void WndProc(ref Message m)
		{
			if( m.Msg == 0x000F )
			{				
				Point location = new Point(0,0);
				// Lays out by hand from this control's own size, so docking from
				// InitializeComponent is overridden each time this message arrives.
				m_edtTextBox.Location = location;			
				m_edtTextBox.Height   = Height;
				m_edtTextBox.Text     =  Text;
				
				// For example, Width 112 gives a field 91 wide and a 20-wide button at X 92; Width
				// 30 or less hides the button and the field fills the whole width.
				if (Width > 30)
				{			
					m_edtTextBox.Width = Width - 21;
					location.X = Width - 20;
					m_btnMore.Location = location;
					m_btnMore.Width     = 20;
					m_btnMore.Height    = Height;
					m_btnMore.Visible   = true;
				}
				else
				{
					m_edtTextBox.Width = Width;
					m_btnMore.Visible   = false;
				}		
			}
			base.WndProc( ref m );
		}

		// Determine if the key is the return key
		public bool IsAppliedEndKeyCode(Keys KeyCode)
		{
			if( KeyCode == Keys.Return  || KeyCode == Keys.Return)
			{
				return true;
			}
			else
			{
				return false;
			}					
		}

		// Determine if the key is one of the following:
		// escape key
		public bool IsCancelEndKeyCode(Keys KeyCode)
		{
			if( KeyCode == Keys.Escape )
			{
				return true;
			}
			else
			{
				return false;
			}					
		}

		// Apply change made by user if enter key is pressed
        bool bProcessKeyPressed = false;
		/// <summary>
		/// bProcessKeyPressed carries state from KeyDown: it is true only when the last key-down
		/// was Keys.ProcessKey.
		/// </summary>
		private void m_edtTextBox_KeyUp(object sender, KeyEventArgs e)
		{
			if( IsAppliedEndKeyCode(e.KeyCode) )
			{
                // When that flag is set, the Return key-up clears it and returns at once, raising
                // neither Leave nor KeyUp.
                if (!bProcessKeyPressed)
                {

                    OnLeave(e);
                }
                else
                {
                    bProcessKeyPressed = false;
                    return;
                }
			}
			if( IsCancelEndKeyCode(e.KeyCode) )
			{
				// Escape puts back the value last assigned through Text before Leave is raised.
				m_edtTextBox.Text = m_OriginalText;
				OnLeave(e);
			}
			OnKeyUp(e);
		}

		// Apply change made by user if enter key is pressed
		private void m_edtTextBox_KeyDown(object sender, KeyEventArgs e)
		{
            if (e.KeyCode == Keys.ProcessKey)
            {
                bProcessKeyPressed = true;
            }
            else
            {
                bProcessKeyPressed = false;
            }
			if(IsAppliedEndKeyCode(e.KeyCode))
			{
				OnLeave(e);
			}
			if( IsCancelEndKeyCode(e.KeyCode) )
			{
				m_edtTextBox.Text = m_OriginalText;
				OnLeave(e);
			}
			OnKeyDown(e);
		}
		
		// Apply change made by user when the edit field loses focus
		private void m_edtTextBox_Leave(object sender, EventArgs e)
		{
			// When focus moves to the browse button, Leave is not raised, so pressing the button
			// does not also end the edit.
			if(!m_btnMore.Focused)
			{
				OnLeave(e);
			}	
		}

		// Determine if user pressed the enter key or the escape key.  Enter
		// applies the change made by user.  Escape restores the original value.
		private void m_edtTextBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			if( e.KeyChar == 13 )
			{
				OnLeave(e);
			}
			if( e.KeyChar == 27 )
			{
				m_edtTextBox.Text = m_OriginalText;
				OnLeave(e);
			}
			OnKeyPress(e);
		}

        public override string Text 
		{
			get 
			{
				return m_edtTextBox.Text;
			}
			set 
			{
				m_edtTextBox.Text = value;
				// The stored copy is what Escape restores, so typing in the field never changes
				// it.
				m_OriginalText = value;
			}
		}

		// Event handle for event BrowseClicked
		private void m_btnMore_Click(object sender, EventArgs e)
		{
			// Browse takes no arguments; with no subscribers, a click does nothing.
			if( Browse != null )
			{
				Browse();
			}
		}
	}
}
