// Stand-in for the ad service: no ad is shown; a rewarded video counts as watched.
using System;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public static AdManager instance = null;

    void Awake()
    {
        instance = this;
    }

    public void ShowVideo(Action<bool> onVideoClosed)
    {
        Console.WriteLine("ad: rewarded video");
        onVideoClosed(true);
    }

    public void ShowInterstital(Action onClosed)
    {
        Console.WriteLine("ad: interstitial");
        onClosed?.Invoke();
    }
}
