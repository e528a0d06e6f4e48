/*
 * Delegate for measuring an owner-drawn item, taking a sender and MeasureItemEventArgs.
 */
using System.Windows.Forms;

namespace ElbeRix.Controls.White {
    public delegate void BNMeasureItemEventHandler(object sender, MeasureItemEventArgs e);
}
