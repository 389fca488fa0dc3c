/*
 * Functions a label definition calls by name: if, any, low and up. Execute produces text for a
 * tagged object, and ValidateArguments checks arguments beforehand. The helpers in
 * LabelFunctionBase throw LabelDefinitionProcessingException on bad arguments; Execute lets it
 * propagate, while ValidateArguments catches it and adds its message as a ParsingError. Arguments
 * are themselves label definitions, so branches are rendered through their GenerateText.
 */
namespace Karta.MapLabeling.Formatting.LabelFunctions
{
    using System;
    using System.Collections.Generic;
    using Valtenor.Common.Parsing;
    using Valtenor.OsmLibrary;
    using Valtenor.OsmLibrary.Functions;
    using System.Globalization;

    public class IfTagExistsFunction : LabelFunctionBase
    {
        public override string FunctionName
        {
            get { return "if"; }
        }

        /// <summary>
        /// The first argument must be a single tag reference, checked on every call. If the object
        /// has that tag, the second argument is rendered; otherwise the third is when given, else
        /// the result is null. Only the chosen branch is rendered.
        /// </summary>
        public override string Execute(IList<FunctionArgument> args, ITaggedObject taggedObject, ILabelProcessingContext context)
        {
            if (args.Count != 2 && args.Count != 3)
                throw new LabelDefinitionProcessingException(string.Format(CultureInfo.InvariantCulture, "Function @{0} expects 2 or 3 arguments, but {1} were provided.", this.FunctionName, args.Count));

            TagReference tagReference = GetArgumentAsTagReference(args[0], 0);

            // Check if we have the tag 
            if (taggedObject.HasTag(tagReference.TagName))
            {
                return args[1].LabelDefinition.GenerateText(taggedObject, context);
            }

            // If not, and there is a second function, return its value 
            else if (args.Count == 3)
            {
                return args[2].LabelDefinition.GenerateText(taggedObject, context);
            }

            // Otherwise return nothing 
            return null;
        }

        /// <summary>
        /// Returns after a count error without checking the first argument, since args[0] may not
        /// exist then.
        /// </summary>
        public override void ValidateArguments(IList<FunctionArgument> args, ILabelProcessingContext context, IList<ParsingError> errors)
        {
            // Check if we have the right number of arguments 
            if (args.Count != 2 && args.Count != 3)
            {
                string errorDesc = string.Format(CultureInfo.InvariantCulture, "Function @{0} expects 2 or 3 arguments, but {1} were provided.", this.FunctionName, args.Count);
                errors.Add(new ParsingError(errorDesc));
                return;
            }

            // Check if the first parameter contains only valid tag name 
            try
            {
                GetArgumentAsTagReference(args[0], 0);
            }
            catch (LabelDefinitionProcessingException ex1)
            {
                errors.Add(new ParsingError(ex1.Message));
            }
        }
    }

    public abstract class LabelFunctionBase : ILabelFunction
    {
        #region IFunction Members
        public abstract string FunctionName { get; }
        #endregion

        #region IFunction Members

        public abstract string Execute(IList<FunctionArgument> args, ITaggedObject taggedObject, ILabelProcessingContext context);

        #endregion

        #region ILabelFunction Members

        public abstract void ValidateArguments(IList<FunctionArgument> args, ILabelProcessingContext context, IList<ParsingError> errors);

        #endregion

        /// <summary>
        /// Throws when the count differs. The low and up functions call it with 1 from both Execute
        /// and ValidateArguments.
        /// </summary>
        protected void VerifyArgsCount(IList<FunctionArgument> args, int expectedArgsCount)
        {
            if (args.Count != expectedArgsCount)
            {
                throw new LabelDefinitionProcessingException(string.Format(CultureInfo.InvariantCulture, "Function {0} expects {1} arguments, but {2} were provided.", FunctionName, expectedArgsCount, args.Count));
            }
        }

        /// <summary>
        /// An argument counts as a tag reference only when its definition has exactly one part and
        /// that part is a TagReference. Anything else, such as two parts or a non-tag part, throws
        /// with the argument's zero-based index in the message.
        /// </summary>
        protected TagReference GetArgumentAsTagReference(FunctionArgument arg, int argumentIndex)
        {
            if (arg.LabelDefinition.Parts.Count != 1)
                throw new LabelDefinitionProcessingException(string.Format(CultureInfo.InvariantCulture, "Function @{0} argument under index {1} is invalid, it should be a single tag reference.", FunctionName, argumentIndex));

            TagReference tagReference = arg.LabelDefinition.Parts[0] as TagReference;

            if (tagReference == null)
                throw new LabelDefinitionProcessingException(string.Format(CultureInfo.InvariantCulture, "Function @{0} argument under index {1} is invalid, it should be a single tag reference.", FunctionName, argumentIndex));

            return tagReference;
        }
    }

    public class TagFallbackFunction : LabelFunctionBase
    {
        public override string FunctionName
        {
            get { return "any"; }
        }

        /// <summary>
        /// Returns the value of the first listed tag the object has, in argument order, or null
        /// when none match or no arguments are given. Arguments after a match are not checked here,
        /// so an invalid later argument fails only when earlier tags are missing.
        /// </summary>
        public override string Execute(IList<FunctionArgument> args, ITaggedObject taggedObject, ILabelProcessingContext context)
        {
            // Iterate thru the declared tags and return the value of the first tag that is present on the object 
            for (int i = 0; i < args.Count; i++)
            {
                FunctionArgument arg = args[i];
                TagReference tagRef = GetArgumentAsTagReference(arg, i);

                if (taggedObject.HasTag(tagRef.TagName))
                {
                    return taggedObject.GetTagValue(tagRef.TagName);
                }
            }

            // Otherwise return nothing 
            return null;
        }

        /// <summary>
        /// Checks every argument and reports each invalid one separately; any count, zero included,
        /// passes.
        /// </summary>
        public override void ValidateArguments(IList<FunctionArgument> args, ILabelProcessingContext context, IList<ParsingError> errors)
        {
            // Check if each parameter contains only valid tag name 
            for (int i = 0; i < args.Count; i++)
            {
                FunctionArgument arg = args[i];

                try
                {
                    GetArgumentAsTagReference(arg, i);
                }
                catch (LabelDefinitionProcessingException ex1)
                {
                    errors.Add(new ParsingError(ex1.Message));
                }
            }
        }
    }

    public class ToLowerFunction : LabelFunctionBase
    {
        public override string FunctionName
        {
            get { return "low"; }
        }

        public override string Execute(IList<FunctionArgument> args, ITaggedObject taggedObject, ILabelProcessingContext context)
        {
            int expectedArgsCount = 1;
            this.VerifyArgsCount(args, expectedArgsCount);

            // Invariant-culture lowercasing, so the result does not vary with the current culture.
            return args[0].LabelDefinition.GenerateText(taggedObject, context).ToLower(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Only the count is checked; the single argument may be any label definition.
        /// </summary>
        public override void ValidateArguments(IList<FunctionArgument> args, ILabelProcessingContext context, IList<ParsingError> errors)
        {
            // Check if the right number of args is provided 
            try
            {
                this.VerifyArgsCount(args, 1);
            }

            catch (LabelDefinitionProcessingException ex)
            {
                errors.Add(new ParsingError(ex.Message));
            }
        }
    }

    public class ToUpperFunction : LabelFunctionBase
    {
        public override string FunctionName
        {
            get { return "up"; }
        }

        public override string Execute(IList<FunctionArgument> args, ITaggedObject taggedObject, ILabelProcessingContext context)
        {
            int expectedArgsCount = 1;
            this.VerifyArgsCount(args, expectedArgsCount);

            // Same as the lowercase function, but with invariant-culture uppercasing.
            return args[0].LabelDefinition.GenerateText(taggedObject, context).ToUpper(System.Globalization.CultureInfo.InvariantCulture);
        }

        public override void ValidateArguments(IList<FunctionArgument> args, ILabelProcessingContext context, IList<ParsingError> errors)
        {
            // Check if the right number of args is provided 
            try
            {
                this.VerifyArgsCount(args, 1);
            }

            catch (LabelDefinitionProcessingException ex)
            {
                errors.Add(new ParsingError(ex.Message));
            }
        }
    }
}
