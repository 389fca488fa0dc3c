namespace Karta.MapLabeling.Formatting
{
	/// <summary>
	/// Kinds of the tokens of a label definition text.
	/// </summary>
	public enum LabelDefinitionTokenKind
	{
		EndOfText,
		Tag,
		Literal,
		Function,
		OpenParenthesis,
		CloseParenthesis,
		Comma,
		/// <summary>A character that starts no token, or a literal text that is not closed.</summary>
		Invalid,
	}
}
