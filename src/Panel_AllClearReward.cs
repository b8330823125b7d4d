/*
 * Shows an all-clear reward popup whose diamond grants are limited per day-long window, tracked in
 * ObscuredPrefs as a remaining claim count plus the time it was last saved. Show refills that
 * count when due and opens the panel only if claims remain, and OnOpen rearms the grant flag and
 * starts a ten-second real-time countdown. Each opening then pays out at most once, and always
 * through GetDiamond: double after a successful video, or single when the countdown ends or the
 * panel closes.
 */
using System;
using System.Collections;
using TalroDor.BallX;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Panel_AllClearReward : PanelCore
{
    [SerializeField] private Transform lightEffect = null;
    [SerializeField] private Text      diamondText = null;
    [SerializeField] private Text      titleText   = null;
    [SerializeField] private Text      descText    = null;
    [SerializeField] private Image     watchBtn    = null;
    [SerializeField] private Text      watchBtnText= null;

    private float      rotation;
    private int        time;
    private int        getTimes;
    /// <summary>
    /// Cleared by OnOpen and set by whichever grant path runs first, so the video, countdown and
    /// close paths together pay out at most once per opening.
    /// </summary>
    private bool       isGavenDiamond;
    private DateTime   lastSaveTime;
    private readonly   string saveGetTimesID = "Panel_AllClearReward_saveGetTimesID";
    private readonly string    saveLastTimeID = "Panel_AllClearReward_saveLastTimeID";
    private readonly int       countDownTime  = 10;
    private readonly int       rewardNum      = 1;
    private static   Panel_AllClearReward instance;
    private          string                watchString = string.Empty;

    public static Panel_AllClearReward GetInstance()
    {
        if (instance == null)
        {
            instance = Instantiate(Resources.Load<Panel_AllClearReward>("panel/Panel_AllClearReward"));
        }

        return instance;
    }

    /// <summary>
    /// Pays num diamonds, refreshes the shop and background gold labels and plays the reward
    /// effect, then reloads the claim count and spends one claim. Because DateTime.Now is saved on
    /// every grant, the one-day window is measured from the latest claim, not the first.
    /// </summary>
    private void GetDiamond(int num)
    {
        Utils.AddCoins(num);
        Panel_Shop.GetInstance().UpdateGold();
        Model_Background.GetInstance().goldNum.text = Utils.currentGold + "";
        Model_ShopEffect.GetInstance().Show(ItemType.diamond, num);
        getTimes = ObscuredPrefs.GetInt(saveGetTimesID);
        var lastTimeStr = ObscuredPrefs.GetString(saveLastTimeID, "");
        if (lastTimeStr == "")
        {
            getTimes = (int) Utils.VAULE_ALLCLEAR_MAXTIME;
        }
        else
        {
            lastSaveTime = DateTime.Parse(lastTimeStr);
            var elapsed = DateTime.Now - lastSaveTime;
            // A missing or day-old timestamp refills the count before the decrement. For example,
            // with a maximum of 3, a claim after a day's gap saves 2, not one less than the stale
            // stored value.
            if (elapsed.Days >= 1)
            {
                getTimes = (int) Utils.VAULE_ALLCLEAR_MAXTIME;
            }
        }

        getTimes--;
        ObscuredPrefs.SetString(saveLastTimeID, DateTime.Now.ToString());
        ObscuredPrefs.SetInt(saveGetTimesID, getTimes);
        ObscuredPrefs.Save();
    }

    protected override void OnAwake()
    {
        if (isGavenDiamond)
        {
            return;
        }

        isGavenDiamond = true;
        // The watch button plays a rewarded video. Only a successful result grants the doubled
        // reward, while a failure just logs a checkpoint and leaves the countdown running.
        ActiveButton(watchBtn).click = (btn) =>
        {
            AdsManager.ShowVideo("7", success =>
            {
                                if (success)
                                {
                                    if (isGavenDiamond)
                                    {
                                        return;
                                    }
                                    isGavenDiamond = true;
                                    GetDiamond(rewardNum * 2);
                                    AdsManager.CheckPoint("diamond_change", "1", "3", (rewardNum * 2).ToString());
                                    AdsManager.CheckPoint("video_entrance_click", "5", "1");
                                    StopAllCoroutines();
                                    // Stopping the countdown and clearing StartClose keep its
                                    // single-reward handler from firing while this close runs.
                                    StartClose = null;
                                    ClosePanel();
                                }
                                else
                                {
                                    AdsManager.CheckPoint("video_entrance_click", "5", "0");
                                }
                                }
            );
        };
        LanguageMananger.Get(descText, "Watch to get diamond x2");
        LanguageMananger.Get(titleText, "ALL CLEAN!");
        diamondText.text = "x" + rewardNum;
    }

    protected override void OnClose()
    {
        if (isGavenDiamond)
        {
            return;
        }
        isGavenDiamond = true;
        GetDiamond(rewardNum);
    }

    protected override void OnOpen()
    {
        isGavenDiamond = false;
        diamondText.text = "x" + rewardNum;
        rotation =  0f;
        lightEffect.localRotation = Quaternion.Euler(0, 0, 0);
        if (watchString == string.Empty)
        {
            LanguageMananger.Get(watchBtnText, "WATCH");
            watchString = LanguageMananger.GetInstance().GetString("WATCH");
        }
        time = countDownTime;
        watchBtnText.text = watchString + " " + time;
        StartCoroutine(CountDown());
    }

    /// <summary>
    /// Refills and restamps the count when nothing is saved yet or the last save is a day or more
    /// old, persisting both, before deciding whether to open.
    /// </summary>
    public void Show()
    {
        getTimes = ObscuredPrefs.GetInt(saveGetTimesID, 0);
        var lastTimeStr = ObscuredPrefs.GetString(saveLastTimeID, "");
        if (lastTimeStr == "") //记录时间
        {
            getTimes = (int) Utils.VAULE_ALLCLEAR_MAXTIME;
            ObscuredPrefs.SetString(saveLastTimeID, System.DateTime.Now.ToString());
            ObscuredPrefs.SetInt(saveGetTimesID, getTimes);
            ObscuredPrefs.Save();
        }
        else
        {
            lastSaveTime = System.DateTime.Parse(lastTimeStr);
            var elapsed = System.DateTime.Now - lastSaveTime;
            if (elapsed.Days >= 1)
            {
                getTimes = (int) Utils.VAULE_ALLCLEAR_MAXTIME;
                ObscuredPrefs.SetString(saveLastTimeID, System.DateTime.Now.ToString());
                ObscuredPrefs.SetInt(saveGetTimesID, getTimes);
                ObscuredPrefs.Save();
            }
        }

        if (getTimes > 0)
        {
            Open(true, true);
            gameObject.SetActive(true);
        }
    }

    private IEnumerator CountDown()
    {
        while (time > 0)
        {
            yield return new WaitForSecondsRealtime(1.0f);
            // Real-time waits keep the countdown going when timescale changes. While a video
            // plays, the count holds still and is rechecked each second.
            if (GameManager.GetInstance().isShowVideo)
            {
                continue;
            }
            time--;
            // Single digits are padded, so 9 shows as 09s while 10 shows as 10s.
            if (time < 10)
            {
                watchBtnText.text = watchString + " 0" + time + "s";
            }
            else
            {
                watchBtnText.text = watchString + " " + time + "s";
            }

            if (time <= 0)
            {
                StopAllCoroutines();
                // The single reward is handed to StartClose before ClosePanel, guarded by the same
                // flag as the other grant paths. The delegate also clears itself.
                StartClose = delegate
                {
                    StartClose = null;
                    if (isGavenDiamond)
                    {
                        return;
                    }
                    isGavenDiamond = true;
                    GetDiamond(rewardNum);
                };
                ClosePanel();
            }
        }
    }

    private void Update()
    {
        // Spins the light one degree per frame, so its speed follows the frame rate.
        rotation++;
        lightEffect.localRotation = Quaternion.Euler(0, 0, rotation);
    }
}
