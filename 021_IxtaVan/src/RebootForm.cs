using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace IxtaVan
{
    /// <summary>
    /// Asks whether to restart the computer now to finish the setup: OK restarts now, Cancel later.
    /// </summary>
    public class RebootForm : Form
    {
        public Button RebootFormRebootNow;
        public Button RebootFormRebootLater;
        public TextBox textBox2;

        public RebootForm(Hashtable _state)
        {
            Text = _state[StateConstants.MAINPRODUCTNAME] as string ?? "Setup";
            ClientSize = new Size(400, 140);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = MinimizeBox = false;
            textBox2 = new TextBox { Location = new Point(12, 12), Size = new Size(376, 70), Multiline = true, ReadOnly = true, BorderStyle = BorderStyle.None, TabStop = false,
                Text = "The computer must be restarted to finish the setup. Restart now?" };
            RebootFormRebootNow = new Button { Location = new Point(196, 100), Size = new Size(92, 26), Text = "Restart now", DialogResult = DialogResult.OK };
            RebootFormRebootLater = new Button { Location = new Point(296, 100), Size = new Size(92, 26), Text = "Restart later", DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { textBox2, RebootFormRebootNow, RebootFormRebootLater });
            AcceptButton = RebootFormRebootNow;
            CancelButton = RebootFormRebootLater;
        }
    }
}
