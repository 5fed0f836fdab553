using System;
using System.Windows.Forms;
using System.ComponentModel;
using ArchestrA.AlarmGrid.Common.Util;
using ArchestrA.AlarmGrid.UI.Shared.Util;

namespace ArchestrA.AlarmGrid.UI.CommonControl
{
    /// <summary>
    /// Text box control used by the Alarm Grid
    /// </summary>
    internal class TextBoxControl : TextBox
    {
        #region "Constructor/Destructor"
        /// <summary>
        /// Default constructor of textbox control
        /// </summary>
        public TextBoxControl()
        {
            InitializeComponent();
            // Unranged until SetRange is called; input type keeps its default of TEXT.
            m_branged = false;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region "Methods"

        /// <summary>
        /// Custom created constructor of TextBoxControl
        /// </summary>
        /// <param name="type"> Input type of textbox control</param>
        public TextBoxControl(Input_Type type)
        {
            InitializeComponent();
            m_InputType = type;
            m_branged = false;
        }

        /// <summary>
        /// Sets the character range of textbox input.
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        public void SetRange(int min, int max)
        {
            // A range of 0..0 is still applied because this flag, not the values, enables the
            // checks.
            m_branged = true;
            m_Max = max;
            m_Min = min;
        }

        /// <summary>
        /// Handles a key press event of the text box control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBoxControl_KeyPress(object sender, KeyPressEventArgs e)
        {
            //only accept number input.
            if (m_InputType == Input_Type.INT)
            {
                // Marking the key handled drops the character, but pasted text bypasses this
                // filter and is caught only by validation.
                if (!IsNumber(e.KeyChar))
                {
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Checks if text box control's char input is a number.
        /// </summary>
        /// <param name="keyChar"></param>
        /// <returns></returns>
        private bool IsNumber(char keyChar)
        {
            //only accept number input.
            bool bret = Char.IsNumber(keyChar) || keyChar == (char)8;
            // Signs are allowed only when the range can hold them: min 5 admits '+', max -1 admits
            // '-', and -10..10 admits both. A sign anywhere but first is left for parsing to
            // reject.
            if (m_branged && m_InputType == Input_Type.INT)
            {
                //the number may have leading '+'/'-' sign
                //the number may have leading '-' sign
                if (m_Min > 0) bret = bret || keyChar == '+';
                if (m_Max < 0 || m_Min < 0) bret = bret || keyChar == '-';
                if (m_Min < 0 && m_Max > 0) bret = (bret || keyChar == '-') || keyChar == '+';
            }
            return bret;
        }

        /// <summary>
        /// Validates the edit box of text.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBoxControl_Validating(object sender, CancelEventArgs e)
        {
            // Without SetRange neither mode validates, so an unranged INT box only filters
            // keystrokes.
            if (m_InputType == Input_Type.TEXT && m_branged)
            {
                int input_length = this.Text.Length;
                // In TEXT mode the range limits character count, not value; for example
                // SetRange(1, 10) rejects "" and any 11-character entry.
                if (input_length < m_Min)
                {
                    MessageUtil.DisplayErrorMessage(
                        StringUtil.GetErrorMessage("Error_Larger", "String Length", m_Min.ToString()));
                    // Cancelling keeps focus in the box until the input is corrected.
                    e.Cancel = true;
                }                
                if (input_length > m_Max)
                {
                    MessageUtil.DisplayErrorMessage(
                        StringUtil.GetErrorMessage("Error_Less", "Value", m_Max.ToString()));
                    e.Cancel = true;
                }
            }
            else if (m_InputType == Input_Type.INT && m_branged)
            {
                try
                {
                    // Empty text fails the parse and gets the integer error, so a ranged INT box
                    // cannot be left blank; leading '+' or '-' typed through the key filter parses
                    // here.
                    int input = int.Parse(Text);
                    // Both bounds are checked independently, so if min is greater than max every
                    // value is rejected, with one or two messages.
                    if (input > m_Max)
                    {
                        MessageUtil.DisplayErrorMessage(
                            StringUtil.GetErrorMessage("Error_Less", "Value", m_Max.ToString()));
                        e.Cancel = true;
                    }
                    if (input < m_Min)
                    {
                        MessageUtil.DisplayErrorMessage(
                            StringUtil.GetErrorMessage("Error_Larger", "Value", m_Min.ToString()));
                        e.Cancel = true;
                    }
                }
                catch (FormatException)
                {
                    MessageUtil.DisplayErrorMessage(
                        StringUtil.GetErrorMessage("Error_Integer", "Value"));
                    e.Cancel = true;
                }
                catch (OverflowException)
                {
                    MessageUtil.DisplayErrorMessage(
                        StringUtil.GetErrorMessage("Error_Integer_Overflow", "Value"));
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Wires up the event handlers of the control.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.KeyPress += new KeyPressEventHandler(this.TextBoxControl_KeyPress);
            this.Validating += new CancelEventHandler(this.TextBoxControl_Validating);
            this.ResumeLayout(false);
        }
        #endregion

        #region "Member variables"

        /// <summary>
        /// Designer container object
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Defines the possible input types for the text box control.
        /// </summary>
        public enum Input_Type : int
        {
            TEXT,
            INT
        }

        private Input_Type m_InputType;

        /// <summary>
        /// InputType to retrieve and set for text box control
        /// </summary>
        public Input_Type InputType
        {
            get { return m_InputType; }
            set { m_InputType = value; }
        }
        /// <summary>
        /// Maximum allowed length or value of input
        /// </summary>
        private int m_Max;//maximum of input
        /// <summary>
        /// Minimum allowed length or value of input
        /// </summary>
        private int m_Min;//minimum of input
        /// <summary>
        /// Bool flag that indicates if range is set
        /// </summary>
        private bool m_branged;
        #endregion
    }//class TextBoxControl
}//namespace ArchestrA.AlarmGrid.UI.CommonControl
