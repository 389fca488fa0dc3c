/*
 * An IScript over an in-memory string, split into lines by StringEx.SplitIntoLines on each
 * EnumerateLines call.
 */
using System.Collections.Generic;
using Valtenor.Common;

namespace Deska.Scripting
{
	public class StringScript : IScript
	{
		private readonly string script;

		public StringScript(string script)
		{
			this.script = script;
		}

		public string Script
		{
			get { return script; }
		}

		public IEnumerable<string> EnumerateLines()
		{
			return StringEx.SplitIntoLines(script);
		}
	}
}
