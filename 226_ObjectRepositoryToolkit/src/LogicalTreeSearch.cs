using System;
using System.Collections.Generic;
using Ixdalin.Controls.Toolkit;
using ObjectRepository.Packages.Trees;

namespace ObjectRepository.Toolkit
{
    /// <summary>
    /// Finds, one after the other, the logical tree nodes whose name contains a text, walking the
    /// tree in the order its children provider gives from the selected node on. Each hit is given
    /// once until Reset (which does nothing while EnableReset is false).
    /// </summary>
    public class LogicalTreeSearch
    {
        private readonly ChildrenProvider childrenProvider;
        private readonly List<LogicalTreeNode> hits = new List<LogicalTreeNode>();

        public LogicalTreeSearch(ChildrenProvider childrenProvider)
        {
            this.childrenProvider = childrenProvider;
            EnableReset = true;
        }

        public bool EnableReset { get; set; }

        public void Reset(string text)
        {
            if (EnableReset)
            {
                hits.Clear();
            }
        }

        public bool TryFindNextHit(string text, LogicalTreeNode start, out LogicalTreeNode hit)
        {
            hit = null;
            LogicalTreeNode root = start;
            while (root.Parent != null)
            {
                root = root.Parent;
            }
            var nodes = new List<LogicalTreeNode>();
            Collect(root, nodes);
            int startIndex = nodes.IndexOf(start);
            for (int i = 1; i <= nodes.Count; i++)
            {
                LogicalTreeNode node = nodes[(startIndex + i) % nodes.Count];
                if (!hits.Contains(node)
                    && node.DisplayName.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0)
                {
                    hits.Add(node);
                    hit = node;
                    return true;
                }
            }
            return false;
        }

        private void Collect(LogicalTreeNode node, List<LogicalTreeNode> nodes)
        {
            nodes.Add(node);
            if (childrenProvider.HasChildren(node))
            {
                foreach (object child in childrenProvider.Children(node))
                {
                    LogicalTreeNode childNode = child as LogicalTreeNode;
                    if (childNode != null)
                    {
                        Collect(childNode, nodes);
                    }
                }
            }
        }
    }
}
