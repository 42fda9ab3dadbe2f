using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;

namespace BoardClientLibrary
{
	/// <summary>
	/// This code has been taken from
	///     http://msdn.microsoft.com/library//en-us/dndotnet/html/wndotnetcmd.asp
	/// Here a lot of unnecessary code has been cut off for this example
	/// </summary>
	public class CommandLineArguments
	{
		/// <summary>
		/// StringDictionary keys are case-insensitive, so "-Param" and "-param" are the same
		/// parameter.
		/// </summary>
		private StringDictionary Parameters;
		/// <summary>
		/// Returns null for a parameter that was not given.
		/// </summary>
		public string this[string Param]
		{
			get
			{
				return (Parameters[Param]);
			}
		}
		public CommandLineArguments(string[] Args)
		{
			Parameters = new StringDictionary();

			// the equals sign splits only an argument that starts as a parameter; any other argument is a value
			Regex Spliter = new Regex(@"^-{1,2}|^/|(?<=^(?:-{1,2}|/)[^=]*)=",
				RegexOptions.IgnoreCase | RegexOptions.Compiled);

			// Strips one optional leading quote and one optional trailing quote, each on its own.
			// So "abc' also becomes abc.
			Regex Remover = new Regex(@"^['""]?(.*?)['""]?$",
				RegexOptions.IgnoreCase | RegexOptions.Compiled);

			string Parameter = null;
			string[] Parts;

			// Valid parameters forms:
			// {-,/,--}param{ ,=}((",')value(",'))
			// Examples: 
            // -param1 value1 --param2 /param3="Test-:-work" /param4=happy -param5 '--=nice=--'
            foreach (string Txt in Args)
            {
                // split the string Txt into at most 3 parts
                Parts = Spliter.Split(Txt, 3);

                // A prefix match leaves an empty first part. "value" gives 1 part, "-p" gives ["",
                // "p"], and "/p=a=b" gives ["", "p", "a=b"].
                switch (Parts.Length)
                {
                    // Found a value (for the last parameter 
                    // found (space separator))
                    case 1:
                        // A value with no parameter waiting before it is dropped.
                        if (Parameter != null)
                        {
                            // The first value given for a parameter is kept, and later repeats are
                            // ignored.
                            if (!Parameters.ContainsKey(Parameter))
                            {
                                Parts[0] =
                                    Remover.Replace(Parts[0], "$1");

                                Parameters.Add(Parameter, Parts[0]);
                            }
                            Parameter = null;
                        }
                        break;

                    case 2:
                        // found a parameter (forward slash or dash prefix)
                        if (Parameter != null)
                        {
                            if (!Parameters.ContainsKey(Parameter))
                            Parameters.Add(Parameter, "true");
                        }
                        Parameter = Parts[1];
                        break;

                    case 3: // param at index 1, value at 2
                        // The last parameter is still waiting:
                        // with no value specified it becomes "true"
                        if (Parameter != null)
                        {
                            if (!Parameters.ContainsKey(Parameter))
                                Parameters.Add(Parameter, "true");
                        }

                        Parameter = Parts[1];

                        // Remove possible enclosing characters (",')
                        if (!Parameters.ContainsKey(Parameter))
                        {
                            Parts[2] = Remover.Replace(Parts[2], "$1");
                            Parameters.Add(Parameter, Parts[2]);
                        }

                        // Cleared so that a following bare value is not taken for this parameter.
                        Parameter = null;
                        break;
                }
            }

            // In case a parameter is still waiting
            if (Parameter != null)
            {
                if (!Parameters.ContainsKey(Parameter))
                    Parameters.Add(Parameter, "true");
            }
        }
	}
}
