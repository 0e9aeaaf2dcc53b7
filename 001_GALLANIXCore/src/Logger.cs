/*
 * Writes level- and time-stamped messages to both a log file and the console, creating the log
 * directory on first use; an overload first fills %v placeholders from an argument array with the
 * same in-order substitution as Intl.
 */
using GALLANIX.Core.Languages;
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace GALLANIX.Core
{
    
    public enum LogLevel
    {
        Error, Warning, Info
    }
    
    public class Logger
    {

        private static bool wasDirectoryChecked = false;

        /// <summary>
        /// Fixed once when the type initializes: the executable's directory, a Logs subfolder and a
        /// timestamped file name, so a run appends to one file.
        /// </summary>
        public static readonly string LogPath = 
            Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Logs", "Log-" + DateTime.Now.ToString("dd-MM-yyyy-HH-mm-ss") + ".txt");
        
        public static string GenerateMessage(LogLevel level, string message)
        {
            return "[" + level.ToString().ToUpper() + "] [" + DateTime.Now.ToString("dd/MM/yyyy H:mm:ss") + "] " + message;
        }

        public static void Log(LogLevel level, string message)
        {
            // The directory check runs only on the first call; if the folder disappears later,
            // append errors are swallowed below and messages still reach the console.
            if (!wasDirectoryChecked)
            {
                wasDirectoryChecked = true;
                if (!Directory.Exists(Path.GetDirectoryName(LogPath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(LogPath));
                }
            }
            
            message = GenerateMessage(level, message);
            try
            {
                File.AppendAllText(LogPath, message + "\r\n");
            } catch {}
            Console.WriteLine(message);
        }

        public static void Log(LogLevel level, string message, string[] args)
        {
            Log(level, FormatArguments(message, args));
        }

        private static String FormatArguments(String message, String[] args)
        {
            string formatted = message;
            int pMatches = Regex.Matches(message, "%v").Count;
            int searchFrom = 0;
            for (int i = 0; i < pMatches; ++i)
            {
                formatted = ReplaceFirst(formatted, "%v", args[i], ref searchFrom);
            }
            return formatted;
        }

        private static string ReplaceFirst(string text, string search, string replace, ref int searchFrom)
        {
            int pos = text.IndexOf(search, searchFrom);
            if (pos < 0)
            {
                return text;
            }
            // Moving past the inserted text stops a %v inside an argument from being substituted
            // again.
            searchFrom = pos + replace.Length;
            return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
        }

    }
}
