using System.IO;

namespace GALLANIX.FileTransfer
{
    /// <summary>
    /// General file utilities related to reading/writing files.
    /// </summary>
    public class FileUtils
    {
        /// <summary>
        /// Whether the filePath given goes to a valid file.
        /// </summary>
        public static bool FileExists(string filePath)
        {
            // File.Exists returns false for directories, null or invalid paths, and unreadable
            // locations.
            return File.Exists(filePath);
        }
    }
}
