/*
 * Appends timestamped lines to log.txt in the program's base directory, using one lock so that
 * writes from several threads in this process do not interleave.
 */
using System;
using System.IO;
using System.Text;

namespace InstInterface
{
    /// <summary>
    /// Журнал программы: одна строка на запись в log.txt в папке программы.
    /// </summary>
    public static class Logger
    {
        private static readonly object _syncObj = new object();

        private static readonly string _path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log.txt");

        public static void Write(string message, Exception e)
        {
            // Records only the exception's full type name and message, not its stack trace or
            // inner exceptions.
            Append(message + " " + e.GetType().FullName + ": " + e.Message);
        }

        public static void WriteE(string message)
        {
            Append(message);
        }

        private static void Append(string text)
        {
            lock (_syncObj)
            {
                File.AppendAllText(_path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff ") + text + Environment.NewLine, Encoding.UTF8);
            }
        }
    }
}
