using System;

namespace Snap2Face
{
    /// <summary>
    /// A move effect that the program only constructs: its steps do nothing.
    /// </summary>
    public class MoveAnimatedEffect : AnimatedEffect
    {
        protected override void TimerEventProcessor(object myObject, EventArgs myEventArgs)
        {
        }
    }
}
