/*
 * Console history entries. The base class holds a message and a timestamp and gives defaults;
 * HistoryLog adds a context object and stack lines for captured log output, and HistoryCheat adds
 * whether a typed cheat was recognised. The console builds its display text from HistoryString and
 * Stack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.CONSOLE
{
    public abstract class History
    {
        protected string message = "";
        protected DateTime dateTime;

        /// <summary>
        /// The timestamp is wrapped in brackets and coloured cyan, with a trailing space, so
        /// subclasses can prepend it straight to the message.
        /// </summary>
        protected string DateFormat => ("[" + dateTime.GetTimeString() + "] ").FormatString("color:cyan");

        public virtual bool IsDebug => false;

        public string Message => message;
        public virtual string HistoryString => "";
        public virtual List<string> Stack(int startIndex = 5)
        {
            return new List<string>();
        }
    }

    public class HistoryLog : History
    {
        UnityEngine.Object context;
        string[] stack;

        protected bool showStack = false;

        public override bool IsDebug => true;

        public override string HistoryString =>
            DateFormat
            + message
            + (context == null ? "" : " from " + context.name.FormatString("color:yellow"));

        public override List<string> Stack(int startIndex = 5)
        {
            if (stack == null || showStack == false) return new List<string>();

            List<string> result = new List<string>();
            for (int i = startIndex; i < stack.Length; i++)
                result.Add(stack[i]);
            return result;
        }

        /// <summary>
        /// The timestamp is taken here, so each entry shows when it was created and not when it is
        /// drawn.
        /// </summary>
        public HistoryLog(string message, UnityEngine.Object context, string[] stack)
        {
            this.message = message;
            this.context = context;
            this.stack = stack;
            this.dateTime = DateTime.Now;
        }
    }
    public class HistoryCheat : History
    {
        bool isOk = true;

        public override bool IsDebug => false;

        /// <summary>
        /// Recognised commands end in green " - done" and unknown ones in red " - not found!".
        /// </summary>
        public override string HistoryString =>
             DateFormat
            + message
            + (isOk ? " - done".FormatString("color:green") : " - not found!".FormatString("color:red"));

        public HistoryCheat(string message, bool isOk)
        {
            this.message = message;
            this.isOk = isOk;
            this.dateTime = DateTime.Now;
        }
    }
}
