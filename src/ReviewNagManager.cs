/*
 * Rate-limits review requests: a check passes at most once per six minutes of Time.time, and only
 * from level 3 upward. Because the timestamp starts at zero, the first request needs more than six
 * minutes of play.
 */
using GarnoNo;
using UnityEngine;

public class ReviewNagManager : GarnoNo.MonoSingleton<ReviewNagManager>
{
    public void CheckReviewRequest()
    {
        if (Time.time - lastSpawnTime > nagSpawnInterval && MonoSingleton<LevelManager>.Instance.CurrentLevel >= 3)
        {
            lastSpawnTime = Time.time;
            RequestReview();
        }
    }

    private void RequestReview()
    {
    }

    private float lastSpawnTime;
    private float nagSpawnInterval = 6 * 60f;
}
