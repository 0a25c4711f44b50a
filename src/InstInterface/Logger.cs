using System;
using System.IO;

namespace InstInterface
{
    /// <summary>
    /// Журнал установщика: каждая строка с временем, номером процесса и статусом пишется в файл LogFileName
    /// (по умолчанию InstHost.log во временной папке).
    /// </summary>
    public static class Logger
    {
        public enum MessageStatus
        {
            Info,
            Success,
            LogOnly,
            Warning,
            WARNING = Warning,
            WARN = Warning,
            Error,
            ERROR = Error,
            FAILURE = Error,
            Critical,
            FatalError = Critical
        }

        private static readonly object _sync = new object();

        public static string LogFileName = Path.Combine(Path.GetTempPath(), "InstHost.log");

        public static int ProcessId { get; set; }

        public static void Write(string text)
        {
            Write(text, MessageStatus.Info);
        }

        public static void Write(string text, MessageStatus status)
        {
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}: {3}", DateTime.Now, ProcessId, status, text);
            lock (_sync)
            {
                try
                {
                    File.AppendAllText(LogFileName, line + Environment.NewLine);
                }
                catch (Exception)
                {
                }
            }
        }

        public static void WriteE(string text)
        {
            Write(text, MessageStatus.Error);
        }

        public static void WriteW(string text)
        {
            Write(text, MessageStatus.Warning);
        }
    }
}
