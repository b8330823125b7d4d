/*
 * Wraps the AndroidManager ad, purchase and analytics calls. Every public method forwards to
 * AndroidManager, and the video and interstitial methods also record ad_info checkpoints through
 * CheckPoint. Callbacks from the video methods run before their checkpoints are sent.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using TalroDor.BallX;

public class AdsManager
{
    public static void NoAds()
    {
        AndroidManager.NoAds();
    }

    public static void CheckPoint(string type, string source = "", string remark = "", string number = "")
    {
        AndroidManager.CheckPoint(type, source,remark, number);
    }

    public static void UseRMBBuy(string productID, UnityAction<string> callback)
    {
        // The callback runs only for a payment ID that is not an empty string, so an empty ID is
        // dropped silently. A null ID is not equal to string.Empty and is passed on.
        AndroidManager.Payment(productID,(string payID)=>
        {
            if (payID != string.Empty)
            {
                if (callback!=null)
                {
                    callback(payID);
                }
            }
        });
    }

    public static void VideoAdsIsReady(string showType,Action<bool> callback)
    {
        Debug.Log("视频广告是否准备完毕");
        // The callback gets the readiness result first. Then source 2 is logged with remark 1 when
        // ready and remark 0 when not.
        AndroidManager.VideoAdsIsReady(showType, (bool success) =>  
            {
                if (callback != null)
                {
                    callback(success);
                }
                if (success)
                {
                    CheckPoint("ad_info", "2", "1");
                }
                else
                {
                    CheckPoint("ad_info", "2", "0");
                }
            });
    }

    public static void ShowVideo(string showType,Action<bool> callback)
    {
        // isShowVideo is cleared before the callback runs, so the callback already sees it as
        // false. A finished video logs remarks 1 and 2, a failed one remark 0, all with source 2.
        AndroidManager.ShowVideoAds(showType, (bool success) =>
            {
                if (GameManager.GetInstance() != null)
                {
                    GameManager.GetInstance().isShowVideo = false;
                }
                if (callback != null)
                {
                    callback(success);
                }
                if (success)
                {
                    CheckPoint("ad_info", "2", "1");
                    CheckPoint("ad_info", "2", "2");
                }
                else
                {
                    CheckPoint("ad_info", "2", "0");
                }
            });
    }
    public static void ShowVideo_Down(string showType, Action<bool> callback)
    {
        AndroidManager.ShowVideoAds_Down(showType, (bool success) =>
        {
            if (GameManager.GetInstance()!=null)
            {
                GameManager.GetInstance().isShowVideo = false;
            }
            if (callback != null)
            {
                callback(success);
            }
            if (success)
            {
                CheckPoint("ad_info", "2", "1");
                CheckPoint("ad_info", "2", "2");
            }
            else
            {
                CheckPoint("ad_info", "2", "0");
            }
        });

        // Logged right after the request is handed to AndroidManager, whatever the result, so it
        // does not wait for the video callback.
        CheckPoint("ad_info", "1", "1");
    }
    public static void ShowInterstitial()
    {
        Debug.Log("显示插屏----"+Utils.CheckISNoAds());
        AndroidManager.ShowIntersAds();

        // Both checkpoints are sent right after the call, with no result from the ad to depend on.
        CheckPoint("ad_info", "1", "1");
        CheckPoint("ad_info", "1", "2");
    }
}
