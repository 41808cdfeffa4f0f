/*
 * Plays this object's particle system while the given booster type is active and stops it when the
 * booster ends, polling MarketManager once per second in a coroutine started in Start.
 */
using GarnoNo;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class BoosterParticleHandler : RGMonoBehaviour
{
    [SerializeField] private BoosterType type;
    private ParticleSystem ps;
    private bool isActive;

    private void Start()
    {
        ps = GetComponent<ParticleSystem>();
        StartCoroutine(BoosterChecker());
    }

    private IEnumerator BoosterChecker()
    {
        while (true)
        {
            // isActive makes Play and Stop run only on transitions, not on every poll.
            if (!isActive && MarketManager.Instance.IsBoosterActive(type))
            {
                isActive = true;
                ps.Play();
            }
            
            if (isActive && !MarketManager.Instance.IsBoosterActive(type))
            {
                isActive = false;
                ps.Stop();
            }

            yield return new WaitForSeconds(1f);
        }
    }
}
