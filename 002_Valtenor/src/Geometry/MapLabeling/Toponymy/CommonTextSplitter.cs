/*
 * Splits trimmed text into words at spaces and hyphens in one left-to-right scan, with startIndex
 * marking where the current word begins. IsTextSplittable reports whether any such separator is
 * left after trimming. Spaces are dropped, and each hyphen stays on the word before it.
 */
using System.Collections.Generic;

namespace Valtenor.Geometry.MapLabeling.Toponymy
{
	public class CommonTextSplitter : ITextSplitter
	{
		private char[] splittingCharacters = new [] {' ', '-'};

		public bool IsTextSplittable(string text)
		{
			return text.Trim().IndexOfAny(splittingCharacters) != -1;
		}

		public IList<string> SplitTextIntoWords(string text)
		{
			List<string> words = new List<string>();
			if (text == null)
			{
				return words;
			}

			text = text.Trim();
			int startIndex = 0;
			int currIndex = 0;
			int endIndex = text.Length;

			while (true)
			{
				if (currIndex == endIndex)
				{
					// Last word
					int partLen = currIndex - startIndex;
					if (partLen > 0)
					{
						words.Add(text.Substring(startIndex, partLen));
					}
					break;
				}
				// Not last index
				if (text[currIndex] == ' ')
				{
					int partLen = currIndex - startIndex;
					if (partLen > 0)
					{
						words.Add(text.Substring(startIndex, partLen));
					}
					// startIndex is set past the space, so no word keeps it; partLen > 0 drops the
					// empty part when spaces are adjacent.
					startIndex = currIndex + 1;
					currIndex++;
				}
				else if (text[currIndex] == '-')
				{
					// The +1 keeps the hyphen at the end of the preceding word, so "Saint-Jean
					// Road" gives "Saint-", "Jean", "Road", and "A - B" gives "A", "-", "B".
					int partLen = currIndex - startIndex + 1;
					if (partLen > 0)
					{
						words.Add(text.Substring(startIndex, partLen));
					}
					startIndex = currIndex + 1;
					currIndex++;
				}
				else
				{
					currIndex++;
				}
			}

			return words;
		}
	}
}
