/*
 * Holds a fixed set of whole-word abbreviation rules, each with a commonality score, sorted from
 * most to least common once at construction. For a given text, ConstructTextAbbreviationTable
 * builds a TextAbbreviationTable of only the rules whose pattern matches that text, in that order.
 * The table then applies them one per call, commonest first. Every rule has a null culture id and
 * matches case-sensitively, because TextAbbreviationDefinition adds IgnoreCase only to rules that
 * are not whole-word.
 */
using System.Collections.Generic;

namespace Valtenor.Geometry.MapLabeling.Toponymy
{
	public class DefaultTextAbbreviationExpert : ITextAbbreviationExpert 
	{
		private List<TextAbbreviationDefinition> abbreviationDefs = new List<TextAbbreviationDefinition>();

		public DefaultTextAbbreviationExpert()
		{
			TextAbbreviationDefinition newDef;

			// Each definition builds its compiled regex in its own constructor, so this list is
			// built once per expert instance.
			newDef = new TextAbbreviationDefinition(null, 100, "AVENUE", "AVE", TextAbbreviationOptions.WholeWordOnly);
			abbreviationDefs.Add(newDef);
			newDef = new TextAbbreviationDefinition(null, 60, "COTTAGES", "COTTS", TextAbbreviationOptions.WholeWordOnly);
			abbreviationDefs.Add(newDef);
			newDef = new TextAbbreviationDefinition(null, 80, "LANE", "LA", TextAbbreviationOptions.WholeWordOnly);
			abbreviationDefs.Add(newDef);
			newDef = new TextAbbreviationDefinition(null, 70, "NORTH", "NTH", TextAbbreviationOptions.WholeWordOnly);
			abbreviationDefs.Add(newDef);
			newDef = new TextAbbreviationDefinition(null, 60, "PARADE", "PDE", TextAbbreviationOptions.WholeWordOnly);
			abbreviationDefs.Add(newDef);
			newDef = new TextAbbreviationDefinition(null, 90, "PLACE", "PL", TextAbbreviationOptions.WholeWordOnly);
			abbreviationDefs.Add(newDef);
			newDef = new TextAbbreviationDefinition(null, 100, "ROAD", "RD", TextAbbreviationOptions.WholeWordOnly);
			abbreviationDefs.Add(newDef);
			newDef = new TextAbbreviationDefinition(null, 60, "SAINT", "ST", TextAbbreviationOptions.WholeWordOnly);
			abbreviationDefs.Add(newDef);
			newDef = new TextAbbreviationDefinition(null, 60, "SOUTH", "STH", TextAbbreviationOptions.WholeWordOnly);
			abbreviationDefs.Add(newDef);
			newDef = new TextAbbreviationDefinition(null, 100, "SQUARE", "SQ", TextAbbreviationOptions.WholeWordOnly);
			abbreviationDefs.Add(newDef);
			// Matching is case-sensitive, so "Street" and "STREET" need separate entries, and a
			// lower-case "street" matches neither.
			newDef = new TextAbbreviationDefinition(null, 100, "Street", "St", TextAbbreviationOptions.WholeWordOnly);
			abbreviationDefs.Add(newDef);
			newDef = new TextAbbreviationDefinition(null, 100, "STREET", "ST", TextAbbreviationOptions.WholeWordOnly);
			abbreviationDefs.Add(newDef);
			newDef = new TextAbbreviationDefinition(null, 80, "TERRACE", "TER", TextAbbreviationOptions.WholeWordOnly);
			abbreviationDefs.Add(newDef);
			newDef = new TextAbbreviationDefinition(null, 90, "UPPER", "UPR", TextAbbreviationOptions.WholeWordOnly);
			abbreviationDefs.Add(newDef);

			newDef = new TextAbbreviationDefinition(null, 100, "Velik[a|e|i|o]", "V.", TextAbbreviationOptions.WholeWordOnly);
			abbreviationDefs.Add(newDef);
			newDef = new TextAbbreviationDefinition(null, 100, "Ulica", "Ul.", TextAbbreviationOptions.WholeWordOnly);
			abbreviationDefs.Add(newDef);

			// Sort defs by commonality in desceneding order
			abbreviationDefs.Sort((a, b) => -a.Commonality.CompareTo(b.Commonality));
		}

		/// <summary>
		/// For "NORTH ROAD", ROAD (100) and NORTH (70) both match, so the table gets RD before NTH.
		/// The text goes "NORTH ROAD", then "NORTH RD", then "NTH RD". List.Sort is not stable, so
		/// rules of equal commonality, such as the two Street entries, may come in any order.
		/// </summary>
		public TextAbbreviationTable ConstructTextAbbreviationTable(string text)
		{
			TextAbbreviationTable table = new TextAbbreviationTable(text);
			foreach (TextAbbreviationDefinition abbreviationDef in abbreviationDefs)
			{
				// Only the unabbreviated input is tested here, so a rule that would match only
				// after an earlier abbreviation is never added.
				if (abbreviationDef.IsApplicableTo(text))
				{
					table.AddCommand(abbreviationDef);
				}
			}
			return table;
		}
	}
}
