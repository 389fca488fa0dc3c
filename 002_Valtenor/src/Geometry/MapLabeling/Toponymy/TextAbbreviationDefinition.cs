/*
 * One abbreviation rule: a regex built from a text pattern, which IsApplicableTo tests against
 * text and Abbreviate uses to replace every match with the replacement text. A commonality score
 * lets callers rank rules. Setting TextPattern rebuilds the regex, while a new ReplacementText
 * takes effect on the next Abbreviate call.
 */
using System.Text;
using System.Text.RegularExpressions;

namespace Valtenor.Geometry.MapLabeling.Toponymy
{
	public class TextAbbreviationDefinition : ITextAbbreviationCommand
	{
		private string cultureId;
		private int commonality;
		private string replacementText;
		private string textPattern;
		private TextAbbreviationOptions options = TextAbbreviationOptions.WholeWordOnly;
		private Regex textPatternRegex;

		public TextAbbreviationDefinition(string cultureId, int commonality, string textPattern, string replacementText, TextAbbreviationOptions options)
		{
			this.cultureId = cultureId;
			this.commonality = commonality;
			this.replacementText = replacementText;
			this.options = options;
			// options must be assigned before TextPattern, because the setter builds the regex
			// from options; the other order would build it from the field default.
			TextPattern = textPattern;
		}

		public string CultureId
		{
			get { return cultureId; }
			set { cultureId = value; }
		}

		public int Commonality
		{
			get { return commonality; }
			set { commonality = value; }
		}

		public string ReplacementText
		{
			get { return replacementText; }
			set { replacementText = value; }
		}

		public string TextPattern
		{
			get { return textPattern; }
			set
			{
				textPattern = value;
				ConstructRegex();
			}
		}

		public string Abbreviate(string text)
		{
			return textPatternRegex.Replace(text, replacementText);
		}

		public bool IsApplicableTo(string text)
		{
			return textPatternRegex.IsMatch(text);
		}

		private void ConstructRegex()
		{
			StringBuilder patternBuilder = new StringBuilder(textPattern);

			// Whole-word mode wraps the pattern, so "ROAD" becomes "(^|\b)ROAD($|\b)", which
			// matches in "HIGH ROAD" but not in "ROADS". Only patterns without whole-word mode get
			// IgnoreCase.
			if ((options & TextAbbreviationOptions.WholeWordOnly) != 0)
			{
				patternBuilder.Insert(0, @"(^|\b)");
				patternBuilder.Append(@"($|\b)");
			}

			RegexOptions regexOptions = RegexOptions.Compiled;
			if ((options & TextAbbreviationOptions.WholeWordOnly) == 0)
			{
				regexOptions |= RegexOptions.IgnoreCase;
			}
			textPatternRegex = new Regex(patternBuilder.ToString(), regexOptions);
		}
	}
}
