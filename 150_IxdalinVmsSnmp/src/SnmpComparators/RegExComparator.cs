using System;
using System.Text.RegularExpressions;

namespace Ixdalin.Vms.Snmp.SnmpComparators
{
	/// <summary>
	/// Goals:
	/// - static methods to return true or false to how they would match or not
	///   to a specific rule
	/// 
	/// </summary>
	public class RegExComparator
	{
		/// <summary>
		/// Does the Value match the rule
		/// </summary>
		/// <param name="Rule"></param>
		/// <param name="Value"></param>
		/// <returns></returns>
		public static bool DoesRegExMatch(string Rule, string Value)
		{
			string regex=ParseRegEx(Rule);
			
			Regex rx=new Regex(regex);

			// Any match counts. Converted rules are anchored with ^ and $, but brace rules are
			// used as written and may match only part of the value.
			return rx.Match(Value).Length>0;
		}
		
		/// <summary>
		/// Converts the rule string to a normal
		///   Regex format
		///   - * to .* and
		///   - ? to .
		///   The enclosing braces { } are removed if present.
		/// </summary>
		/// <param name="Rule"></param>
		/// <returns></returns>
		private static string ParseRegEx(string Rule)
		{
			// An empty rule matches everything.
			if (Rule.Length==0)
				return ".*";

			// A rule wrapped in braces is treated as a raw regular expression.
			if (Rule[0]=='{' && Rule[Rule.Length-1]=='}')
				return Rule.Substring(1, Rule.Length-2);

			char [] Specials={'[', '\\', '^', '$', '.', '|', '+', '(', ')', '{', '}'};
			int index=0;
			
			while(true)
			{
				index=Rule.IndexOfAny(Specials, index);

				if (index<0)
					break;

				// Each special character gets a backslash. The index skips the backslash and the
				// character, so nothing is escaped twice.
				Rule=Rule.Substring(0, index)+"\\"+Rule.Substring(index);
				index+=2;
			}
			Rule="^"+Rule+"$";
			// * and ? are not in the escape list, so they are turned into wildcards after
			// escaping. For example, "1.3.*" becomes "^1\.3\..*$".
			Rule=Rule.Replace("*", ".*");
			Rule=Rule.Replace('?', '.');

			return Rule;
		}
	}
}
