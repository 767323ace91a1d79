using System.IO;

namespace Symenex.Helpers
{
    /// <summary>
    /// Checks whether a document's name can be shown as a file name.
    /// </summary>
    public static class DocumentNameProcessing
    {
        /// <summary>
        /// True when the part after the last '\' or '/' holds a character that no file name may hold.
        /// </summary>
        public static bool CheckIfContainsInvalidFileNameCharacters(string text)
        {
            var fileName = text.Substring(text.LastIndexOfAny(new[] { '\\', '/' }) + 1);
            return fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0;
        }

        /// <summary>
        /// True when the text holds a character that no path may hold.
        /// </summary>
        public static bool CheckIfContainsInvalidFilePathCharacters(string text)
        {
            return text.IndexOfAny(Path.GetInvalidPathChars()) >= 0;
        }
    }
}
