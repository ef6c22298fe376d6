/*
 * Every write and clear takes one shared static lock and swallows any I/O failure, so logging
 * never throws to its caller; the level number only picks the word written after the timestamp.
 */
using System;
using System.IO;

namespace Common
{
    /// <summary>
    /// Appends timestamped lines to the program's log file, beside the program.
    /// </summary>
    public class Logger
    {
        public const int ALL = 0;
        public const int INFO = 1;
        public const int ERROR = 2;

        private static readonly object mLock = new object();

        public static string LogFile
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TelteLor.log"); }
        }

        public static void append(string aMessage, int aLevel)
        {
            // Any level other than INFO or ERROR is written as ALL, including unknown numbers such
            // as 7.
            string lLevel = aLevel == ERROR ? "ERROR" : aLevel == INFO ? "INFO" : "ALL";
            try
            {
                lock (mLock)
                    File.AppendAllText(LogFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + lLevel + " " + aMessage + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }

        public static void ClearLogs()
        {
            try
            {
                lock (mLock)
                    File.WriteAllText(LogFile, string.Empty);
            }
            catch (Exception)
            {
            }
        }
    }
}
