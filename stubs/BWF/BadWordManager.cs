// Stand-in for the Crosstales bad-word filter: a short word list (badwords.txt, embedded), whole words, case-insensitive.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Crosstales.BWF.Manager
{
    public static class BadWordManager
    {
        static readonly string[] words = new StreamReader(typeof(BadWordManager).Assembly.GetManifestResourceStream("badwords.txt"))
            .ReadToEnd().Split('\n').Select(w => w.Trim()).Where(w => w.Length > 0).ToArray();

        public static bool Contains(string text, string[] sources)
        {
            return words.Any(w => Regex.IsMatch(text, @"\b" + Regex.Escape(w) + @"\b", RegexOptions.IgnoreCase));
        }
    }
}
