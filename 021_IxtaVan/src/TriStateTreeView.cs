using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace IxtaVan
{
    /// <summary>
    /// A tree whose nodes carry a three-state check box as their image (ImageIndex is a
    /// CheckBoxStates value). Clicking a node's box checks or unchecks it with all its children,
    /// and each parent becomes checked, unchecked or indeterminate from its children; AfterCheck
    /// is raised for the clicked node.
    /// </summary>
    public class TriStateTreeView : TreeView
    {
        public enum CheckBoxStates
        {
            Unchecked = 0,
            Checked = 1,
            Indeterminate = 2,
        }

        /// <summary>The check values of the feature tree, whose checked image is index 2.</summary>
        public enum CheckState
        {
            Unchecked,
            Indeterminate,
            Checked,
        }

        public TriStateTreeView()
        {
            ImageList images = new ImageList();
            images.ImageSize = new Size(16, 16);
            foreach (CheckBoxState state in new CheckBoxState[] { CheckBoxState.UncheckedNormal, CheckBoxState.CheckedNormal, CheckBoxState.MixedNormal })
            {
                Bitmap bmp = new Bitmap(16, 16);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    ButtonState bs = state == CheckBoxState.CheckedNormal ? ButtonState.Checked
                        : state == CheckBoxState.MixedNormal ? ButtonState.Checked | ButtonState.Inactive : ButtonState.Normal;
                    ControlPaint.DrawCheckBox(g, 1, 1, 14, 14, bs | ButtonState.Flat);
                }
                images.Images.Add(bmp);
            }
            ImageList = images;
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);
            if (e.Button != MouseButtons.Left || e.X > e.Node.Bounds.Left)
                return;
            Toggle(e.Node, TreeViewAction.ByMouse);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Space && SelectedNode != null)
                Toggle(SelectedNode, TreeViewAction.ByKeyboard);
        }

        private void Toggle(TreeNode node, TreeViewAction action)
        {
            int state = node.ImageIndex == (int)CheckBoxStates.Checked ? (int)CheckBoxStates.Unchecked : (int)CheckBoxStates.Checked;
            SetChildren(node, state);
            TreeNode parent = node.Parent;
            while (parent != null)
            {
                SetParentChecked(parent);
                parent = parent.Parent;
            }
            OnAfterCheck(new TreeViewEventArgs(node, action));
        }

        private static void SetChildren(TreeNode node, int state)
        {
            node.ImageIndex = node.SelectedImageIndex = state;
            foreach (TreeNode child in node.Nodes)
                SetChildren(child, state);
        }

        /// <summary>Sets a parent's box from its children: all checked, none, or indeterminate.</summary>
        public void SetParentChecked(TreeNode node)
        {
            if (node.Nodes.Count == 0)
                return;
            bool any = false, all = true;
            foreach (TreeNode child in node.Nodes)
            {
                if (child.ImageIndex != (int)CheckBoxStates.Unchecked)
                    any = true;
                if (child.ImageIndex != (int)CheckBoxStates.Checked)
                    all = false;
            }
            int state = all ? (int)CheckBoxStates.Checked : any ? (int)CheckBoxStates.Indeterminate : (int)CheckBoxStates.Unchecked;
            node.ImageIndex = node.SelectedImageIndex = state;
        }
    }

    /// <summary>
    /// The list box of the quick-pick and language pages (drawn by its owner).
    /// </summary>
    public class CQPCheckListBox : ListBox
    {
    }
}
