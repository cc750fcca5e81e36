/*
 * Shows rewarded and interstitial video ads through a Java activity on Android, and keeps a count
 * of ads the player may watch that recharges over time. Awake publishes the instance through
 * current and registers an AndroidPluginCallback with the activity. playAds stores the caller's
 * callbacks and asks Java to show a video. Java answers through AndroidPluginCallback.call, which
 * only raises m_ad_rewarded or m_ad_failed, and Update turns those flags into the stored callbacks
 * on the next frame. A coroutine started in Start restores the ad count from the saved cooldown
 * start time, then adds one ad per interval up to the cap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class AdsController : MonoBehaviour
{

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; the Java callback and Update reach the instance
    /// through it.
    /// </summary>
    public static AdsController current;

    public const int kAdsRewardCoin = 200;
    /// <summary>
    /// Upper bound on UserData.adsCnt; the recovery coroutine clamps to it and stops counting down
    /// while it is reached.
    /// </summary>
    public const int kAdsCntMax = 10;
    /// <summary>
    /// Seconds needed to recover one ad; the coroutine counts it down by one per second.
    /// </summary>
    public const double kAdsInterval = 7200;

    public string gameId;
    public bool enableTestMode = true;
    private AdsCallback successCallback;
    private AdsCallback failureCallback;

    public double leftTime;

    private bool oneWayReady = false;

    /// <summary>
    /// Written by the Java callback and consumed by Update, which clears each flag before running
    /// its callback.
    /// </summary>
    public bool m_ad_rewarded;
    public bool m_ad_failed;
    public int m_ad_int_count;
    public int m_ad_int_max = 5;

    protected void Awake()
    {
        current = this;

        AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call("unitySetListener", new AndroidPluginCallback());
    }

    void Start()
    {
        StartCoroutine(doAdsCntTask());
    }

    protected void OnDestroy()
    {
        current = null;
    }

    /// <summary>
    /// Replaces any callbacks from an earlier request, so only the latest caller hears the result.
    /// </summary>
    public void playAds(kRewardType type, AdsCallback success, AdsCallback failure = null)
    {
        successCallback = success;
        failureCallback = failure;
        // 调用java端播放广告方法.
        AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call("unityCallJava", "showvideo");
    }

    void runSuccessCallback()
    {
        // The callback is cleared after it runs, so a repeated Java report fires it at most once
        // per playAds call.
        if (successCallback != null)
        {
            successCallback();
            successCallback = null;
        }
    }

    void runFailureCallback()
    {
        if (failureCallback != null)
        {
            failureCallback();
            failureCallback = null;
        }
    }

    void initYoMob()
    {
    }

    bool playYoMobAds(kRewardType type)
    {
        return true;
    }

    void initOneWay()
    {
    }

    bool playOneWayAds(kRewardType type)
    {
        return true;
    }

    void OneWayAdsBridge_init(string appId)
    {
    }

    /// <summary>
    /// Catches up on the time passed since the saved cooldown start, then ticks once per second for
    /// as long as the coroutine runs.
    /// </summary>
    IEnumerator doAdsCntTask()
    {
        UserData ud = UserData.current;
        double now = Utils.dateToTotalSeconds(DateTime.Now);
        double elapsed = now - ud.adsCdStartTime;
        // Example: 9000 seconds elapsed gives 1 recovered ad and, below the cap, leftTime 7200 -
        // 1800 = 5400.
        int recovered = Mathf.FloorToInt((float)(elapsed / kAdsInterval));
        ud.adsCnt += recovered;
        if (ud.adsCnt < kAdsCntMax)
        {
            leftTime = kAdsInterval - (elapsed - recovered * kAdsInterval);
            // Moves the saved start back to where the current partial interval began, here now -
            // 1800, so a later restart computes the same remainder.
            ud.adsCdStartTime = now + leftTime - kAdsInterval;
        }
        else
        {
            ud.adsCnt = kAdsCntMax;
            leftTime = kAdsInterval;
        }
        while (true)
        {
            if (ud.adsCnt >= kAdsCntMax)
            {
            }
            else
            {
                leftTime--;
                if (leftTime <= 0)
                {
                    ud.adsCnt++;
                    ud.adsCdStartTime = Utils.dateToTotalSeconds(DateTime.Now);
                    leftTime = kAdsInterval;
                }
            }
            yield return new WaitForSeconds(1.0f);
        }
    }

    public void ShowIntAds()
    {
        Debug.Log("ShowIntAds:" + m_ad_int_count);
        // The count climbs on each call below 3, so the interstitial is requested on every fourth
        // call and the count restarts at 0.
        if (m_ad_int_count >= 3)
        {
            Debug.Log("ShowIntAds int");
            m_ad_int_count = 0;

            // 调用java端播放广告方法.
            AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("unityCallJava", "int");
        }
        else
        {
            m_ad_int_count++;
        }
    }

    void Update()
    {
        // The flags are checked here rather than in the Java callback, so the success and failure
        // callbacks run in Unity's frame loop.
        if (m_ad_rewarded)
        {
            m_ad_rewarded = false;
            current.runSuccessCallback();
        }

        if (m_ad_failed)
        {
            m_ad_failed = false;
            current.runFailureCallback();
        }
    }

    /// <summary>
    /// Implements the Java listener interface named in the constructor; Java reports ad results by
    /// invoking call with a message string.
    /// </summary>
    public class AndroidPluginCallback : AndroidJavaProxy
    {
        public AndroidPluginCallback() : base("com.selvolor.div.JavaCallUnity")
        {
        }

        public void call(string msg)
        {
            // Any other message is ignored.
            if (msg.Equals("rewardedvideo"))
            {
                AdsController.current.m_ad_rewarded = true;
            }
            if (msg.Equals("rewardedvideoFailed"))
            {
                AdsController.current.m_ad_failed = true;
            }
        }
    }

    public delegate void AdsCallback();

    public enum kRewardType
    {
        revive,
        coin
    };
}
