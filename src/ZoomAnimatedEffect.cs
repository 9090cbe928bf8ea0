/*
 * Animates a control's size about a fixed centre. Zoom precomputes a width and a height for each
 * step; each TimerEventProcessor call applies the next pair, and after the last step it stops and
 * raises the state-changed event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Snap2Face
{
    /// <summary>
    /// Sizes a control step by step about its centre and raises StateChangedEvent at the last step.
    /// </summary>
    public class ZoomAnimatedEffect : AnimatedEffect
    {
        private int[] widths;
        private int[] heights;
        private Point center;

        public void Zoom(Control c, int w1, int w2, int h1, int h2, int steps, AnimatedMotions type)
        {
            Stop();
            m_Control = c;
            m_nSteps = steps;
            m_nCurrentStep = 0;
            widths = Precalculate(w1, w2, steps, type);
            heights = Precalculate(h1, h2, steps, type);
            // The centre comes from the bounds before the zoom starts and is kept fixed for every
            // step. For example, centre (50, 40) with a step size of 20×10 gives bounds (40, 35,
            // 20, 10).
            center = new Point(c.Left + c.Width / 2, c.Top + c.Height / 2);
            Start();
        }

        protected override void TimerEventProcessor(object myObject, EventArgs myEventArgs)
        {
            // Reads both arrays at m_nCurrentStep, so each must hold at least m_nSteps entries.
            int w = widths[m_nCurrentStep];
            int h = heights[m_nCurrentStep];
            m_Control.Bounds = new Rectangle(center.X - w / 2, center.Y - h / 2, w, h);
            // Stops before raising the event, so no further call applies a step beyond the last
            // one.
            if (++m_nCurrentStep == m_nSteps)
            {
                Stop();
                TriggerEvent();
            }
        }
    }
}
