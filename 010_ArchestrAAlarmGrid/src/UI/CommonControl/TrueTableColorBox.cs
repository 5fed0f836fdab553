/*
 * Shows a colour swatch that the user can change by clicking it. An inner panel holds the colour,
 * and an outer panel draws a white frame around it. Both panels share the same click and hover
 * handlers, so clicking or hovering anywhere on the swatch acts the same way. Clicking opens a
 * ColorDialog that starts on the current colour, and the chosen colour is written back to the
 * inner panel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace ArchestrA.AlarmGrid.UI.CommonControl
{
    // Inherits the UserControl class to receive theme support 
    internal class TrueTableColorBox : UserControl
    {
        private Panel pnlOuterBox;
        private Panel pnlInnerBox;
        private IContainer components = null;

        #region Public constructors
        public TrueTableColorBox()
        {
            InitializeComponent();
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Gets/Sets the color to be displayed in the control
        /// </summary>
        public Color BackColor
        {
            get
            {
                // Reads and writes the inner panel's colour rather than the control's own
                // background, so the outer frame keeps its hover colours.
                return this.pnlInnerBox.BackColor;
            }
            set
            {
                this.pnlInnerBox.BackColor = value;
            }
        }
        #endregion

        /// <summary>
        /// The dialog starts on the current colour, so closing it without picking a new one leaves
        /// the swatch as it was.
        /// </summary>
        private void pnlInnerBox_Click(object sender, EventArgs e)
        {
            //Launch the ColorDialog and get the selected color
            ColorDialog colorDialog = new ColorDialog();
            colorDialog.Color = this.pnlInnerBox.BackColor;
            colorDialog.ShowDialog(this);
            Color userSlctdClr = colorDialog.Color;
            this.pnlInnerBox.BackColor = userSlctdClr;
        }

        private void pnlInnerBox_MouseEnter(object sender, EventArgs e)
        {
            // The outer frame turns lavender while the pointer is over the swatch; leaving
            // restores white.
            Color color = Color.FromArgb(173,173,209);
            pnlOuterBox.BackColor = color;
        }

        private void pnlInnerBox_MouseLeave(object sender, EventArgs e)
        {
            pnlOuterBox.BackColor = Color.White;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// A 36x22 bordered outer panel holds a 32x18 inner panel placed at (1,1), which leaves a
        /// thin white frame.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlOuterBox = new Panel();
            this.pnlInnerBox = new Panel();
            this.pnlOuterBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlOuterBox
            // 
            this.pnlOuterBox.BackColor = Color.White;
            this.pnlOuterBox.BorderStyle = BorderStyle.FixedSingle;
            this.pnlOuterBox.Controls.Add(this.pnlInnerBox);
            this.pnlOuterBox.Location = new Point(0, 0);
            this.pnlOuterBox.Name = "pnlOuterBox";
            this.pnlOuterBox.Size = new Size(36, 22);
            this.pnlOuterBox.TabIndex = 3;
            this.pnlOuterBox.MouseLeave += new EventHandler(this.pnlInnerBox_MouseLeave);
            this.pnlOuterBox.Click += new EventHandler(this.pnlInnerBox_Click);
            this.pnlOuterBox.MouseEnter += new EventHandler(this.pnlInnerBox_MouseEnter);
            // 
            // pnlInnerBox
            // 
            this.pnlInnerBox.BackColor = Color.Black;
            this.pnlInnerBox.Location = new Point(1, 1);
            this.pnlInnerBox.Name = "pnlInnerBox";
            this.pnlInnerBox.Size = new Size(32, 18);
            this.pnlInnerBox.TabIndex = 2;
            this.pnlInnerBox.MouseLeave += new EventHandler(this.pnlInnerBox_MouseLeave);
            this.pnlInnerBox.Click += new EventHandler(this.pnlInnerBox_Click);
            this.pnlInnerBox.MouseEnter += new EventHandler(this.pnlInnerBox_MouseEnter);
            // 
            // TrueTableColorBox
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.pnlOuterBox);
            this.Name = "TrueTableColorBox";
            this.Size = new Size(36, 22);
            this.pnlOuterBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }

    }
}
