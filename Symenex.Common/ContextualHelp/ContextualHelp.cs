using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Symenex.ContextualHelp
{
    /// <summary>
    /// Help topics are files in the Help folder under the base folder, named after the flag with
    /// any extension (Help/Terms.htm).
    /// </summary>
    public class ContextualHelp : IDisposable
    {
        private Process _process;

        public bool IsAvailable(string flag)
        {
            return FindTopic(flag) != null;
        }

        /// <summary>
        /// Opens the flag's topic with the system's viewer.
        /// </summary>
        public void Show(string flag)
        {
            var topic = FindTopic(flag);
            if (topic != null)
            {
                _process?.Dispose();
                _process = Process.Start(new ProcessStartInfo(topic) { UseShellExecute = true });
            }
        }

        public void Dispose()
        {
            _process?.Dispose();
            _process = null;
        }

        private static string FindTopic(string flag)
        {
            var helpFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help");
            if (string.IsNullOrEmpty(flag) || !Directory.Exists(helpFolder))
            {
                return null;
            }
            return Directory.GetFiles(helpFolder, flag + ".*").FirstOrDefault();
        }
    }
}
