// Stand-in for the ArabicSupport plug-in: joins Persian and Arabic letters into their Unicode
// presentation forms (isolated, final, initial, medial; lam-alef ligatures) and orders the line
// for left-to-right display. Other characters pass through, and runs of them keep their order.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ArabicSupport
{
	public static class ArabicFixer
	{
		// letter -> isolated, final, initial, medial (0 where the letter joins only to the right)
		static readonly Dictionary<char, char[]> forms = new Dictionary<char, char[]>();
		static readonly Dictionary<char, char[]> lamAlef = new Dictionary<char, char[]>
		{
			{ '\u0622', new[] { '\uFEF5', '\uFEF6' } }, { '\u0623', new[] { '\uFEF7', '\uFEF8' } },
			{ '\u0625', new[] { '\uFEF9', '\uFEFA' } }, { '\u0627', new[] { '\uFEFB', '\uFEFC' } },
		};

		static void Add(char letter, int first, bool dual)
		{
			forms[letter] = dual
				? new[] { (char)first, (char)(first + 1), (char)(first + 2), (char)(first + 3) }
				: new[] { (char)first, (char)(first + 1), '\0', '\0' };
		}

		static ArabicFixer()
		{
			forms['\u0621'] = new[] { '\uFE80', '\uFE80', '\0', '\0' };
			foreach (var (c, f) in new[] { ('\u0622', 0xFE81), ('\u0623', 0xFE83), ('\u0624', 0xFE85), ('\u0625', 0xFE87),
				('\u0627', 0xFE8D), ('\u0629', 0xFE93), ('\u062F', 0xFEA9), ('\u0630', 0xFEAB), ('\u0631', 0xFEAD),
				('\u0632', 0xFEAF), ('\u0648', 0xFEED), ('\u0649', 0xFEEF), ('\u0698', 0xFB8A) })
				Add(c, f, false);
			foreach (var (c, f) in new[] { ('\u0626', 0xFE89), ('\u0628', 0xFE8F), ('\u062A', 0xFE95), ('\u062B', 0xFE99),
				('\u062C', 0xFE9D), ('\u062D', 0xFEA1), ('\u062E', 0xFEA5), ('\u0633', 0xFEB1), ('\u0634', 0xFEB5),
				('\u0635', 0xFEB9), ('\u0636', 0xFEBD), ('\u0637', 0xFEC1), ('\u0638', 0xFEC5), ('\u0639', 0xFEC9),
				('\u063A', 0xFECD), ('\u0641', 0xFED1), ('\u0642', 0xFED5), ('\u0643', 0xFED9), ('\u0644', 0xFEDD),
				('\u0645', 0xFEE1), ('\u0646', 0xFEE5), ('\u0647', 0xFEE9), ('\u064A', 0xFEF1), ('\u067E', 0xFB56),
				('\u0686', 0xFB7A), ('\u06A9', 0xFB8E), ('\u06AF', 0xFB92), ('\u06CC', 0xFBFC) })
				Add(c, f, true);
		}

		static bool JoinsForward(char c) { return forms.TryGetValue(c, out var f) && f[2] != '\0'; }

		public static string Fix(string str)
		{
			if (string.IsNullOrEmpty(str)) return str;
			return string.Join("\n", str.Split('\n').Select(FixLine));
		}

		static string FixLine(string line)
		{
			var shaped = new StringBuilder();
			for (int i = 0; i < line.Length; i++)
			{
				char c = line[i];
				if (!forms.TryGetValue(c, out var f)) { shaped.Append(c); continue; }
				bool joinPrev = i > 0 && JoinsForward(line[i - 1]);
				if (c == '\u0644' && i + 1 < line.Length && lamAlef.TryGetValue(line[i + 1], out var lig))
				{
					shaped.Append(joinPrev ? lig[1] : lig[0]);
					i++;
					continue;
				}
				bool joinNext = f[2] != '\0' && i + 1 < line.Length && forms.ContainsKey(line[i + 1]);
				shaped.Append(joinPrev && joinNext ? f[3] : joinPrev ? f[1] : joinNext ? f[2] : f[0]);
			}
			// Right-to-left for display left to right, with runs of Latin letters and digits kept in order.
			var reversed = shaped.ToString().Reverse().ToArray();
			var result = new StringBuilder();
			for (int i = 0; i < reversed.Length;)
			{
				if (!char.IsLetterOrDigit(reversed[i]) || reversed[i] > '\u00FF') { result.Append(reversed[i++]); continue; }
				int j = i;
				while (j < reversed.Length && (char.IsLetterOrDigit(reversed[j]) && reversed[j] <= '\u00FF' || reversed[j] == '.' && j + 1 < reversed.Length && char.IsDigit(reversed[j + 1]))) j++;
				for (int k = j - 1; k >= i; k--) result.Append(reversed[k]);
				i = j;
			}
			return result.ToString();
		}
	}
}
