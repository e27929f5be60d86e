// Replacement for the MiriZa SDK's WaitTimerYieldInstruction (MiriZa.Utils), written from its
// callers: a yield instruction that waits a time on unscaled (real) time. Reset starts the wait
// again; the callers pass either a new time (TaskLocationController: Reset(1f) on a 1 s timer) or
// 0 (TrialGameManager, TrialDogManager: Reset(0) on a 10 s / 60 s timer, whose tick is that time),
// so a time above 0 replaces the wait and 0 or less keeps the one given at construction.
using UnityEngine;

namespace MiriZa.Utils
{
    public class WaitTimerYieldInstruction : CustomYieldInstruction
    {
        float _time;
        float _until;

        public WaitTimerYieldInstruction(float time)
        {
            _time = time;
            _until = Time.realtimeSinceStartup + time;
        }

        public void Reset(float time)
        {
            if (time > 0f)
                _time = time;
            _until = Time.realtimeSinceStartup + _time;
        }

        public override bool keepWaiting
        {
            get { return Time.realtimeSinceStartup < _until; }
        }
    }
}
