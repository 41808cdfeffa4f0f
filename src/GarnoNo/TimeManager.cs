using UnityEngine;

namespace GarnoNo
{
    public static class TimeManager
    {
        public static float DeltaTime => Time.deltaTime;

        public static float FixedDeltaTime => Time.fixedDeltaTime;
    }
}
