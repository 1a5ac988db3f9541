/*
 * Keeps a tree of check boxes consistent: a user's check or uncheck is pushed down to all
 * descendants, and each ancestor is then checked only if all its children are. Both directions
 * start in the AfterCheck handler, where the cascading field stops the downward pass from
 * restarting while the child sets raise their own events. Top-level nodes cannot be collapsed, and
 * HasCheckedNodes reports whether any node at any depth is checked.
 */
#region using statements

using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CatCommon.ExceptionLog;


#endregion

namespace CatDataCollector.DataFilterForm
{
    public class CustomTreeView : TreeView
    {
        // Set while a click cascades down, so that the parents' recomputation does not cascade.
        private bool cascading;

        public CustomTreeView()
        {
            this.AfterCheck += new TreeViewEventHandler(CustomTreeView_AfterCheck);
            BeforeCollapse += new TreeViewCancelEventHandler(CustomTreeView_BeforeCollapse);
        }
        /// <summary>
        /// The message with code 0x0203 gets a zero result without reaching the base TreeView, so
        /// the control's default handling of it never runs; every other message is handled as
        /// usual.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x0203)
            {
                m.Result = IntPtr.Zero;
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// Checked node list
        /// </summary>
        public bool HasCheckedNodes
        {
            get
            {
                return treeNodeChecked(Nodes).Count > 0;
            }
        }

        /// <summary>
        /// Walks the tree depth first and returns the text of every checked node at any level; a
        /// parent and its checked child both appear, and a null collection yields an empty list.
        /// </summary>
        private List<string> treeNodeChecked(TreeNodeCollection nodes)
        {
            List<string> returnNodes = new List<string>();
            if (nodes != null)
            {
                foreach (TreeNode tn in nodes)
                {
                    if (tn.Checked)
                    {
                        returnNodes.Add(tn.Text);
                    }
                    returnNodes.AddRange(treeNodeChecked(tn.Nodes));
                }
            }
            return returnNodes;
        }


        private void CustomTreeView_AfterCheck(object sender, TreeViewEventArgs e)
        {
            try
            {
                // Only a user's click cascades down, and only once. Changes made in code report
                // Unknown, but Mono reports the clicked node's own sets during the cascade as
                // ByMouse too, which the cascading flag stops. This also stops an unchecked parent
                // from clearing its other children.
                if (e.Action != TreeViewAction.Unknown && !cascading)
                {
                    if (e.Node.Nodes.Count > 0)
                    {
                        cascading = true;
                        this.CheckAllChildNodes(e.Node, e.Node.Checked);
                        cascading = false;
                    }
                }
                // Runs for every check change, including those made in code during the cascade, so
                // each child set by CheckAllChildNodes also recomputes its parent chain.
                this.CheckParentNode(e.Node);
            }
            catch (Exception xe)
            {
				ExceptionLog.Instance.Write("CustomTreeView::CustomTreeView_AfterCheck", xe);
            }
        }

        private void CustomTreeView_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            try
            {
                //prevents the root node from collapsing
                if (e.Node.Parent == null)
                {
                    // Any node without a parent counts, so every top-level node stays expanded,
                    // not just a single root.
                    e.Cancel = true;
                }
            }
            catch (Exception xe)
            {
                ExceptionLog.Instance.Write("CustomTreeView::CustomTreeView_BeforeCollapse", xe);
            }
        }

        /// <summary>
        /// Sets every descendant of rootNode, depth first, to bChecked; rootNode itself is left as
        /// is, since the caller passes the node the user already changed.
        /// </summary>
        private void CheckAllChildNodes(TreeNode rootNode, bool bChecked)
        {
            try
            {
                foreach (TreeNode node in rootNode.Nodes)
                {
                    node.Checked = bChecked;
                    if (node.Nodes.Count > 0)
                    {
                        this.CheckAllChildNodes(node, bChecked);
                    }
                }
            }
            catch (Exception xe)
            {
                ExceptionLog.Instance.Write("CustomTreeView::CheckAllChildNodes", xe);
            }
        }

        /// <summary>
        /// Checks the parent only when every sibling, this node included, is checked, then repeats
        /// one level up until a top-level node is reached; with A checked and B unchecked the
        /// parent is unchecked, and checking B then checks it.
        /// </summary>
        private void CheckParentNode(TreeNode rootNode)
        {
            try
            {
                if (rootNode.Parent != null)
                {
                    bool bCheck = true;
                    foreach (TreeNode node in rootNode.Parent.Nodes)
                    {
                        if (!node.Checked)
                        {
                            bCheck = false;
                            break;
                        }
                    }
                    rootNode.Parent.Checked = bCheck;
                    CheckParentNode(rootNode.Parent);
                }
            }
            catch (Exception xe)
            {
                ExceptionLog.Instance.Write("CustomTreeView::CheckParentNode", xe);
            }
        }
    }
}
