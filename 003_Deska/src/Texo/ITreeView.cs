/*
 * Tree element that adds nodes by name, tag, image index and optional colour. Each added node
 * comes back as a plain object that can be passed back in as a parent.
 */
namespace Deska.Texo
{
	using System;
	using System.Collections.Generic;

	public interface ITreeView : ITexoGuiElement
	{
		ITreeViewNode SelectedNode { get; }

		/// <summary>
		/// nodeImageIndex defaults to 0 and foreColor to null, the same defaults as the overload
		/// that takes a parent node.
		/// </summary>
		object AddNode(string nodeName, object nodeTag, int nodeImageIndex = 0, int? foreColor = null);

		object AddNode(object parentNode, string nodeName, object nodeTag, int nodeImageIndex = 0, int? foreColor = null);

		void ResumeLayout();

		void SetNodeImageList(IEnumerable<string> imageResourceIds);

		void SuspendLayout();

		void WhenNodeIsSelected(EventHandler handler);
	}
}
