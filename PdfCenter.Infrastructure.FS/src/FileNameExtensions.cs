using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace PdfCenter.Infrastructure.FS {
    /// <summary>
    /// Extension helpers that turn arbitrary text into a usable file name and pick a free numbered
    /// name in a folder.
    /// </summary>
    public static class FileNameExtensions
    {
        /// <summary>
        /// This can be used to get a valid filename for a document. 
        /// It takes the full filename and replaces all illegal characters in it by an underscore.
        /// </summary>
        /// <param name="value">The Filename or Filesystem Entry(Directory)</param>
        /// <returns>The filename with illegal chars replaced by underscores</returns>
        /// <exception cref="System.ArgumentException"></exception>
        public static string GetValidFileName(this string value) {
            return value.GetValidFileName("_");
        }

        /// <summary>
        /// This can be used to get a valid filename for a document. 
        /// It takes the full filename and replaces all illegal characters in it by the given value.
        /// </summary>
        /// <param name="value">The Filename or Filesystem Entry(Directory)</param>
        /// <param name="replacementValue">The value that replaces each illegal char</param>
        /// <returns>The filename without illegal chars</returns>
        /// <exception cref="System.ArgumentException"></exception>
        public static string GetValidFileName(this string value, string replacementValue) {
            // Null, empty and whitespace-only input are rejected, so callers never get back an
            // empty name.
            if (string.IsNullOrWhiteSpace(value)) {
                throw new ArgumentException("GetValidFileName expects a string that contains at " +
                    "least one character but received null, empty, or white spaces.", nameof(value));
            }

            // A reserved device name is kept as it is and only prefixed, so "con" becomes "_con";
            // an empty or whitespace replacement falls back to "_" here so the prefix is never
            // lost.
            if (IsProhibitedName(value)) {
                return (string.IsNullOrWhiteSpace(replacementValue) ? "_" : replacementValue) + value;
            } else {
                return value.ReplaceInvalidFileNameSymbols(replacementValue);
            }
        }

        /// <summary>
        /// Built once on first use; '+' and '#' are treated as invalid on top of the platform
        /// lists, and each char becomes a one-char string so StringBuilder.Replace can swap it for
        /// a multi-char replacement.
        /// </summary>
        private static readonly Lazy<string[]> InvalidFileNameChars = new Lazy<string[]>(() => Path.GetInvalidPathChars()
                                                            .Union(Path.GetInvalidFileNameChars())
                                                            .Union(new[] { '+', '#' })
                                                            .Select(c => c.ToString(CultureInfo.InvariantCulture)).ToArray()
                                                            );

        /// <summary>
        /// Compared against the whole lowercased name only, so "con.pdf" or "com10" do not count as
        /// prohibited.
        /// </summary>
        private static readonly List<string> ProhibitedNameList = new List<string> {"aux", "con", "clock$", "nul", "prn", "com1", "com2", "com3", "com4", "com5", "com6",
                "com7", "com8", "com9", "lpt1", "lpt2", "lpt3", "lpt4", "lpt5", "lpt6", "lpt7", "lpt8", "lpt9"};

        private static IReadOnlyList<string> ProhibitedNames { get { return ProhibitedNameList.AsReadOnly(); } }

        private static string ReplaceInvalidFileNameSymbols(this string value, string replacementValue) {
            return value == null
                    ? null
                    : InvalidFileNameChars.Value.Aggregate(new StringBuilder(value), (sb, currentChar) => sb.Replace(currentChar, replacementValue)).ToString();
        }

        public static bool IsInvalidFileNameChar(char value) {
            return InvalidFileNameChars.Value.Contains(value.ToString(CultureInfo.InvariantCulture));
        }

        public static bool IsProhibitedName(string fileName) {
            return ProhibitedNames.Contains(fileName.ToLower(CultureInfo.InvariantCulture));
        }

        public static bool IsValidFileName(this string fileName) {
            return
                !string.IsNullOrWhiteSpace((fileName)) &&
                fileName.All(o => !IsInvalidFileNameChar(o)) &&
                !IsProhibitedName(fileName);
        }

        /// <summary>
        /// Tries value(offset).ext and recurses with offset + 1 until no file exists, e.g. "report"
        /// at offset 1 gives "report(1).pdf", then "report(2).pdf" if that is taken. Each taken
        /// name adds one stack frame.
        /// </summary>
        public static string GenerateFileName(this string value, string path, int offset, string fileExtension = ".pdf") {
            var filename = $@"{path}\{value}({offset}){fileExtension}";

            return File.Exists(filename)
                    ? value.GenerateFileName(path, offset + 1, fileExtension)
                    : filename;
        }
    }
}
