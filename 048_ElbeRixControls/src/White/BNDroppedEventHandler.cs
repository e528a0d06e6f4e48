/*
 * Delegate for a dropped-down notification, carrying a sender and plain EventArgs.
 */
using System;

namespace ElbeRix.Controls.White {
   public delegate void BNDroppedDownEventHandler(object sender, EventArgs e);
}
