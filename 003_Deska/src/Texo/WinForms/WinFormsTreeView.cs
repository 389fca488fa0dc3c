/*
 * Wraps a WinForms TreeView for building a tree of tagged nodes and reading the tag of the
 * selected node. AddNode returns the native TreeNode as an object, which callers pass back as the
 * parent for child nodes. Node images index into the list given to SetNodeImageList. Selection
 * changes are forwarded to one stored handler with empty event args.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using TreeView = System.Windows.Forms.TreeView;

namespace Deska.Texo.WinForms
{
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	public class WinFormsTreeView : WinFormsTexoGuiElementBase, ITreeView
	{
		private readonly System.Windows.Forms.TreeView treeView;
		private readonly ITexoFactory texoFactory;

		private System.EventHandler whenNodeIsSelectedHandler;

		public WinFormsTreeView(ITexoFactory texoFactory)
		{
			this.texoFactory = texoFactory;
			treeView = new TreeView();
			treeView.HideSelection = false;
		}

		public override bool IsFluid
		{
			get; set;
		}

		public ITreeViewNode SelectedNode
		{
			// Wraps the native selection on every read; when nothing is selected the wrapper holds
			// null and its Tag is null.
			get { return new WinFormsTreeViewNode(treeView.SelectedNode); }
		}

		public object AddNode(string nodeName, object nodeTag, int nodeImageIndex = 0, int? foreColor = null)
		{
			TreeNode node = new TreeNode(nodeName);
			// Giving the selected image the same index keeps the icon unchanged when the node is
			// selected.
			node.ImageIndex = node.SelectedImageIndex = nodeImageIndex;
			node.Tag = nodeTag;
			if (foreColor != null)
			{
				// foreColor is an ARGB value; when it is omitted, the node keeps the tree's
				// default colour.
				node.ForeColor = Color.FromArgb(foreColor.Value);
			}
			treeView.Nodes.Add(node);
			return node;
		}

		public object AddNode(object parentNode, string nodeName, object nodeTag, int nodeImageIndex = 0, int? foreColor = null)
		{
			TreeNode node = new TreeNode(nodeName);
			node.ImageIndex = node.SelectedImageIndex = nodeImageIndex;
			node.Tag = nodeTag;
			if (foreColor != null)
			{
				node.ForeColor = Color.FromArgb(foreColor.Value);
			}
			((TreeNode) parentNode).Nodes.Add(node);
			return node;
		}

		public void ResumeLayout()
		{
			treeView.ResumeLayout();
		}

		public void SetNodeImageList(IEnumerable<string> imageResourceIds)
		{
			treeView.ImageList = new ImageList();
			foreach (var imageResourceId in imageResourceIds)
			{
				// Images are added in the given order, so the first id becomes index 0 for
				// nodeImageIndex.
				treeView.ImageList.Images.Add((Image) texoFactory.GetImageResource(imageResourceId, true));
			}
			treeView.ImageList.TransparentColor = Color.Magenta;
		}

		public void SuspendLayout()
		{
			treeView.SuspendLayout();
		}

		public void WhenNodeIsSelected(System.EventHandler handler)
		{
			whenNodeIsSelectedHandler = handler;
			treeView.AfterSelect += OnAfterSelect;
		}

		public override Control Control
		{
			get { return treeView; }
		}

		private void OnAfterSelect(object sender, TreeViewEventArgs e)
		{
			whenNodeIsSelectedHandler.Invoke(this, System.EventArgs.Empty);
		}
	}
}
