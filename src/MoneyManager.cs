/*
 * Spawns a pooled MoneyGained label for each payout. AddMoney doubles the amount while the
 * WorkFaster booster is active and reports it to GameManager. It then picks a spot at the
 * product's height that alternates between a right band and a left band, retrying so it does not
 * sit on a label still in GainedMoneys. Labels remove themselves from that list when their
 * animation completes.
 */
using GarnoNo;
using System.Collections.Generic;
using UnityEngine;

public class MoneyManager : MonoSingleton<MoneyManager>
{
    public List<MoneyGained> GainedMoneys;

    private float posY;
    private float offsetY = 1.4f;

    private bool spawnOnRight = true;

    private void Awake()
    {

    }

    // Start is called before the first frame update
    void Start()
    {
        // AddMoney relies on this list, so it needs Start to have run.
        GainedMoneys = new List<MoneyGained>();
    }

    public void AddMoney(double amount, float productPosY)
    {
        MoneyGained _moneyGained = ObjectPooler.Instance.GetPooledObject<MoneyGained>();

        amount *= MarketManager.Instance.IsBoosterActive(BoosterType.WorkFaster) ? 2 : 1;
        GameManager.Instance.CurrencyAdded(amount);

        posY = productPosY;

        Vector3 addPosition = GetRandomPositionForMoney();

        // The loop makes up to five checks. The position drawn after the last failed check is used
        // without being checked.
        for (int i = 0; i < 5; i++)
        {
            if (CanLocateMoney(addPosition))
            {
                break;
            }
            else
            {
                addPosition = GetRandomPositionForMoney();
            }
        }

        // The offset is added after the overlap check, which allows for it.
        addPosition.y += offsetY;

        _moneyGained.ShowAlt(amount, addPosition);
        GainedMoneys.Add(_moneyGained);
    }

    private bool CanLocateMoney(Vector3 position)
    {
        foreach (var item in GainedMoneys)
        {
            // Overlap means within 1.2 horizontally and 0.28 vertically of a label's current,
            // still-animating position.
            if (System.Math.Abs((position.x - item.transform.position.x)) < 1.2f)
            {
                if (System.Math.Abs((position.y + offsetY - item.transform.position.y)) < .28f)
                {
                    return false;
                }
            }
        }

        return true;
    }

    private Vector3 GetRandomPositionForMoney()
    {
        int randomVal = UnityEngine.Random.Range(0, 100);

        float min;
        float max;

        if (spawnOnRight)
        {
            min = 160;
            max = 200;
        }
        else
        {
            min = -115;
            max = -155;
        }

        // Flipping on every call makes consecutive labels alternate between right and left.
        spawnOnRight = !spawnOnRight;

        // Dividing by 100 gives x between 1.6 and 2.0 on the right, and between -1.55 and -1.15 on
        // the left.
        float roll = Random.Range(min, max) / 100;

        Vector2 position = Vector2.zero;

        position.x = roll;

        position.y = posY;

        return position;
    }
}
