using System.Collections.Generic;
using System.Text;
using Karta.MapLabeling.Formatting.LabelFunctions;
using Valtenor.Common.Parsing;
using Valtenor.OsmLibrary;

namespace Karta.MapLabeling.Formatting
{
	/// <summary>
	/// A label part that adds what a label function returns, such as <c>@any(name:en, name)</c>.
	/// Each argument is a label definition of its own.
	/// </summary>
	public class FunctionCall : LabelPartBase
	{
		public FunctionCall(string functionName)
		{
			this.functionName = functionName;
		}

		public IList<FunctionArgument> Arguments
		{
			get { return arguments; }
		}

		public override void BuildText(StringBuilder textBuilder, ITaggedObject taggedObject, ILabelProcessingContext context)
		{
			ILabelFunction function = context.FunctionsRegistry.GetFunction(functionName);
			string result = function.Execute(arguments, taggedObject, context);
			if (result != null)
				textBuilder.Append(result);
		}

		/// <summary>
		/// Reports an unknown function, or else the problems of the arguments; the errors are
		/// positioned at the call.
		/// </summary>
		public override void Validate(ILabelProcessingContext context, IList<ParsingError> errors)
		{
			var callErrors = new List<ParsingError>();
			if (!context.FunctionsRegistry.HasFunction(functionName))
				callErrors.Add(new ParsingError("Unknown label function '@{0}'", functionName));
			else
				context.FunctionsRegistry.GetFunction(functionName).ValidateArguments(arguments, context, callErrors);

			foreach (ParsingError error in callErrors)
			{
				error.Line = Line;
				error.Col = Column;
				errors.Add(error);
			}

			foreach (FunctionArgument argument in arguments)
				argument.LabelDefinition.Validate(context, errors);
		}

		public override string ToString()
		{
			var text = new StringBuilder("@").Append(functionName).Append('(');
			for (int i = 0; i < arguments.Count; i++)
			{
				if (i > 0)
					text.Append(", ");
				text.Append(arguments[i]);
			}
			return text.Append(')').ToString();
		}

		#region Private fields

		private readonly string functionName;
		private readonly List<FunctionArgument> arguments = new List<FunctionArgument>();

		#endregion
	}
}
