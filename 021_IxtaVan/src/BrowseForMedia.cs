using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace IxtaVan
{
    /// <summary>
    /// Asks for the installation medium of a product or prerequisite: finds it on a mounted medium
    /// (by volume label, when one is given, and by the file sought), or lets the user browse to
    /// its folder. A folder is accepted when it holds the file (below ExeRelativePath) and, when a
    /// package to validate is named, that package has the expected product or upgrade code and a
    /// version in range.
    /// </summary>
    public class BrowseForMedia : Form
    {
        private const string NOCODE = "{00000000-0000-0000-0000-000000000000}";
        private BrowseForMediaArgs Args;
        private TextBox PathText;
        private Label Prompt;
        private Button BrowseButton;
        private Button OKButton;
        private Button CancelButton2;
        private string retPath;

        public BrowseForMedia(BrowseForMediaArgs args)
        {
            Args = args;
            Text = args.MainProductName ?? args.ProductName;
            ClientSize = new Size(460, 130);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            Prompt = new Label { Location = new Point(12, 12), Size = new Size(436, 36),
                Text = "Insert the medium of " + args.ProductName + ", or browse to the folder that holds " + args.SearchFileName + "." };
            PathText = new TextBox { Location = new Point(12, 54), Size = new Size(340, 20), Text = args.DestinationFolder ?? "" };
            BrowseButton = new Button { Location = new Point(360, 52), Size = new Size(88, 24), Text = "Browse..." };
            OKButton = new Button { Location = new Point(272, 94), Size = new Size(84, 24), Text = "OK" };
            CancelButton2 = new Button { Location = new Point(364, 94), Size = new Size(84, 24), Text = "Cancel", DialogResult = DialogResult.Cancel };
            BrowseButton.Click += BrowseButton_Click;
            OKButton.Click += OKButton_Click;
            Controls.AddRange(new Control[] { Prompt, PathText, BrowseButton, OKButton, CancelButton2 });
            AcceptButton = OKButton;
            CancelButton = CancelButton2;
        }

        /// <summary>The full path of the file found on the medium.</summary>
        public string RetPath
        {
            get { return retPath; }
        }

        /// <summary>Looks on the mounted media first; asks the user only when none has it.</summary>
        public DialogResult InternalShowDialog(IWin32Window owner)
        {
            if (CheckCD())
                return DialogResult.OK;
            return ShowDialog(owner);
        }

        /// <summary>True when a mounted medium (with the volume label, if given) holds the file.</summary>
        public bool CheckCD()
        {
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                try
                {
                    if (!drive.IsReady)
                        continue;
                    if (!string.IsNullOrEmpty(Args.CdVolumeLabel) && string.Compare(drive.VolumeLabel, Args.CdVolumeLabel, StringComparison.OrdinalIgnoreCase) != 0)
                        continue;
                    if (Accept(drive.RootDirectory.FullName))
                        return true;
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
            return false;
        }

        /// <summary>Takes the folder as the medium when it holds the file; records it in the state.</summary>
        private bool Accept(string folder)
        {
            string relative = (Args.ExeRelativePath ?? "").Replace('\\', Path.DirectorySeparatorChar);
            string file = Path.Combine(Path.Combine(folder, relative), (Args.SearchFileName ?? "").Replace('\\', Path.DirectorySeparatorChar));
            if (string.IsNullOrEmpty(Args.SearchFileName) || !File.Exists(file))
                return false;
            if (!string.IsNullOrEmpty(Args.ValidateMsi))
            {
                string package = Path.Combine(Path.GetDirectoryName(file), Args.ValidateMsi);
                CDMSIReader reader = new CDMSIReader(package);
                if (Args.ProductCode != NOCODE && string.Compare(reader.CDProductCode, Args.ProductCode, StringComparison.OrdinalIgnoreCase) != 0
                    && (Args.UpgradeCode == NOCODE || string.Compare(reader.CDUpgradeCode, Args.UpgradeCode, StringComparison.OrdinalIgnoreCase) != 0))
                    return false;
                if (!string.IsNullOrEmpty(Args.MinVersion) && new CompareVersionStrings(reader.CDVersion, Args.MinVersion, 4).Comparison() < 0)
                    return false;
                if (!string.IsNullOrEmpty(Args.MaxVersion) && new CompareVersionStrings(reader.CDVersion, Args.MaxVersion, 4).Comparison() > 0)
                    return false;
            }
            retPath = file;
            if (Args.StateInfo != null)
                Args.StateInfo[StateConstants.INSTALLFILESDIRECTORYPATH] = folder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            Trace.WriteLine("Media for " + Args.ProductName + " found at " + file, TraceEventType.Information.ToString());
            return true;
        }

        private void BrowseButton_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog fbd = new FolderBrowserDialog())
            {
                fbd.SelectedPath = PathText.Text;
                if (fbd.ShowDialog(this) == DialogResult.OK)
                    PathText.Text = fbd.SelectedPath;
            }
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            if (Accept(PathText.Text))
            {
                DialogResult = DialogResult.OK;
                return;
            }
            MessageBox.Show(this, Args.SearchFileName + " of " + Args.ProductName + " is not in " + PathText.Text + ".", Text,
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
