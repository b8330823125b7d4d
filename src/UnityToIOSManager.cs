/*
 * Bridges the game to native iOS ad functions linked through __Internal. Static methods call the
 * native functions, and videoIsReady is passed the name of the instance method
 * VideoAdsIsReadyCallback. The instance callbacks turn a string into a bool, where only "true"
 * counts as true. Pending callbacks live in static fields, so only the latest request of each kind
 * is answered. ShowVideo chains the two steps: it checks readiness first, then mutes sound, flags
 * the video as showing and starts playback.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System;

public class UnityToIOSManager : MonoBehaviour
{


    [DllImport("__Internal")]
    private static extern void showInterstitialAd();

    [DllImport("__Internal")]
    private static extern void showVideo();

    [DllImport("__Internal")]
    private static extern void showMoreGames();

    [DllImport("__Internal")]
    private static extern void videoIsReady(string function);

    private static long lastTime;
    private static Action<bool> VideoAdsCallBack;
    private static Action<bool> VideoAdsReadyCallBack;


    private static UnityToIOSManager mInstance = null;

    private int PushIndex;

    private string PushText;

    private void Awake()
    {
        // Keeps the screen from dimming for the session; the first instance is kept as mInstance.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        if (mInstance == null)
        {
            mInstance = this;
        }
    }

    private void Push()
    {
        PushIndex = PlayerPrefs.GetInt("Push");
        PushIndex++;
        if (PushIndex > 4)
        {
            PushIndex = 1;
        }
        print(PushIndex);
        PlayerPrefs.SetInt("Push", PushIndex);
        PlayerPrefs.Save();
        PushText = LanguageMananger.GetPushText(PushIndex - 1);
    }

    public static void ShowMoreGames()
    {
        showMoreGames();
    }

    public static void ShowInterstitial()
    {
        if (TalroDor.BallX.Utils.CheckISNoAds())
        {
            return;
        }
        var now = DateTime.UtcNow;
        var cha = now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        var nowSeconds = Convert.ToInt64(cha.TotalSeconds);
        // Allows an interstitial only when more than five UTC seconds have passed. For example, if
        // the last ad showed at 100, a call at 105 is dropped and a call at 106 shows. lastTime
        // starts at 0, so the first call shows.
        if (nowSeconds - lastTime > 5)
        {
            showInterstitialAd();
            lastTime = nowSeconds;
        }
    }

    public static void ShowVideo(Action<bool> callback)
    {
        VideoAdsIsReady((ready) =>
        {
            if (ready)
            {
                // Timers that check isShowVideo, such as Model_AllClear's countdown, pause while
                // it is set.
                TalroDor.BallX.GameManager.GetInstance().isShowVideo = true;
                SoundManager.GetInstance().mute = true;
                VideoAdsCallBack = callback;
                showVideo();
            }
            else
            {
                Panel_Tip.Tip("VIDEO IS NOT READY!");
            }
        });

    }

    public static void VideoAdsIsReady(Action<bool> callback)
    {
        SNKDebuger.Log("VideoAdsIsReady");
        // A later call replaces the stored callback even if an earlier answer is still pending.
        VideoAdsReadyCallBack = callback;
        videoIsReady("VideoAdsIsReadyCallback");
    }

    public void VideoAdsIsReadyCallback(string finish)
    {
        if (VideoAdsReadyCallBack != null)
        {
            VideoAdsReadyCallBack(finish == "true");
        }
    }

    public void WatchVideoCallback(string finish)
    {
        // Restores mute from the saved setting, where 1 means muted, before reporting the result.
        SoundManager.GetInstance().mute = PlayerPrefs.GetInt(TalroDor.BallX.Panel_Open.muteID) == 1;
        if (VideoAdsCallBack != null)
        {
            VideoAdsCallBack(finish == "true");
        }
    }
}
