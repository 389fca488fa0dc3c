/*
 * Splits a command's argument text into whitespace-separated pieces, treating whitespace inside
 * double quotes as part of the piece. A cursor shared by the helper methods walks the text once:
 * MoveToNextArg skips whitespace, FindArgumentEnd advances to the end of the current piece, and
 * the span between them is collected.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.Common.Commands {
    public class CommandArgumentsExtractor {
        private ExtractedCommandArgumentsCollection args;
        private string commandArgsText;
        private int cursor = 0;

        /// <summary>
        /// Resets the cursor and collection so the same extractor can be reused. For example, a b"c
        /// d" yields two pieces, a and b"c d", with the quote marks kept.
        /// </summary>
        public ExtractedCommandArgumentsCollection ExtractCommandArguments(string commandArgsText) {
            this.commandArgsText = commandArgsText;
            cursor = 0;
            args = new ExtractedCommandArgumentsCollection();
            
            while(true) {
                if (!MoveToNextArg())
                    break;
                int startIndex = cursor;
                FindArgumentEnd();
                var currentArg = new ExtractedCommandArgument(commandArgsText.Substring(startIndex, cursor - startIndex));
                args.AddArgument(currentArg);
            }

            return args;
        }

        private bool MoveToNextArg() {
            while(cursor < commandArgsText.Length && Char.IsWhiteSpace(commandArgsText, cursor))
                cursor++;
            
            return cursor < commandArgsText.Length;
        }

        private void FindArgumentEnd() {
            bool isInsideQuotedBlock = false;

            while(cursor < commandArgsText.Length) {
                if(commandArgsText[cursor] == '"')
                    isInsideQuotedBlock = !isInsideQuotedBlock;
                if(!isInsideQuotedBlock && Char.IsWhiteSpace(commandArgsText, cursor))
                    break;
                cursor++;
            }

            // Reaching the end with an odd number of quote marks means the last quoted block was
            // never closed.
            if (isInsideQuotedBlock)
                throw new CommandParsingException("Missing end quotes");
        }
        
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private void ObjectInvariant() {
        }
    }
}
