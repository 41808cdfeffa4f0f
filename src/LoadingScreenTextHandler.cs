/*
 * Cycles the loading label through random entries of loadingTexts for as long as the object runs.
 * Each cycle makes three quick swaps 0.04 seconds apart, then pauses 0.7 seconds plus one frame.
 */
using GarnoNo;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class LoadingScreenTextHandler : RGMonoBehaviour
{
    [SerializeField] private TextMeshProUGUI loadingText;

    [SerializeField] private List<string> loadingTexts;

    IEnumerator HandleTexts()
    {
        while (true)
        {
            for (int i = 0; i < 3; i++)
            {
                loadingText.text = loadingTexts.GetRandom();

                yield return new WaitForSeconds(0.04f);
            }

            yield return new WaitForSeconds(0.7f);

            yield return null;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(HandleTexts());
    }

    // Update is called once per frame
    void Update()
    {

    }
}
