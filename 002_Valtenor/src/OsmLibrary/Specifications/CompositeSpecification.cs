using System.Collections.Generic;
using Valtenor.Common.Parsing;

namespace Valtenor.OsmLibrary.Specifications
{
	/// <summary>
	/// Several specifications whose results are merged into one feature.
	/// </summary>
	public class CompositeSpecification : ISpatialSpecification
	{
		private readonly List<ISpatialSpecification> specifications = new List<ISpatialSpecification>();

		/// <summary>
		/// Gets the specifications.
		/// </summary>
		public IList<ISpatialSpecification> Specifications
		{
			get { return this.specifications; }
		}

		/// <inheritdoc />
		public void Validate(ISpatialConditionEvaluationContext context, IList<ParsingError> errors)
		{
			foreach (ISpatialSpecification specification in this.specifications)
			{
				specification.Validate(context, errors);
			}
		}

		public override string ToString()
		{
			return string.Join(", ", this.specifications);
		}
	}
}
