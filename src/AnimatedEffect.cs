/*
 * Base for animations that act on a target control and are driven by a Windows Forms timer. The
 * constructor wires the timer's Tick to the abstract TimerEventProcessor, so each tick runs the
 * subclass's step on the UI thread. Start and Stop only enable and disable the timer, and Stopped
 * reads that state back. Subclasses report changes through TriggerEvent and can use Precalculate
 * to build every step's value in advance.
 */
using System;

using System.Windows.Forms;

namespace Snap2Face
{
    public abstract class AnimatedEffect
    {
        protected Timer m_Timer = new Timer();
        protected Control m_Control;
        protected int m_nSteps;
        protected int m_nCurrentStep;
        public AnimatedEffect()
        {
            m_Timer.Tick += new EventHandler(TimerEventProcessor);
        }
        protected abstract void TimerEventProcessor(object myObject, EventArgs myEventArgs);
        public event AnimationStateChangedEventHandler StateChangedEvent;
        /// <summary>
        /// Raises StateChangedEvent with this effect as sender, and does nothing when no handler is
        /// attached.
        /// </summary>
        protected void TriggerEvent()
        {
            if (StateChangedEvent != null)
                StateChangedEvent(this);
        }
        public int Interval
        {
            get
            {
                return m_Timer.Interval;
            }
            set
            {
                m_Timer.Interval = value;
            }
        }
        public void Start()
        {
            m_Timer.Enabled = true;
        }
        public void Stop()
        {
            m_Timer.Enabled = false;
        }
        public bool Stopped
        {
            get
            {
                return !(m_Timer.Enabled);
            }
        }
        public Control DestinationControl
        {
            get
            {
                return m_Control;
            }
            set
            {
                m_Control = value;
            }
        }
        /// <summary>
        /// Returns steps values that move from val1 to val2. Each value is val1 plus the range
        /// times the running sum of the step weights over their total, using integer division. For
        /// 0 to 100 in 3 steps, the accelerated weights 1,4,9 over 14 give 7,35,100, the
        /// decelerated weights 9,4,1 give 64,92,100, and uniform gives 33,66,100. steps must be at
        /// least 1, because the last entry is indexed at steps - 1.
        /// </summary>
        protected static int[] Precalculate(int val1, int val2, int steps, AnimatedMotions type)
        {
            int[] results = new int[steps];
            int denom = 0;
            int currentSum = 0;
            if (type == AnimatedMotions.UniformMotion)
                denom = steps;
            else
            {
                for (int i = 1; i <= steps; i++)
                    denom += i * i;
            }
            for (int i = 1; i <= steps; i++)
            {
                //Compute the number of steps for this iteration.
                int nSteps = 0;
                switch (type)
                {
                    case AnimatedMotions.DeceleratedMotion: //Quadratic decrease.
                        nSteps = (steps + 1 - i) * (steps + 1 - i);
                        break;
                    case AnimatedMotions.UniformMotion: //Or constant.
                        nSteps = 1;
                        break;
                    case AnimatedMotions.AcceleratedMotion: //Or quadratic increase.
                    default:
                        nSteps = i * i;
                        break;
                }
                currentSum += nSteps;
                //Add the value in steps and store it.
                results[i - 1] = (val2 - val1) * currentSum / denom + val1;
            }
            // Truncation can leave the last sum short of val2, so the last step is pinned to the
            // target exactly.
            results[steps - 1] = val2;   //Avoid any overshooting.
            return results;
        }
    }
}
