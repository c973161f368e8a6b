/*
 * A log handler that replaces Unity's logger. Each message goes three ways: to subscribers as
 * Message.Debug with its stack lines, to a FileDebug log file, and on to the handler that was
 * active before. Create installs it only when debug is requested and subscribes the given console.
 * FileDebug writes each formatted message, its context name and the current stack trace, and
 * flushes after every entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace CyreLor.CONSOLE
{
    public class RealtimeDebug : ILogHandler, ISender
    {
        public string name = "Realtime Debug";
         
        /// <summary>
        /// The field is set when the object is built, before Create swaps the logger, so it keeps
        /// the previous handler and Unity's own output still appears.
        /// </summary>
        ILogHandler defaultLogHandler = Debug.unityLogger.logHandler;
        ILogHandler fileLogHandler;
        private List<ISubscriber> subscribers = new List<ISubscriber>();

        // =======================================================================================
        private RealtimeDebug(string path)
        {       
            fileLogHandler = new FileDebug(path);
        }

        public static void Create(ISubscriber subscriber, string path = "", bool debug = false)
        {
            if (debug)
            {
                // Each call with debug set builds a new handler and file and replaces whatever
                // handler is installed at that time.
                var instance = new RealtimeDebug(path);
                Debug.unityLogger.logHandler = instance;
                instance.AddSubscriber(subscriber);
            }
        }

        public string Description
        {
            get => "[RealtimeDebug] " + name;
            set => name = value;
        }
        public List<ISubscriber> Subscribers => subscribers;
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscribers.Contains(subscriber))
                return;

            subscribers.Add(subscriber);
        }
        public void RemoveSubscriber(ISubscriber observer)
        {
            subscribers.Remove(observer);
        }
        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < subscribers.Count; i++)
                subscribers[i].Reaction(type, parameters);
        }

        // =======================================================================================
        public void LogException(System.Exception exception, UnityEngine.Object context)
        {
            // Exceptions go to subscribers and to the previous handler only, not to the file.
            Event(Message.Debug, LogType.Exception, exception.Message, context, GetStackTrace());
            defaultLogHandler.LogException(exception, context);
        }
        public void LogFormat(LogType logType, UnityEngine.Object context, string format, params object[] args)
        {
            Event(Message.Debug, logType, string.Format(format, args), context, GetStackTrace());
            fileLogHandler.LogFormat(logType, context, format, args);
            defaultLogHandler.LogFormat(logType, context, format, args);
        }

        // =======================================================================================
        string[] GetStackTrace()
        {
            // The current call stack, split into lines. HistoryLog.Stack later skips its first
            // lines.
            return System.Environment.StackTrace.Split('\n');
        }
    }

    public class FileDebug : ILogHandler
    {
        public string name = "File Debug";
        FileStream stream;
        StreamWriter writer;

        public FileDebug(string path)
        {
            // FileMode.Create replaces any existing log file, so each run starts with an empty
            // file.
            stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
            writer = new StreamWriter(stream);
        }

        public void LogException(System.Exception exception, UnityEngine.Object context)
        {
        }
        public void LogFormat(LogType logType, UnityEngine.Object context, string format, params object[] args)
        {
            // Each entry is the formatted text, the context name if there is one, and the full
            // stack trace, followed by a blank line; the flush makes every entry reach the file
            // straight away.
            writer.WriteLine(string.Format(format, args) + (context == null ? "" : " from " + context.name) + System.Environment.StackTrace);
            writer.WriteLine();
            writer.Flush();
        }
    }
}
