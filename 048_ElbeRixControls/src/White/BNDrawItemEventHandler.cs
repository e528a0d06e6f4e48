/*
 * Delegate matching owner-draw item events: a sender plus Windows Forms DrawItemEventArgs.
 */
using System.Windows.Forms;

namespace ElbeRix.Controls.White {
     public delegate void BNDrawItemEventHandler(object sender, DrawItemEventArgs e);
}
