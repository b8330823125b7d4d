/*
 * Wraps the social features. Facebook is initialised when the component wakes, and Google Play
 * Games sign-in starts the first time the leaderboard is requested. Scores are reported only once
 * signed in, and sharing posts a link through Facebook and logs the result. One instance is
 * created on demand and survives scene loads.
 */
using System;
using Facebook.Unity;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LeaderboardManager : MonoBehaviour
{
    static LeaderboardManager m_instance;
    static string UserID;
    static string UserName;
    private static System.Action<bool> hh;
    private static System.Action<bool> hi;
    private string BoardName = "YOUR_LEADERBOARD_ID";

    string gameName = "Bounzy Ball";
    /// <summary>
    /// Creates a named GameObject carrying the component on the first call; later calls return the
    /// same one.
    /// </summary>
    public static LeaderboardManager GetInstance()
    {
        if (m_instance == null)
        {
            GameObject loadingObj = new GameObject();
            loadingObj.name = "LeaderboardManager";
            m_instance = loadingObj.AddComponent<LeaderboardManager>();
        }
        return m_instance;
    }

    public void Awake()
    {
        // Keeps the object across scene loads so the instance and its callbacks outlive the scene.
        DontDestroyOnLoad(this);
        // Initialises the SDK once; on later wakes it only logs an app activation.
        if (!FB.IsInitialized)
        {
            FB.Init(null, null, null);
        }
        else
        {
            FB.ActivateApp();
        }
    }

    /// <summary>
    /// Configures and activates Play Games as the Social platform, then starts sign-in; on success
    /// the user's id and name are cached in the static fields.
    /// </summary>
    void initLeaderboard()
    {
        AndroidManager.CheckRunTime("------------登录 1");
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        // 日志调试
        PlayGamesPlatform.DebugLogEnabled = true;
        // 激活GPGS
        PlayGamesPlatform.Activate();


        AndroidManager.CheckRunTime("------------登录 2");
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                UserID = Social.localUser.id;
                UserName = Social.localUser.userName;
                AndroidManager.CheckRunTime("------------登录成功");
                Debug.Log("------------登录成功");
                Debug.Log("用户名：" + UserName);
                Debug.Log("用户ID：" + UserID);
            }
            else {
                AndroidManager.CheckRunTime("------------登录失败");
                Debug.Log("------------登录失败");
            }
        });
    }

    public void ShowLeaderboard() {

        // When not signed in, the call only starts sign-in, so the board appears on a later call
        // once sign-in has succeeded.
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
            initLeaderboard();
        }
    }

    public void UpdateScore(long score)
    {
        // Scores reported while signed out are dropped, not queued.
        if (Social.localUser.authenticated)
        {
            print("fenshu" + score);
            Social.ReportScore(score, BoardName, (bool finish) =>
            {
                if (finish)
                {
                    Debug.Log("分数上传成功");
                }
                else {

                    Debug.Log("分数上传失败");
                }
            });
        }
    }

    public void Share() {
        string bugUrl = "https://share.example/game-page";
        FB.ShareLink(new Uri(bugUrl), gameName, "Hi, The Best Waiting To Challenge!", new Uri("https://images.example/share-picture.png"), HandleResult);

    }
    /// <summary>
    /// Classifies the response in a fixed order: null, error, cancelled, non-empty raw result, and
    /// otherwise empty.
    /// </summary>
    protected void HandleResult(IResult result)
    {
        if (result == null)
        {
            Debug.Log("Null Response\n");
            return;
        }

        // Some platforms return the empty string instead of null.
        if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("Error Response:\n" + result.Error);
        }
        else if (result.Cancelled)
        {
            Debug.Log("Cancelled Response:\n" + result.RawResult);
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            Debug.Log("Success Response:\n" + result.RawResult);
        }
        else
        {
            Debug.Log("Empty Response\n");
        }
        Debug.Log("结果：" + result.ToString());
    }
}
