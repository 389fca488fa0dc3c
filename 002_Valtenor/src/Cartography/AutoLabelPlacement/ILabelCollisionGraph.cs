namespace Valtenor.Cartography.AutoLabelPlacement
{
	/// <summary>
	/// Represents an undirected graph where placements (nodes) are represented via ILabelPlacement and represent a 
	/// single possible location for their ILabel, while edges (collisions) signify that two nodes (placements)
	/// overlap in 2D.
	/// </summary>
	[System.Obsolete( "Keeping it here to cannibalize some code in the future" )]
	public interface ILabelCollisionGraph
	{
		int EdgeCount { get; }
		bool HasOverlaps { get; }
		int LabelsCount { get; }

		ILabelCollisionGraph Clone();
		/// <summary>
		/// Adds an undirected edge, so the order of the two ids does not matter.
		/// </summary>
		void AddCollision( int label1Id, int label2Id );
		bool ContainsLabel( int labelId );
		/// <summary>
		/// Returns the label to drop first when resolving overlaps greedily.
		/// </summary>
		int FindLabelWithHighestNumberOfOverlaps();
		int GetPlacementByIndex( int index );
		/// <summary>
		/// Returns false when the label was not in the graph.
		/// </summary>
		bool RemoveLabel( int labelId );
	}
}
