/*
 * Geometry element whose only own data is a comment string fixed at construction.
 */
namespace Valtenor.Geometry.Visualization
{
	public class CommentElement : GeometryElementBase
	{
		private string comment;

		public CommentElement(string comment)
		{
			this.comment = comment;
		}

		public string Comment
		{
			get { return comment; }
		}
	}
}
