/*
 * Allows at most one dialog to be open at a time, and can reserve the next opening for one dialog
 * type. TryOpenDialog claims the slot and Close releases it. WaitFor sets a reservation that the
 * matching dialog consumes when it opens.
 */
using System;

namespace Elberix.Flow.Studio.Common.Forms.Handlers
{
    public class DialogHandler
    {
        private readonly Object lockObject = new object();
        private bool hasOpenDialog;
        private DialogType waitingFor;

        public bool TryOpenDialog(DialogType dialog)
        {
            // While a reservation is set, a dialog of any other type is refused before the lock is
            // taken, even if the slot is free.
            if (waitingFor != DialogType.None && waitingFor != dialog)
                return false;

            lock (lockObject)
            {
                if (hasOpenDialog)
                    return false;

                hasOpenDialog = true;
            }

            // The reservation is cleared only after a successful open of the awaited type, so it
            // covers a single opening.
            if (waitingFor == dialog)
                waitingFor = DialogType.None;

            return true;
        }

        public void WaitFor(DialogType dialog)
        {
            waitingFor = dialog;
        }

        /// <summary>
        /// Releases the slot whichever dialog holds it, so each call should follow a successful
        /// TryOpenDialog.
        /// </summary>
        public void Close()
        {
            lock (lockObject)
            {
                hasOpenDialog = false;
            }
        }
    }
}
