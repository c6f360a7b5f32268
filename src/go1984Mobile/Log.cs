/*
 * Keeps a bounded, timestamped in-memory log of text lines and passes error lines on to
 * LogError.Instance. Every write helper funnels into Writeln(LogLevel, string). That method locks
 * the instance, drops the oldest line when the queue is full and appends the new one. For errors
 * on any instance other than LogError.Instance, it also writes the line there and raises NewEntry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics; // Using Debug include

namespace go1984Mobile
{
    public partial class Log
    {
        public enum LogLevel
        {
            logError = 0,
            logWarning,
            logInfo,
            logVerbose,
        };

        /// <summary>
        /// Oldest line at the front; holds at most _MaxLineCount lines as long as the limit is not
        /// lowered.
        /// </summary>
        protected Queue<String> _LogQueue;
        private int _MaxLineCount;

        public Log(int MaxLineCount)
        {
            _MaxLineCount = MaxLineCount;
            _LogQueue = new Queue<String>(MaxLineCount);
        }

        public Queue<String> LogQueue
        {
            get { return _LogQueue; }
            set { _LogQueue = value; }
        }

        public int MaxLineCount
        {
            get { return _MaxLineCount; }
            // Lowering the limit does not trim the queue now: each later write removes only one
            // old line, so an over-full queue shrinks by at most one per write.
            set { _MaxLineCount = value; }
        }

        public event NewEntryEventHandler NewEntry;

        protected virtual void OnNewEntry(NewEntryEventArgs e)
        {
            if (NewEntry != null)
                NewEntry(this, e);
        }

        // writeln to local log
        public void Writeln(LogLevel logLevel, string Line)
        {
            // The timestamp is joined straight to the text with no separator.
            string sLine = DateTime.Now.ToString("yyMMdd HH:mm:ss:ffff")
                         + Line;

            // The lock keeps the count check, dequeue and enqueue together when several threads
            // write.
            lock (this)
            {
                // Check LineCount
                // If we're on the limit, we dequeue one entry.
                // Since memory is allocated for the total line count
                // we do not need to allocate anything here.
                if (_LogQueue.Count >= _MaxLineCount)
                    _LogQueue.Dequeue();

                // Write to the log window
                _LogQueue.Enqueue(sLine);

                // errors only
                if (logLevel == LogLevel.logError)
                {
                    // A LogError should never fail.
                    if (this != LogError.Instance)
                    {
                        // The line passed on already carries this instance's timestamp, so the
                        // LogError copy gets a second one.
                        LogError.Instance.Writeln(logLevel, sLine);

                        // Send the event
                        NewEntryEventArgs myEntryEventArgs
                            = new NewEntryEventArgs();
                        myEntryEventArgs.Entry = sLine;
                        // NewEntry fires only for errors and runs while the lock is held.
                        OnNewEntry(myEntryEventArgs);
                    }
                }
            } // lock (this)
        } // public void Writeln(LogLevel logLevel, string Line)

        public void WritelnError(string Line)
        {
            Writeln(LogLevel.logError, Line);
        }

        public void WritelnWarning(string Line)
        {
            Writeln(LogLevel.logWarning, Line);
        }

        public void WritelnInfo(string Line)
        {
            Writeln(LogLevel.logInfo, Line);
        }

        public void WritelnVerbose(string Line)
        {
            Writeln(LogLevel.logVerbose, Line);
        }

        public void Writeln(Exception ex)
        {
            try
            {
                // A null ex throws on ex.Message, and the catch then logs the fixed fallback text
                // instead.
                Writeln(LogLevel.logError,
                        ex.Message
                        + " Source: " + ex.Source);
            }
            catch
            {
                Writeln(LogLevel.logError, "Exception exception!");
            }
        }

        public class NewEntryEventArgs : EventArgs
        {
            private String _Entry;

            public String Entry
            {
                get { return _Entry; }
                set { _Entry = value; }
            }
        }

    }

} // namespace
