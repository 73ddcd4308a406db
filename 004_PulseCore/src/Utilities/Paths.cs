namespace Pulse.Core.Utilities
{
    using System;
    using System.IO;

    public static class Paths
    {
        private const string APP_FOLDER_NAME = "Pulse";
        private const string GD_FOLDER_NAME = "GD";
        private const int MAX_UNIQUE_PATH_TRIES = 1000;

        /// <summary>
        /// The per-user folder of Rules.xml and Database.sqlite; it is created when missing.
        /// </summary>
        public static string GetAppDataDirectory()
        {
            var directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), APP_FOLDER_NAME);
            Directory.CreateDirectory(directory);
            return directory;
        }

        /// <summary>
        /// The data folder shared with the messenger program (its forwarding folder lies below).
        /// </summary>
        public static string GetGdDataDirectory()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), GD_FOLDER_NAME);
        }

        /// <summary>
        /// Gives the path itself when no file is there, else the first free "name_N.ext" beside it.
        /// </summary>
        public static bool GetUniquePath(string path, out string uniquePath)
        {
            var directory = Path.GetDirectoryName(path) ?? "";
            var name = Path.GetFileNameWithoutExtension(path);
            var extension = Path.GetExtension(path);

            uniquePath = path;
            for (var i = 1; File.Exists(uniquePath); i++)
            {
                if (i > MAX_UNIQUE_PATH_TRIES)
                {
                    uniquePath = null;
                    return false;
                }
                uniquePath = Path.Combine(directory, $"{name}_{i}{extension}");
            }

            return true;
        }
    }
}
