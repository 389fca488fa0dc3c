/*
 * Wraps a token sequence as a cursor for a parser. The constructor reads and buffers every token
 * up front, then MoveNext walks that buffer, recording each token reached in the shared parsing
 * result and remembering its position. CurrentToken is meant to follow a successful MoveNext.
 * Reading it past the end reports an unexpected end of text at the last token's position and
 * throws.
 */
using System;
using System.Collections.Generic;
using Valtenor.Common;
using log4net;

namespace Valtenor.Common.Parsing
{
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix")]
	public class TokenStream : IDisposable
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(TokenStream));
		private bool disposed;
		private bool eof = false;
		private string parsedText;
		private readonly IParsingResult parsingResult;
		private TextPosition lastPosition;
		private IEnumerator<Token> tokenEnumerator;
		private List<Token> tokensList;
		
		public TokenStream(IEnumerator<Token> tokenStream, IParsingResult parsingResult)
		{
			this.parsingResult = parsingResult;
            ListTokens(tokenStream);
		}

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        public Token CurrentToken 
		{
			get
			{
				// The event and the finished flag are set before the throw, so they remain in
				// parsingResult whatever catches the exception.
				if (this.Eof)
				{
					parsingResult.AddUnexpectedEndOfTextEvent(lastPosition);
					parsingResult.IsFinished = true;
					throw new ParsingException();
				}

				return tokenEnumerator.Current;
			}
		}

		public bool Eof
		{
			get
			{ return eof; }
		}
				
		public TextPosition LastPosition
		{
			get
			{ return lastPosition; }
		}

		public string ParsedText
		{
			get 
			{ return parsedText; }
			set
			{ parsedText = value; }
		}

        public IList<Token> Tokens
        {
            get 
            { return this.tokensList; }
        }

		public bool MoveNext()
		{
            if (log.IsDebugEnabled)
            {
                log.Debug("MoveNext");
            }

			// At the end lastPosition is left at the final token, which is where CurrentToken
			// reports the error.
			eof = !tokenEnumerator.MoveNext();
			if (!eof) 
			{
				parsingResult.Tokens.Add(tokenEnumerator.Current);
				lastPosition = tokenEnumerator.Current.TextPosition;
			}

            if (log.IsDebugEnabled)
            {
                log.DebugFormat("MoveNext (pos={0}), eof={1}", lastPosition, eof);
            }

			return !eof;
		}

		public void Reset()
		{
			// Rewinds the enumerator over the buffered list. Tokens already added to
			// parsingResult.Tokens stay there and are added again when re-read.
			tokenEnumerator.Reset();
			eof = false;
			lastPosition = new TextPosition(0);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				if(disposing)
				{
					tokenEnumerator.Dispose();
				}
				this.disposed = true;
			}
		}

        private void ListTokens(IEnumerator<Token> tokenEnumerator)
        {
            this.tokensList = new List<Token>();
            // Drains and disposes the caller's enumerator here, so Tokens holds the whole input
            // from the start, however far MoveNext has gone.
            while (tokenEnumerator.MoveNext())
            {
                this.tokensList.Add(tokenEnumerator.Current);
            }
            tokenEnumerator.Dispose();

            this.tokenEnumerator = tokensList.GetEnumerator();
        }
    }
}
