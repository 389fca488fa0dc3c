/*
 * Mutable holder for one label placed along a line feature: its text, centre position, text width,
 * a forward-direction flag and a compression factor. The compression factor starts at 1.0, and
 * every other field starts at its type's default.
 */
namespace Valtenor.Geometry.MapLabeling.LineFeatureLinePlacement
{
	public class LineFeatureLabel
	{
		private string text;
		private float centerPosition;
		private float textWidth;
		private bool forwardDirection;
		private float labelCompression = 1.0f;

		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		public float CenterPosition
		{
			get { return centerPosition; }
			set { centerPosition = value; }
		}

		public float TextWidth
		{
			get { return textWidth; }
			set { textWidth = value; }
		}

		public bool ForwardDirection
		{
			get { return forwardDirection; }
			set { forwardDirection = value; }
		}

		public float LabelCompression
		{
			get { return labelCompression; }
			set { labelCompression = value; }
		}
	}
}
