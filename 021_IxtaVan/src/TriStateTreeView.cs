using System;
using System.Drawing;
using System.Windows.Forms;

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
            for (int state = (int)CheckBoxStates.Unchecked; state <= (int)CheckBoxStates.Indeterminate; state++)
            {
                Bitmap bmp = new Bitmap(16, 16);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.FillRectangle(Brushes.White, 2, 2, 12, 12);
                    g.DrawRectangle(Pens.DimGray, 2, 2, 12, 12);
                    if (state == (int)CheckBoxStates.Checked)
                    {
                        using (Pen pen = new Pen(Color.Black, 2))
                            g.DrawLines(pen, new Point[] { new Point(4, 8), new Point(7, 11), new Point(12, 5) });
                    }
                    else if (state == (int)CheckBoxStates.Indeterminate)
                        g.FillRectangle(Brushes.DimGray, 5, 5, 7, 7);
                }
                images.Images.Add(bmp);
            }
            ImageList = images;
            ImageIndex = SelectedImageIndex = (int)CheckBoxStates.Unchecked;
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
                if (child.ImageIndex == (int)CheckBoxStates.Checked || child.ImageIndex == (int)CheckBoxStates.Indeterminate)
                    any = true;
                if (child.ImageIndex != (int)CheckBoxStates.Checked)
                    all = false;
            }
            int state = all ? (int)CheckBoxStates.Checked : any ? (int)CheckBoxStates.Indeterminate : (int)CheckBoxStates.Unchecked;
            node.ImageIndex = node.SelectedImageIndex = state;
        }
    }
}
