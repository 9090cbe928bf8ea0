/*
 * Carries the data for one recognized mouse gesture: its type and its start and end points, all
 * fixed at construction. AcceptGesture starts false and is the only writable part, so a handler
 * can set it and whoever raised the event can read it back afterwards.
 */
using System;
using System.Drawing;
namespace Snap2Face
{
    public class MouseGestureEventArgs : EventArgs
    {
        private MouseGestureTypes _gestureType;
        private Point _gestureStartPosition;
        private Point _gestureEndPosition;
        private bool _acceptGesture;
        public MouseGestureEventArgs(MouseGestureTypes gestureType, Point gestureStartPosition, Point gestureEndPosition)
        {
            this._gestureType = gestureType;
            this._gestureStartPosition = gestureStartPosition;
            this._gestureEndPosition = gestureEndPosition;
            this._acceptGesture = false;
        }

        #region Class Properties

        public MouseGestureTypes GestureType
        {
            get { return this._gestureType; }
        }
        public Point GestureStartPosition
        {
            get { return this._gestureStartPosition; }
        }
        public Point GestureEndPosition
        {
            get { return this._gestureEndPosition; }
        }
        /// <summary>
        /// Defaults to false; it stays false unless a handler sets it during the event.
        /// </summary>
        public bool AcceptGesture
        {
            get { return this._acceptGesture; }
            set { this._acceptGesture = value; }
        }

        #endregion
    }
}
