/*
 * Builds the column of floor buttons for the current factory, keeps one of them marked active, and
 * flags floors whose required level the player has reached. Start subscribes to floor changes and
 * level-ups, sizes the column and takes one pooled indicator per floor. FloorChange moves the
 * active mark. CheckUnlockAvailable walks floorLockLevels in order and uses a persisted counter,
 * so each floor is notified once.
 */
using GarnoNo;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FloorIndicatorHandler : RGMonoBehaviour
{
    public static string FloorNotificationCountKey = "FloorNotificationCount";

    /// <summary>
    /// Holds the required levels for floors 2 and up, in order, so entry k belongs to floor index k
    /// + 1. It stays empty when factories are already unlocked.
    /// </summary>
    public List<int> floorLockLevels;

    List<FloorIndicator> floorIndicators;
    FloorIndicator activeFloorIndicator;
    FloorIndicatorState previousFloorState;

    bool isFloorNotificationCountLoaded;
    int floorNotificationCount;

    /// <summary>
    /// Starts at 1 and is read from PlayerPrefs once, then cached, and every set writes through to
    /// PlayerPrefs. It is the next floor index to notify and also one past the lock level to
    /// compare.
    /// </summary>
    public int FloorNotificationCount
    {
        get
        {
            if (!isFloorNotificationCountLoaded)
            {
                floorNotificationCount = PlayerPrefs.GetInt(FloorNotificationCountKey, 1);
                isFloorNotificationCountLoaded = true;
            }

            return floorNotificationCount;
        }
        set
        {
            floorNotificationCount = value;
            PlayerPrefs.SetInt(FloorNotificationCountKey, floorNotificationCount);
        }
    }

    private void Start()
    {
        FactoryManager.Instance.OnFloorChange += FloorChange;
        LevelManager.Instance.OnLevelUp += CheckUnlockAvailable;

        if (FactoryManager.Instance.NumberOfFloors < 2) //if the factory has a single floor, then hide this bottom left UI
        {
            gameObject.SetActive(false);
            return;
        }

        floorIndicators = new List<FloorIndicator>();
        floorLockLevels = new List<int>();

        if (FactoryManager.Instance.NumberOfFloors > 3)
        {
            int extraFloorCount = FactoryManager.Instance.NumberOfFloors - 3;
            // Moves the column up 23 units for each floor beyond three, so with 5 floors it moves
            // up 46.
            this.rectTransform.localPosition += new Vector3(0f, 23 * extraFloorCount);
        }

        if (!ABManager.Instance.FirebaseConfigDetails.IsFactoriesUnlocked) //if factories are not unlocked, create unock conditions
        {
            for (int i = 1; i < FactoryManager.Instance.NumberOfFloors; i++)
            {
                floorLockLevels.Add(FactoryManager.Instance.FactorySetup.Factories.ElementAt(i).RequiredLevel);
            };
        }

        for (int i = 0; i < FactoryManager.Instance.NumberOfFloors; i++)
        {
            FloorIndicator indicator = ObjectPooler.Instance.GetPooledObject<FloorIndicator>(string.Empty);
            floorIndicators.Add(indicator);
            indicator.Init(i + 1);
            indicator.transform.SetParent(transform, false);
            // Each new indicator is placed first, so the highest floor ends up as the first child
            // and floor 1 as the last.
            indicator.transform.SetAsFirstSibling();
            indicator.OnFloorTap += FloorChange;

        }


        // Floor index 0 starts as the active floor.
        activeFloorIndicator = floorIndicators.ElementAt(0);
        activeFloorIndicator.ChangeAnimState((int)FloorIndicatorState.Active);
    }

    private void FloorChange(int index)
    {
        FactoryManager.Instance.SetFloor(index);
        activeFloorIndicator.ChangeAnimState((int)FloorIndicatorState.Inactive);
        activeFloorIndicator = floorIndicators.ElementAt(index);
        activeFloorIndicator.ChangeAnimState((int)FloorIndicatorState.Active);
    }

    private void CheckUnlockAvailable()
    {
        // Stops once every lock level has been notified, or when there are none: with lock levels
        // [5, 10], checks end once the counter reaches 3.
        if (floorLockLevels.Count < FloorNotificationCount || floorLockLevels.Count == 0)
            return;

        // With lock levels [5, 10] and the counter at 1, reaching level 5 notifies indicator 1
        // (floor 2) and raises the counter to 2, so the next check waits for level 10. Each
        // level-up checks at most one floor.
        if (LevelManager.Instance.CurrentLevel >= floorLockLevels.ElementAt(FloorNotificationCount - 1))
        {
            var indicator = floorIndicators.ElementAt(FloorNotificationCount);
            indicator.ChangeAnimState((int)FloorIndicatorState.Notify);
            indicator.ScaleUpDown();
            FloorNotificationCount += 1;
            GarnoNo.MonoSingleton<GameManager>.Instance.ActivateNotificationPanel(0.01f);
        }
    }

    private void OnDestroy()
    {
        // Unity's null check skips managers already destroyed during teardown.
        if(LevelManager.Instance)
            LevelManager.Instance.OnLevelUp -= CheckUnlockAvailable;


        if (FactoryManager.Instance)
            FactoryManager.Instance.OnFloorChange -= FloorChange;
    }

}
