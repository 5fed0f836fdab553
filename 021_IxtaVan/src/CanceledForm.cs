using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace IxtaVan
{
    /// <summary>
    /// Tells the user that the setup was canceled.
    /// </summary>
    public class CanceledForm : Form
    {
        public CanceledForm(Hashtable _state)
        {
            Text = _state[StateConstants.MAINPRODUCTNAME] as string ?? "Setup";
            ClientSize = new Size(360, 100);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = MinimizeBox = false;
            Label message = new Label { Location = new Point(12, 12), Size = new Size(336, 40),
                Text = "The setup was canceled before it finished. Run it again to install the product." };
            Button ok = new Button { Location = new Point(264, 64), Size = new Size(84, 26), Text = "OK", DialogResult = DialogResult.OK };
            Controls.AddRange(new Control[] { message, ok });
            AcceptButton = ok;
        }
    }
}
