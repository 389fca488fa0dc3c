/*
 * Tree node as callers see it, exposing only its Tag object, read through ITreeView.SelectedNode.
 */
namespace Deska.Texo
{
    public interface ITreeViewNode
    {
        object Tag { get; }
    }
}
