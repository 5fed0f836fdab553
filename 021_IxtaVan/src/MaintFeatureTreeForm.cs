using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace IxtaVan
{
    /// <summary>
    /// The feature tree window of a maintenance run (Modify): the product's features with their
    /// installed states; a feature checked that is not installed goes into FEATURENODESADDED, an
    /// installed one unchecked into FEATURENODESREMOVED. With no change, or nothing left checked,
    /// NoFeaturesChangedMaint says so and the page stays. Skipped for a repair or removal.
    /// </summary>
    public class MaintFeatureTreeForm : Form
    {
        private Hashtable props;
        private PictureBox WWStripPic;
        private TriStateTreeView FeatureTree;

        public MaintFeatureTreeForm(Hashtable _props)
        {
            props = _props;
            if (!Helper.DoingModify(props))
            {
                props[StateConstants.SKIPTHISFORM] = 1;
                return;
            }
            Name = "MaintFeatureTreeForm";
            Text = (props[StateConstants.LOCALIZECLASS] as LocalizedStrings).LocalizedFormTitle;
            ClientSize = new Size(500, 380);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ControlBox = false;
            WWStripPic = new PictureBox { Location = new Point(0, 0), Size = new Size(500, 58) };
            FeatureTree = new TriStateTreeView { Location = new Point(12, 96), Size = new Size(476, 236), ShowPlusMinus = false };
            Button back = new Button { Text = "< &Back", Location = new Point(251, 345), Size = new Size(75, 23) };
            Button next = new Button { Text = "&Next >", Location = new Point(332, 345), Size = new Size(75, 23) };
            Button cancel = new Button { Text = "Cancel", Location = new Point(413, 345), Size = new Size(75, 23), DialogResult = DialogResult.Cancel };
            back.Click += MaintFeatureTreeFormBack_Click;
            next.Click += MaintFeatureTreeFormNext_Click;
            cancel.Click += MaintFeatureTreeFormCancel_Click;
            FeatureTree.AfterCheck += FeatureTree_AfterCheck;
            Controls.Add(WWStripPic);
            Controls.Add(new Label { Text = "Check the features to keep or add; clear a feature to remove it.", Location = new Point(12, 70), Size = new Size(476, 20) });
            Controls.Add(FeatureTree);
            Controls.Add(back);
            Controls.Add(next);
            Controls.Add(cancel);
            AcceptButton = next;
            CancelButton = cancel;
            Load += MaintFeatureTreeForm_Load;
        }

        private void MaintFeatureTreeForm_Load(object sender, EventArgs e)
        {
            try
            {
                WWStripPic.Image = CommonUtil.LoadImageFromPath(@"External\Branding\518x58 Galleto Strip.bmp");
            }
            catch (FileNotFoundException fnf)
            {
                Trace.WriteLine("MaintFeatureTreeForm: Branding file " + fnf.Message + " not found", TraceEventType.Warning.ToString());
            }
            // A feature goes under its parent's node when the parent is in the tree.
            foreach (FeatureNode fn in props[StateConstants.LISTFEATURENODES] as FeatureCollection)
            {
                if (fn.MSIProdGuid == null || fn.ContainsFeatureState(FeatureNode.FeatureStates.HiddenInUI))
                    continue;
                TreeNode[] parent = fn.FeatureParent == null ? new TreeNode[0] : FeatureTree.Nodes.Find(fn.FeatureParent, true);
                TreeNode node = (parent.Length > 0 ? parent[0].Nodes : FeatureTree.Nodes).Add(fn.FeatureName, fn.FeatureTitle);
                node.Tag = fn;
                node.ImageIndex = node.SelectedImageIndex = (int)(Installed(fn) ? TriStateTreeView.CheckBoxStates.Checked : TriStateTreeView.CheckBoxStates.Unchecked);
            }
            FeatureTree.ExpandAll();
        }

        /// <summary>A sub-feature cleared leaves its installed parents checked, unless the user clears them.</summary>
        private void FeatureTree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            for (TreeNode parent = e.Node.Parent; parent != null; parent = parent.Parent)
                if (parent.ImageIndex == (int)TriStateTreeView.CheckBoxStates.Unchecked && Installed(parent.Tag as FeatureNode))
                    parent.ImageIndex = parent.SelectedImageIndex = (int)TriStateTreeView.CheckBoxStates.Checked;
        }

        private static bool Installed(FeatureNode fn)
        {
            return MsiForInstall.IsFeatureInstalled(fn.MSIProdGuid, fn.FeatureName) == WW.MSI.InstallState.Local;
        }

        /// <summary>Adds the changes below these nodes; gives whether any node stays checked.</summary>
        private bool Changes(TreeNodeCollection nodes, FeatureCollection added, FeatureCollection removed)
        {
            bool any = false;
            foreach (TreeNode node in nodes)
            {
                FeatureNode fn = node.Tag as FeatureNode;
                bool check = node.ImageIndex != (int)TriStateTreeView.CheckBoxStates.Unchecked;
                any |= check;
                if (check && !Installed(fn))
                {
                    fn.SelectedState = FeatureNode.SelectedStates.CheckedForInstall;
                    added.AddFeature(fn);
                }
                else if (!check && Installed(fn))
                    removed.AddFeature(fn);
                Changes(node.Nodes, added, removed);
            }
            return any;
        }

        private void MaintFeatureTreeFormNext_Click(object sender, EventArgs e)
        {
            FeatureCollection added = new FeatureCollection();
            FeatureCollection removed = new FeatureCollection();
            bool any = Changes(FeatureTree.Nodes, added, removed);
            if (!any || added.Count + removed.Count == 0)
            {
                using (NoFeaturesChangedMaint nfc = new NoFeaturesChangedMaint(props))
                {
                    nfc.NoFeatureSelected = !any;
                    nfc.ShowDialog(this);
                }
                return;
            }
            props[StateConstants.FEATURENODESADDED] = added;
            props[StateConstants.FEATURENODESREMOVED] = removed;
            DialogResult = DialogResult.OK;
        }

        private void MaintFeatureTreeFormBack_Click(object sender, EventArgs e)
        {
            props[StateConstants.BACK] = "true";
            DialogResult = DialogResult.OK;
        }

        private void MaintFeatureTreeFormCancel_Click(object sender, EventArgs e)
        {
            DialogResult CancelResult = ((Form)props[StateConstants.CANCELFORM]).ShowDialog();
            // The button's Cancel result closes the page unless the cancel question answers Cancel.
            DialogResult = CancelResult == DialogResult.Cancel ? CancelResult : DialogResult.None;
        }
    }
}
