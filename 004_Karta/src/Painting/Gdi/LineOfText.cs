/*
 * Accumulates a line's text and summed width piece by piece; each width comes from the caller, not
 * from measuring here.
 */
namespace Karta.Painting.Gdi {
	internal class LineOfText {
		public bool IsEmpty {
			get { return string.IsNullOrEmpty(text); }
		}
		public string Text {
			get { return text; }
		}
		public float Width {
			get { return width; }
		}
		public void Append(string textToAppend, float textWidth) {
			if (text == null) {
				text = textToAppend;
			}
			else {
				text += textToAppend;
			}
			width += textWidth;
		}
		private string text;
		private float width;
	}
}
