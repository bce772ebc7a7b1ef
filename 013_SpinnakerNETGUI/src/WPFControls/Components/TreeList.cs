using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SpinnakerNET.GUI.WPFControls.Components
{
    /// <summary>
    /// One item of a TreeList's model, with the nodes of its children, read from the model when
    /// they are first asked for.
    /// </summary>
    public class TreeNode
    {
        private readonly TreeList _tree;
        private List<TreeNode> _children;
        private bool _isExpanded;

        internal TreeNode(TreeList tree, TreeNode parent, object tag)
        {
            _tree = tree;
            Parent = parent;
            Tag = tag;
            Level = parent == null ? 0 : parent.Level + 1;
        }

        /// <summary>
        /// The model's item.
        /// </summary>
        public object Tag { get; }

        public TreeNode Parent { get; }

        /// <summary>
        /// Depth below the top nodes, which are at 0.
        /// </summary>
        public int Level { get; }

        public bool IsSelected { get; set; }

        public bool HasChildren => _tree.Model != null && _tree.Model.HasChildren(Tag);

        public bool IsExpandable => HasChildren;

        public List<TreeNode> Children
        {
            get
            {
                if (_children == null)
                {
                    _children = _tree.CreateNodes(this, Tag);
                }
                return _children;
            }
        }

        /// <summary>
        /// Shows the children in the list under this node, or takes them out.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    _tree.OnExpandedChanged(this);
                }
            }
        }

        /// <summary>
        /// This node's descendants that are shown, in list order.
        /// </summary>
        internal IEnumerable<TreeNode> ShownDescendants()
        {
            if (!_isExpanded)
            {
                yield break;
            }
            foreach (TreeNode child in Children)
            {
                yield return child;
                foreach (TreeNode descendant in child.ShownDescendants())
                {
                    yield return descendant;
                }
            }
        }
    }

    /// <summary>
    /// A row of a TreeList. Its content is the model's item, so the columns bind to the item.
    /// Right expands its node and Left collapses it.
    /// </summary>
    public class TreeListItem : ListViewItem
    {
        public TreeNode Node { get; internal set; }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Right || e.Key == Key.Left)
            {
                Node.IsExpanded = e.Key == Key.Right;
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }
    }

    /// <summary>
    /// A ListView that shows a hierarchical model as a tree: each row is a node, and expanding a
    /// node shows its children's rows under it, indented by their level.
    /// </summary>
    public class TreeList : ListView
    {
        private readonly ObservableCollection<TreeNode> _rows = new ObservableCollection<TreeNode>();
        private IHierarchicalDataModel _model;
        private ReadOnlyCollection<TreeNode> _nodes = new ReadOnlyCollection<TreeNode>(new List<TreeNode>());

        public TreeList()
        {
            ItemsSource = _rows;
        }

        /// <summary>
        /// Setting a model builds the top nodes, all collapsed.
        /// </summary>
        internal IHierarchicalDataModel Model
        {
            get { return _model; }
            set
            {
                _model = value;
                _nodes = new ReadOnlyCollection<TreeNode>(CreateNodes(null, null));
                _rows.Clear();
                foreach (TreeNode node in _nodes)
                {
                    _rows.Add(node);
                }
            }
        }

        /// <summary>
        /// The top nodes.
        /// </summary>
        public ReadOnlyCollection<TreeNode> Nodes => _nodes;

        public TreeNode SelectedNode => SelectedItem as TreeNode;

        /// <summary>
        /// Scrolls the list so that the item's row shows.
        /// </summary>
        public void ScrollToCenterOfView(object item)
        {
            ScrollIntoView(item);
        }

        internal List<TreeNode> CreateNodes(TreeNode parent, object tag)
        {
            List<TreeNode> nodes = new List<TreeNode>();
            if (_model != null)
            {
                foreach (object child in _model.GetChildren(tag))
                {
                    nodes.Add(new TreeNode(this, parent, child));
                }
            }
            return nodes;
        }

        internal void OnExpandedChanged(TreeNode node)
        {
            int index = _rows.IndexOf(node);
            if (index < 0)
            {
                return;
            }
            if (node.IsExpanded)
            {
                foreach (TreeNode row in node.ShownDescendants())
                {
                    _rows.Insert(++index, row);
                }
            }
            else
            {
                while (index + 1 < _rows.Count && _rows[index + 1].Level > node.Level)
                {
                    _rows.RemoveAt(index + 1);
                }
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeListItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeListItem;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            TreeNode node = (TreeNode)item;
            TreeListItem row = (TreeListItem)element;
            row.Node = node;
            row.Padding = new Thickness(16 * node.Level, 0, 0, 0);
            base.PrepareContainerForItemOverride(element, node.Tag);
            row.DataContext = node.Tag;
        }
    }
}
