/*
 * Wraps a DOTween Tween in Unity CustomYieldInstruction subclasses, so a coroutine can yield on
 * one until the tween reaches a given state. Unity reads keepWaiting each frame and resumes the
 * coroutine once it is false. Every class tests t.active first, so a killed tween always ends the
 * wait. The tween and any threshold are fixed in the constructor.
 */
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>  
    /// Custom YieldInstructions that can be used inside coroutines.  
    /// </summary>  
    public static class DOTweenCYInstruction
    {
        public class WaitForCompletion : CustomYieldInstruction
        {
            private readonly Tween t;

            public WaitForCompletion(Tween tween)
            {
                t = tween;
            }

            public override bool keepWaiting
            {
                get { return t.active && !t.IsComplete(); }
            }
        }

        public class WaitForRewind : CustomYieldInstruction
        {
            private readonly Tween t;

            public WaitForRewind(Tween tween)
            {
                t = tween;
            }

            public override bool keepWaiting
            {
                // Waits until the tween has played at least once and its position times (completed
                // loops + 1) is zero, meaning it is back at the start; a tween still at 0 before
                // its first play keeps waiting.
                get { return t.active && (!t.playedOnce || t.position * (t.CompletedLoops() + 1) > 0); }
            }
        }

        public class WaitForKill : CustomYieldInstruction
        {
            private readonly Tween t;

            public WaitForKill(Tween tween)
            {
                t = tween;
            }

            public override bool keepWaiting
            {
                get { return t.active; }
            }
        }


        public class WaitForElapsedLoops : CustomYieldInstruction
        {
            private readonly Tween t;
            private readonly int elapsedLoops;

            public WaitForElapsedLoops(Tween tween, int elapsedLoops)
            {
                t = tween;
                this.elapsedLoops = elapsedLoops;
            }

            public override bool keepWaiting
            {
                // Stops once CompletedLoops reaches elapsedLoops, so an elapsedLoops of 0 or less
                // never waits.
                get { return t.active && t.CompletedLoops() < elapsedLoops; }
            }
        }

        public class WaitForPosition : CustomYieldInstruction
        {
            private readonly Tween t;
            private readonly float position;

            public WaitForPosition(Tween tween, float position)
            {
                t = tween;
                this.position = position;
            }

            public override bool keepWaiting
            {
                // Position is scaled by completed loops plus one: at position 0.5 with 1 completed
                // loop the value is 1.0, so a target of 0.8 already stops the wait.
                get { return t.active && t.position * (t.CompletedLoops() + 1) < position; }
            }
        }

        public class WaitForStart : CustomYieldInstruction
        {
            private readonly Tween t;

            public WaitForStart(Tween tween)
            {
                t = tween;
            }

            public override bool keepWaiting
            {
                get { return t.active && !t.playedOnce; }
            }
        }
    }
}
