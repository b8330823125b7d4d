/*
 * Shows a pop-up button that lets the player clear rows on the grid, paid with gold or free
 * through a rewarded video. Show picks the price from LogicGame.removeWarning and from whether a
 * video is ready, then ShowKillBtn scales the button in, starts a countdown and queues a shrink
 * after the same delay. Update ticks that countdown text in real seconds. ClickRemove charges the
 * player or plays the video, then RemoveBlock adjusts LogicGame's counters and tells Model_Grid to
 * act. The _clickabled, _tweener and _pause fields are shared by all these paths, and Hide and
 * Pause act on whichever tween is current.
 */
using TalroDor.BallX;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Model_RemoveRowBtn : MonoBehaviour
{
    public static Model_RemoveRowBtn instance;
    [SerializeField]
    private Image _btn, _watch;

    [SerializeField]
    private Text _countTime, _tip;

    [SerializeField]
    private GameObject _freeLayer, _costLayer;

    [SerializeField]
    private Text _costTXT;


    /// <summary>
    /// PlayerPrefs key that holds "0" (the default) until the first free removal and "1" after it.
    /// ClickRemove reads it to decide between a free removal and a video, and ShowKillBtn reads it
    /// to decide whether to show the watch icon.
    /// </summary>
    private const string FIRST_RUN = "FIRST_RUN_REMOVE";

    private Tweener _tweener;
    private bool _clickabled;
    private float _lastRealTime;

    //计数器
    private int _lastTime;

    //消除的费用
    private int _cost;

    private bool _pause, _tempPause;

    /// <summary>
    /// Countdown length in seconds, used both for the shown number and for the delay before the
    /// shrink.
    /// </summary>
    private readonly int WaitTime = 5;

    void Awake()
    {
        instance = this;
        transform.localScale = Vector3.zero;
        // The button reacts only while _clickabled is true, and only Show sets that flag.
        ActiveButton(_btn).click = ClickRemove;
    }

    void Start()
    {
        _tempPause = false;
        _pause = false;
    }

    /// <summary>
    /// 点击消除按钮
    /// </summary>
    /// <param name="btn">Button.</param>
    void ClickRemove(MyButton btn)
    {
        if (!_clickabled)
            return;

        // Clearing the flag first stops a second tap from charging twice while Hide or the video
        // is still running.
        _clickabled = false;
        if (_cost > 0)
        {
            //判断是否足够金币
            if ((int)Utils.currentGold >= _cost)
            {
                Hide();
                Utils.AddCoins(-1 * _cost);
                Model_Background.GetInstance().goldNum.text = Utils.currentGold + string.Empty;
                RemoveBlock();
                AdsManager.CheckPoint("diamond_change", "2", "1", _cost.ToString());
                if (GameManager.GetInstance().isShowAchievement)
                {
                    AchievementManager.GetInstance().Add(AchievementType._killRowsNums, 0);
                    AchievementManager.GetInstance().Add(AchievementType._killRowsNums_Single, 0);
                }
            }
            else
            {
                //直接跳转到钻石商店
                var panelShop = Panel_Shop.GetInstance();
                // Not enough gold: the diamond tab of the shop opens instead, the button is made
                // clickable again, and the countdown tween is paused so the offer can still be
                // taken after buying.
                panelShop.StartClose = null;
                panelShop.gameObject.SetActive(true);
                panelShop.Open();
                panelShop.ChangeToDiamondTable();

                _clickabled = true;
                Pause(true);
            }
        }
        else
        {
            Hide();

            //判断是否用视频
            if (PlayerPrefs.GetString(FIRST_RUN, "0") == "0")
            {
                PlayerPrefs.SetString(FIRST_RUN, "1");
                PlayerPrefs.Save();

                RemoveBlock();
            }
            else
            {
                AdsManager.ShowVideo("6",(bool finish)=>
                {
                    // The rows are removed only when the video reports it finished. Either way the
                    // result is logged as "1" or "0".
                    if (finish)
                    {
                        if (GameManager.GetInstance().isShowAchievement)
                        {
                            AchievementManager.GetInstance().Add(AchievementType._killRowsNums, 0);
                            AchievementManager.GetInstance().Add(AchievementType._killRowsNums_Single, 0);
                        }
                        RemoveBlock();
                        AdsManager.CheckPoint("video_entrance_click", "6", "1", string.Empty);
                    }
                    else
                    {
                        AdsManager.CheckPoint("video_entrance_click", "6", "0", string.Empty);
                    }
                });
            }
        }
    }

    public void Pause(bool pause)
    {
        // Does nothing when no tween is running, so calling it before Show or after the shrink has
        // finished leaves _pause unchanged.
        if (_tweener != null)
        {
            _pause = pause;
            _tempPause = _pause;
            if (pause)
            {
                _tweener.Pause();
            }
            else
            {
                _tweener.Play();
            }
        }
    }

    private void RemoveBlock()
    {
        // Uses up one warning, with a floor of 0. If that leaves none and stored kill-3-row uses
        // remain, one use is spent to bring a warning back. For example, warning 1 and 2 uses
        // become warning 0, then 1 use and warning 1.
        LogicGame.GetInstance().removeWarning--;
        if (LogicGame.GetInstance().removeWarning < 0)
        {
            LogicGame.GetInstance().removeWarning = 0;
        }

        if (LogicGame.GetInstance().removeWarning <= 0 && LogicGame.GetInstance().m_UseKill3RowTimes > 0)
        {
            LogicGame.GetInstance().m_UseKill3RowTimes--;
            LogicGame.GetInstance().removeWarning++;
        }
        Model_Grid.instance.RemoveWaringing();
    }

    /// <summary>
    /// 隐藏，是否加强制隐藏
    /// </summary>
    /// <param name="force">If set to <c>true</c> force.</param>
    public void Hide(bool force = false)
    {
        // Clicks are blocked at once, even while the shrink animation is still playing.
        _clickabled = false;

        if (_tweener != null) _tweener.Kill();

        if (force)
        {
            // A forced hide takes effect instantly, and only when the object is active. The
            // default hide shrinks over 0.2 s on unscaled time and deactivates the object at the
            // end.
            if (gameObject.activeSelf)
            {
                _tweener = null;
                transform.localScale = Vector3.zero;
                gameObject.SetActive(false);
            }
        }
        else
            _tweener = transform.DOScale(Vector3.zero, 0.2f).OnComplete(() =>
            {
                if (_tweener != null) _tweener.Kill();
                _tweener = null;
                transform.gameObject.SetActive(false);
            }).SetUpdate(true);
    }

    /// <summary>
    /// 显示，并根据时间清空图片提示
    /// </summary>
    public void Show()
    {
        //刚好，游戏结束了
        if (Panel_Fail.GetInstance().gameObject.activeSelf || LogicGame.GetInstance().mGameOver) 
        {
            // If the game has already ended, the button is never shown.
            gameObject.SetActive(false);
            return;
        }

        _clickabled = true;

        // 如果之前无消层警告
        if (LogicGame.GetInstance().removeWarning <= 0)
        {
            {
                // With no pending warning the removal always costs 10 gold.
                _cost = 10;
                _costTXT.text = "-" + _cost;

                _freeLayer.SetActive(false);
                _costLayer.SetActive(true);
                ShowKillBtn(WaitTime);
            }
        }
        else
        {
            //免费
            AdsManager.VideoAdsIsReady(string.Empty,(bool success)=>
            {
                // With a pending warning, the price depends on the ad check. A ready video makes
                // it free; otherwise it costs 5 gold and the unavailable video is logged as "0".
                if (success)
                {
                    _cost = 0;
                    _freeLayer.SetActive(true);
                    _costLayer.SetActive(false);
                    ShowKillBtn(WaitTime);
                }
                else
                {
                    _cost = 5;
                    _costTXT.text = "-" + _cost;

                    _freeLayer.SetActive(false);
                    _costLayer.SetActive(true);
                    ShowKillBtn(WaitTime);
                    AdsManager.CheckPoint("video_entrance_click", "6", "0", string.Empty);
                }
            });
        }
    }

    private void ShowKillBtn(int delayRemoveTime)
    {
        // The watch icon appears only after the first free removal has been used.
        _watch.gameObject.SetActive(PlayerPrefs.GetString(FIRST_RUN, "0") != "0");
        if (_tweener != null) _tweener.Kill();

        _tweener = null;
        transform.localScale = Vector3.zero;
        transform.gameObject.SetActive(true);

        _countTime.text = string.Empty;

        _tip.text = string.Format(LanguageMananger.GetInstance().GetString("Killing Rows"), 3, delayRemoveTime);

        // -1 keeps Update's countdown idle during the 0.5 s pop-in.
        _lastTime = -1;
        _tweener = transform.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            // After the pop-in the countdown starts from delayRemoveTime (5) at the current real
            // time. The shrink is queued after the same delay, so the shown number and the
            // disappearance stay in step.
            _lastTime = delayRemoveTime;
            _lastRealTime = Time.realtimeSinceStartup;
            _tip.text = string.Format(LanguageMananger.GetInstance().GetString("Killing Rows"), 3, _lastTime);
            _tweener = transform.DOScale(Vector3.zero, 0.2f).SetDelay(delayRemoveTime).SetUpdate(true).OnComplete(() =>
            {
                if (_tweener != null) _tweener.Kill();
                _tweener = null;
            }).SetUpdate(true);
        }).SetUpdate(true);

    }

    #region 被父类调用的方法

    /// <summary>
    /// 父类调用此方法用于初始化按钮事件
    /// </summary>
    /// <param name="image"></param>
    protected MyButton ActiveButton(Image image, AudioClip sound = null)
    {
        // Reuses an existing MyButton on the image or adds one. The click sound is replaced only
        // when a clip is given.
        MyButton button = image.GetComponent<MyButton>();
        if (button == null)
            button = image.gameObject.AddComponent<MyButton>();

        if (sound != null)
            button.mClickSound = sound;

        return button;
    }

    #endregion

    void Update()
    {
        if (_pause)
        {
            // While paused the reference time is moved forward every frame, so paused time is not
            // counted.
            _lastRealTime = Time.realtimeSinceStartup;
            return;
        }
        if (_clickabled && _lastTime > 0)
        {
            // Only whole seconds are counted. For example, 1.7 s since the last tick gives 1, so
            // _lastTime goes from 5 to 4 and the reference time is reset to now.
            int elapshed = Mathf.FloorToInt(Time.realtimeSinceStartup - _lastRealTime);
            if (elapshed >= 1)
            {
                _lastTime -= elapshed;
                _lastRealTime = Time.realtimeSinceStartup;
                _tip.text = string.Format(LanguageMananger.GetInstance().GetString("Killing Rows"), 3, _lastTime);
            }
        }
    }
}
