/*
 * Event data holding a text and a flag, both set by the constructor and changeable later.
 */
using System;

namespace EvraLix.Events
{
    public class HistoryEventArgs : EventArgs
    {
        public HistoryEventArgs(string historyText, bool newLine)
        {
            Text = historyText;
            NewLine = newLine;
        }

        public string Text { get; set; }

        public bool NewLine { get; set; }
    }
}
