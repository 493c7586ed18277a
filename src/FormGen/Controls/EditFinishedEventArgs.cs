/*
 * Tells EditFinished handlers how an edit ended; Revert is the one value a handler sets, and
 * Finish reads it back after the event.
 */
using System;

namespace FormGen
{
    /// <summary>
    /// Data of EditableTextBlock.EditFinished event
    /// </summary>
    public class EditFinishedEventArgs : EventArgs
    {
        public bool Cancelled { get; private set; }
        public bool FinishedWithEnter { get; private set; }
        public bool Revert { get; set; }

        public EditFinishedEventArgs(bool cancelled, bool finishedWithEnter)
        {
            Cancelled = cancelled;
            FinishedWithEnter = finishedWithEnter;
        }
    }
}
