/*
 * Generic priority queue contract: items are added, popped one at a time, enumerated or cleared,
 * and emptiness can be checked.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.DataStructures
{
	[SuppressMessage( "Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix" )]
	public interface IPriorityQueue<TItem>
	{
		bool IsEmpty { get; }

		void Add( TItem item );
		void Clear();
		IEnumerable<TItem> EnumerateItems();
		TItem Pop();
	}
}
