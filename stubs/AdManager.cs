// Stand-in for the ad service: it shows no ad and only logs that one was asked for.
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public static AdManager instance;
    public int count;

    void Awake()
    {
        instance = this;
    }

    public void ShowAd(string placement)
    {
        Debug.Log("ad asked for");
    }
}
