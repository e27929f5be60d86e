/*
 * Turns movement into achievement progress each frame. Distance covered while running is reported
 * as DOG_RUN one unit at a time, and an unbroken fall reports DOG_FALL each time its distance
 * passes the next whole-unit threshold. While the dog is dead, only the stored position is
 * updated, so no distance builds up.
 */
using Assets.Scripts.Engine;
using MiriZa.SDK.ExEvent;
using UnityEngine;

public class QuestDogAnalizer : MonoBehaviour
{
    public static QuestDogAnalizer instance;
    public DogBehaviour dogBehaviour;
    public Transform dogTransform;
    public SleepController sleepController;
    public DeathContoller DeathContoller;

    Vector3 oldPos;
    float runStatistic;
    float fallStatistic;
    float nextSendEventFall;

    void Start()
    {
        oldPos = dogTransform.position;
    }

    void Update()
    {
        if (!DeathContoller.IsAlive)
        {
            oldPos = dogTransform.position;
            return;
        }
        if (dogBehaviour.state == MovementState.Run)
        {
            runStatistic += Vector3.Distance(oldPos, transform.position);
        }
        if (dogBehaviour.state == MovementState.Fall)
        {
            fallStatistic += Vector3.Distance(oldPos, transform.position);
        }
        else
        {
            // Leaving the Fall state resets the fall distance and sets the next threshold back to
            // 1.
            fallStatistic = 0;
            nextSendEventFall = 1;
        }
        // Example: a fall of 2.5 units in one frame reports 1 and raises the threshold to 2. The
        // next frame reports 2 and raises it to 3, so at most one fall event is sent per frame.
        if(fallStatistic > nextSendEventFall)
        {
            AchievementEvents.OnProgressAdd.Call(AchievementConditionTypes.DOG_FALL, nextSendEventFall);
            nextSendEventFall += 1;
        }

        // Example: 2.4 units of running in one frame reports 1 and keeps 1.4. The next frame
        // reports 1 more and keeps 0.4, so the remainder carries over.
        if (runStatistic > 1)
        {
            AchievementEvents.OnProgressAdd.Call(AchievementConditionTypes.DOG_RUN, 1);
            runStatistic -= 1;
        }
        oldPos = transform.position;
    }
}
