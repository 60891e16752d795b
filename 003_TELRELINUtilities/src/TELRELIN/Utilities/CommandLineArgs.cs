/*
 * Wraps an argument array, given directly or split from one string on spaces, and answers queries
 * by scanning it for entries that start with "--" plus a name. Values come from the text after the
 * first '=' of each match, or an empty string when there is none, and the first and last helpers
 * pick from that sequence. A shared instance over the process arguments is built once by the
 * static constructor.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace TELRELIN.Utilities
{
	public class CommandLineArgs : IEnumerable<string>
	{
		private readonly string[] Args;

		public string Command {
			// Null when the array is empty.
			get { return Args.FirstOrDefault (); }
		}

		public int Length {
			get { return Args.Length; }
		}

		public CommandLineArgs (string commandLine)
		{
            if ((object)commandLine == null)
                throw new ArgumentNullException("commandLine");

            // Empty entries are kept, so "a  b" yields three items, one of them empty.
            Args = commandLine.Split(new char[] { ' ' });
		}

		public CommandLineArgs (string [] args)
		{
			if (args == null)
				throw new ArgumentNullException ("args");

			Args = args;
		}

		public IEnumerable<string> GetAll (string name)
		{
            // A prefix match: name "out" also matches "--output=x".
            return from arg in Args
                   where arg.StartsWith("--" + name, StringComparison.Ordinal)
                   select arg;
		}

		public bool Has (string name)
		{
            return (GetAll(name).Any());
		}

		public IEnumerable<string> GetValues (string name)
		{
            return from arg in GetAll(name)
                   select (DoesNotCointainEqualSign(arg)) ? string.Empty : ExtractValue(arg);

		}
        
        static bool DoesNotCointainEqualSign (string arg)
        {
            return arg.IndexOf('=') < 0;
        }

        static string ExtractValue(string arg)
        {
            return arg.Substring(ExtractEqualPosition(arg) + 1);
        }

        static int ExtractEqualPosition(string arg)
        {
            return arg.IndexOf('=');
        }

		public string GetLastValue (string name)
		{
          	return GetValues(name).LastOrDefault();
		}

		public string GetFirstValue (string name)
		{
           return GetValues(name).FirstOrDefault();
		}

		public bool TryGetIntAt (int index, out int value)
		{
            if (HasIndex(index))
                return int.TryParse(Args[index], out value);

            // The out parameter must be set even when the index is out of range.
            value = 0;
            return false;
		}

        bool HasIndex(int index)
        {
            return Args.Length > index;
        }

		public override string ToString ()
		{
            return string.Format("[CommandLineArgs: {0}]", string.Join(" ", Args));
		}

		public IEnumerator<string> GetEnumerator ()
		{
			return ((IEnumerable<string>) Args).GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator ()
		{
            return Args.GetEnumerator();
		}

		public static readonly CommandLineArgs Environment;

		static CommandLineArgs ()
		{
            Environment = new CommandLineArgs(System.Environment.GetCommandLineArgs());
		}
	}
}
