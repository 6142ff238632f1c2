/*
 * Collects the distinct text tags quoted in the program's C# sources. It walks up from the test
 * binary folder to the folder holding RMSCONFIG.sln, then regex-scans every .cs file under
 * RMSCONFIG/src.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace RMSCONFIG.Tests
{
    /// <summary>
    /// Finds the text tags that the program's sources name (designer Tags and GetText calls).
    /// </summary>
    public static class TagScanner
    {
        public static string RepoRoot()
        {
            var dir = new DirectoryInfo(System.AppDomain.CurrentDomain.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "RMSCONFIG.sln")))
                dir = dir.Parent;
            return dir.FullName;
        }

        public static IEnumerable<string> ProgramTags()
        {
            // Group 1 holds the tag without its quotes, so "Errors.X_1" yields Errors.X_1. Only
            // strings starting with one of the five listed prefixes and a dot match.
            var tag = new Regex("\"((Common|Errors|Sentences|AuditTrailNames|NetVery)\\.[A-Za-z0-9_.-]+)\"");
            return Directory.GetFiles(Path.Combine(RepoRoot(), "RMSCONFIG", "src"), "*.*", SearchOption.AllDirectories)
                .Where(f => f.EndsWith(".cs"))
                .SelectMany(f => tag.Matches(File.ReadAllText(f)).Cast<Match>().Select(m => m.Groups[1].Value))
                .Distinct();
        }
    }
}
