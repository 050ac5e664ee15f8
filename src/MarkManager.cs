/*
 * Drives a row of numbered mark labels and a shaking pointer. The labels' numbers are read at
 * Start, NoniusMove flips the shake direction and forwards the rate to MarkTextManager, and
 * TextReplace scrolls the numbers up by one.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MarkManager : MonoBehaviour
{
    public RectTransform markRectTransform;
    [SerializeField]
    MarkTextManager markText;

    [SerializeField]
    RectTransform noniusRT;

    Tweener noniusTweener;

    public List<Text> markTexts = new List<Text>();
    public List<int> markNum = new List<int>();

    float instance = 300f;


    void Start()
    {
       foreach(Text text in markTexts)
        {
            // Each label must hold an integer, or int.Parse throws.
            markNum.Add(int.Parse(text.text));
        }

        noniusTweener = noniusRT.DOShakePosition(2, new Vector3(5, 5, 0f)).SetAutoKill(false).Pause();

        
    }
    public void NoniusMove(float rate)
    {
        if (noniusTweener.IsBackwards())
        {
            noniusTweener.Play();
            noniusTweener.PlayForward();
        }
        else
        {
            noniusTweener.PlayBackwards();
        }
        markText.NoniusMove(rate);
    }

    void TextReplace()
    {
        markRectTransform.localPosition = new Vector3(markRectTransform.localPosition.x, -70, markRectTransform.localPosition.z);

        markNum.RemoveAt(0);

        // Drops the first number and appends the last plus one, so 3, 4, 5 becomes 4, 5, 6.
        markNum.Add(markNum[markNum.Count - 1] + 1);
        for(int i= 0; i < markNum.Count; i++)
        {
            Text text = markTexts[i];
            text.text = markNum[i].ToString();
        }
    }
}
