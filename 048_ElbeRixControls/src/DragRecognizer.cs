/*
 * Decides when a mouse press becomes a drag: it keeps the press point and tells its delegate once
 * a move goes beyond the system drag size on either axis.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ElbeRix.Controls
{
    public class DragRecognizer
    {
        private readonly Point _startPoint;
        private readonly IDragRecognizerDelegate _delegate;

        public DragRecognizer(Point startPoint, IDragRecognizerDelegate del)
        {
            _startPoint = startPoint;
            _delegate = del;
        }

        public void MouseMove(Point newPoint)
        {
            // Every further move past the threshold notifies again; the owner stops this by
            // discarding the recognizer.
            if (Math.Abs(newPoint.X - _startPoint.X) > SystemInformation.DragSize.Width || 
                Math.Abs(newPoint.Y -_startPoint.Y) > SystemInformation.DragSize.Height)
            {
                _delegate.DragStarted();
            }
        }
    }
}
