/*
 * Wraps a TreeNode that may be null and exposes its Tag, returning null when there is no node.
 */
using System.Windows.Forms;

namespace Deska.Texo.WinForms
{
	public class WinFormsTreeViewNode : ITreeViewNode
	{
		private readonly TreeNode node;

		public WinFormsTreeViewNode(TreeNode node)
		{
			this.node = node;
		}

		public object Tag
		{
			get { return node == null ? null : node.Tag; }
		}
	}
}
