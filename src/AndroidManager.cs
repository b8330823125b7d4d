/*
 * Routes the game's ad, push-text, tracking and purchase requests to the Android activity through
 * one persistent instance, and turns the activity's string replies back into C# callbacks. Create
 * instantiates the prefab, and Awake stores the instance and keeps it across scene loads. Every
 * static request first runs CheckIsNotReady, which fetches the activity when needed and silently
 * drops the request if none is found. Requests that expect an answer store their callback in a
 * static field and pass, as the first argument, the name of a public method below that receives
 * the reply. Only one callback of each kind is held, so a newer request replaces an earlier
 * pending one.
 */
using UnityEngine;
using Dest.Math;
using TalroDor.BallX;

public class AndroidManager : MonoBehaviour
{
    AndroidJavaObject mJavaObject;
    static AndroidManager mInstance = null;
    static string payID;             


    static System.Action<bool> VideoNeedDownloadCallBack;
    static System.Action<bool> VideoAdsCallBack;

    static System.Action<bool> VideoAdsReadyCallBack;
    static System.Action<string> PaymentCallBack;

    /// <summary>
    /// Slot of the push text to send; PlayerPrefs keeps it between launches.
    /// </summary>
    private int PushIndex;
    private string PushText;

    public static void Create()
    {
        // The static methods use mInstance, which is only set when Awake runs on this prefab's
        // component, so Create must run before any of them.
        GameObject cloneObj = Instantiate(Resources.Load("prefabs/AndroidManager")) as GameObject;
        cloneObj.name = "AndroidManager";
    }

    void Awake()
    {
        mInstance = this;
        DontDestroyOnLoad(this);
    }
    void Start()
    {
        Push();
    }

    private void Push()
    {
        // The stored slot cycles through 0 to 3. A saved 3 sends text 3 and saves 4, and on the
        // next launch 4 resets to 0, sends text 0 and saves 1. With no saved key, GetInt returns
        // 0.
        PushIndex = PlayerPrefs.GetInt("Push");
        if (PushIndex >= 4)
        {
            PushIndex = 0;
        }
        PushText = LanguageMananger.GetPushText(PushIndex);
        PushIndex =PushIndex+ 1;

        PlayerPrefs.SetInt("Push", PushIndex);
        PlayerPrefs.Save();
        // The next slot is saved before this check, so the rotation still advances on launches
        // where no activity is available.
        if (CheckIsNotReady())
        {
            return;
        }
        mInstance.mJavaObject.Call("GetPushText", PushText);
    }

    private void InitData()
    {
        // The static currentActivity field of UnityPlayer is the activity hosting the game, and
        // all native calls go to methods on that object.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        if (jc != null)
        {
            mJavaObject = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }
    }

    /// <summary>
    /// Returns true when no activity can be obtained. While mJavaObject stays null, every call
    /// retries the lookup.
    /// </summary>
    static bool CheckIsNotReady()
    {
        if(mInstance.mJavaObject==null)
        {
            mInstance.InitData();
        }
        if (mInstance.mJavaObject == null)
        {
            return true;
        }
            
        return false;
    }

    public static void CheckPoint(string type,string source,string remark,string number)
    {
        if (CheckIsNotReady())
        {
            return;
        }
        mInstance.mJavaObject.Call("CheckPoint",type,source,remark,number);
    }
	//上插广告调用方法       插屏
	public static void ShowIntersAds()
	{
        SNKDebuger.Log("ShowIntersAds");
		if (CheckIsNotReady())
        {
            return;
        }
		mInstance.mJavaObject.Call("ShowAds",string.Empty,"2",string.Empty);
	}

    public static void NoAds()
    {
        if (CheckIsNotReady())
        {
            return;
        }
        // The result of Utils.CheckISNoAds is sent as the text "true" or "false" in the third
        // argument.
        if (Utils.CheckISNoAds())
        {
            mInstance.mJavaObject.Call("ShowAds", string.Empty, "18", "true");
        }
        else
        {
            mInstance.mJavaObject.Call("ShowAds", string.Empty, "18", "false");
        }
    }

    public static void CheckRunTime(string tip)
    {
        if (CheckIsNotReady())
        {
            return;
        }
        mInstance.mJavaObject.Call("CheckRunTime", tip);
    }

    public static void VideoAdsIsNeedToDownload(System.Action<bool> callback)
    {
        SNKDebuger.Log("VideoAdsIsNeedToDownload");
        if (CheckIsNotReady())
        {
            return;
        }
        // The callback is stored only after the readiness check, so when the activity is missing
        // the callback is never called.
        VideoNeedDownloadCallBack = callback;
        mInstance.mJavaObject.Call("ShowAds", "VideoNeedDownload", "17", string.Empty);
    }

    public void VideoNeedDownload(string finish)
    {
        if (VideoNeedDownloadCallBack != null)
        {
            // Any reply other than exactly "true", including null, is reported as false.
            VideoNeedDownloadCallBack(finish == "true");
        }
    }



	public static void ShowMoreGamesAds()
	{
        SNKDebuger.Log("ShowMoreGamesAds");
		if (CheckIsNotReady())
        {
            return;
        }
		mInstance.mJavaObject.Call("ShowAds",string.Empty,"5",string.Empty);
	}

	public static void ShowFirstScreenIntersAds()
	{
        SNKDebuger.Log("ShowFirstScreenIntersAds");
		if (CheckIsNotReady())
        {
            return;
        }
		mInstance.mJavaObject.Call("ShowAds",string.Empty,"6",string.Empty);
	}

	public static void ShowBanner(bool show)
	{
        SNKDebuger.Log("ShowBanner");
		if (CheckIsNotReady())
        {
            return;
        }
		if (show)
        {
            mInstance.mJavaObject.Call("ShowAds", string.Empty, "15", string.Empty);
        }
        else
        {
            mInstance.mJavaObject.Call("ShowAds", string.Empty, "16", string.Empty); 
        }
	}

	public static void VideoAdsIsReady(string showType, System.Action<bool> callback)
	{
        SNKDebuger.Log("VideoAdsIsReady");
        if (CheckIsNotReady())
        {
            return;
        }
        VideoAdsReadyCallBack = callback;
        mInstance.mJavaObject.Call("ShowAds", "VideoAdsIsReadyCallback", "8", showType);
	}

	public static void ShowVideoAds_Down(string showType, System.Action<bool> callback)
	{
        SNKDebuger.Log("ShowVideoAds_Down");
        // Two steps: first ask whether a video is ready, then show it from inside the readiness
        // reply. This replaces any pending VideoAdsIsReady callback, and it sets isShowVideo
        // before the video is requested.
        VideoAdsIsReady(showType, ready =>
        {
            if (ready)
            {
				if(GameManager.GetInstance()!=null)
				{
					GameManager.GetInstance().isShowVideo = true;                                        
				}
                if (CheckIsNotReady())
                {
                    return;
                }
                VideoAdsCallBack = callback;
                mInstance.mJavaObject.Call("ShowAds", "WatchVideoCallback", "14", showType);
            }
            else
            {
                // When no video is ready, the caller's callback is never invoked.
                Panel_Tip.Tip("VIDEO IS NOT READY!");
            }
        });
	}

    public void VideoAdsIsReadyCallback(string finish)
    {
        if (VideoAdsReadyCallBack != null)
        {
            VideoAdsReadyCallBack(finish == "true");
        }
    }

	public static void ShowVideoAds(string showType,System.Action<bool>callback)
	{
        SNKDebuger.Log("ShowVideoAds");
        // Same flow as ShowVideoAds_Down; only the second argument sent to ShowAds differs.
        VideoAdsIsReady(showType, ready =>
        {
            if (ready)
            {
				if(GameManager.GetInstance()!=null)
				{
					GameManager.GetInstance().isShowVideo = true;                                        
				}
                if (CheckIsNotReady())
                {
                    return;
                }
                VideoAdsCallBack = callback;
                mInstance.mJavaObject.Call("ShowAds", "WatchVideoCallback", "7", showType);
            }
            else
            {
                Panel_Tip.Tip("VIDEO IS NOT READY!");
            }
        });
	}

    public void WatchVideoCallback(string finish)
    {
        if (VideoAdsCallBack != null)
        {
            VideoAdsCallBack(finish == "true");
        }
    }




	public static void Payment(string itemID, System.Action<string> callback)
	{
        if (CheckIsNotReady())
        {
            return;
        }
        // A later reply from PaymentSuccess passes the item ID and a reply from PaymentFail passes
        // an empty string, so callers tell failure apart by the empty result.
        PaymentCallBack = callback;
        mInstance.mJavaObject.Call("Payment", itemID);
	}

    public void PaymentSuccess(string itemID)
    {
        if (PaymentCallBack != null)
        {
            PaymentCallBack(itemID);
        }
    }

    public void PaymentFail(string fail)
    {
        if (PaymentCallBack != null)
        {
             // The text received in fail is not forwarded; the callback only ever sees an empty
             // string.
             PaymentCallBack(string.Empty);
        }
    }
}
