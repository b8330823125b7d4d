/*
 * Runs a timed all-clear challenge panel. Show pops the panel in with a scale tween, and when that
 * tween ends OpenPanel resets progress, sets a turn-based time limit and starts a one-second
 * real-time countdown. While the panel is active, UpdateProgress adds points toward a 20-point
 * goal. Reaching the goal grants a random diamond reward, stops the countdown and shrinks the
 * panel away; running out of time shrinks it away with no reward. The isActive flag gates both
 * paths, and a rewarded video can add time while the countdown pauses during any video.
 */
using TalroDor.BallX;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Model_AllClear : MonoBehaviour
{
    private static Model_AllClear instance;

    #region Private Field

    [SerializeField]
    private Color[] colorList;

    [SerializeField]
    private Text countTimeTXT;

    [SerializeField]
    private Text progressTXT;

    [SerializeField]
    private Image helpBtn;

    [SerializeField]
    private Image addTimeBtn;

    [SerializeField]
    private Image progressBar;

    /// <summary>
    /// True only from the end of the opening tween until the goal is reached or time runs out;
    /// UpdateProgress ignores input while it is false.
    /// </summary>
    public bool isActive;

    private RectTransform rectTrans;

    /// <summary>
    /// Full bar size captured in Start; UpdateView scales only its width by progress.
    /// </summary>
    private Vector2 progressBarSize;

    private int turn;
    private int countTime;
    private float progress;
    private int maxProgress;
    private int currentProgress;

    #endregion

    #region Public Method

    public static Model_AllClear GetInstance()
    {
        return instance;
    }

    #endregion

    #region Unity Method

    // Awake is called when the script instance is being loaded.
    private void Awake()
    {
        // The panel hides itself at load, so Start runs when Show first activates it.
        instance = this;
        gameObject.SetActive(false);
        rectTrans = transform as RectTransform;
    }

    // Use this for initialization
    private void Start()
    {
        isActive = false;
        progressBarSize = progressBar.rectTransform.sizeDelta;

        ActiveButton(addTimeBtn).click = OnClickAddTimeBtn;
        ActiveButton(helpBtn).click = OnClickHelpBtn;
    }

    public void Show()
    {
        if (!GameManager.GetInstance().isUseAllClear)
        {
            return;
        }
        // isActive is only set in OpenPanel, so a call during the 0.5 s open tween restarts the
        // pop-in. Once the panel is open, a call recomputes countTime from the current turn,
        // replacing the remaining time.
        if (!isActive)
        {
            rectTrans.localScale = Vector3.zero;
            progressTXT.text = "0%";
            // SetUpdate(true) runs the tween on unscaled time, so it plays even when
            // Time.timeScale is zero.
            var tweener = rectTrans.DOScale(1, 0.5f).SetUpdate(true).SetEase(Ease.OutBack);
            tweener.OnComplete(() =>
            {
                OpenPanel();
            });
            gameObject.SetActive(true);
        }
        else // 已打开开启做显示倒计时
        {
            UpdateCountTime();
            UpdateView();
        }
    }

    //打开面板
    private void OpenPanel()
    {
        InitData();
        UpdateView();

        isActive = true;
        StartCoroutine(CountDown());
    }

    //刷新倒计时
    private void UpdateCountTime()
    {
        turn = LogicGame.GetInstance().turn;
        // Worked values: turn 20 gives 30 s. Turn 21 gives 40 + floor(1.1) * 10 = 50 s. Turn 35
        // gives 40 + 2 * 10 = 60 s. From turn 90 on, the result reaches the 120 s cap.
        if (turn <= 20)
        {
            countTime = 30;
        }
        else
        {
            countTime = 40 + (Mathf.FloorToInt((turn - 10) * 1f / 10)) * 10;
        }
        if (countTime >= 120)
        {
            countTime = 120;
        }
    }

    // 初始化 
    private void InitData()
    {
        UpdateCountTime();

        currentProgress = 0;
        // Twenty points fill the bar, so 7 points give progress 0.35, shown as 35%.
        maxProgress = 20;
        progress = currentProgress * 1f / maxProgress;
    }

    private void OnClickAddTimeBtn(MyButton btn)
    {
        // Time is added only when the video callback reports success; for example, 110 s plus 20
        // is capped to 120 s.
        AdsManager.ShowVideo("5", (success) =>
        {
            if (success)
            {
                countTime += 20;
                if (countTime >= 120)
                {
                    countTime = 120;
                }
                UpdateView();
            }
        });
    }

    private void OnClickHelpBtn(MyButton btn)
    {
        Panel_AllClearHelp.GetInstance().gameObject.SetActive(true);
        Panel_AllClearHelp.GetInstance().Open();
    }

    public void Hide()
    {
        // Resets the point count and the flag, but leaves progress and countTime for InitData to
        // overwrite on the next open.
        currentProgress = 0;
        isActive = false;
        gameObject.SetActive(false);
    }

    private IEnumerator CountDown()
    {
        // Each tick waits one real-time second. Ticks while GameManager reports a video showing
        // are skipped without decrementing, which pauses the timer.
        while (countTime > 0)
        {
            yield return new WaitForSecondsRealtime(1f);
            if (GameManager.GetInstance().isShowVideo)
            {
                continue;
            }
            countTime--;
            UpdateView();

            // Clearing isActive at zero stops UpdateProgress from granting a reward during the 0.2
            // s closing tween.
            if (countTime <= 0)
            {
                isActive = false;
                var tweener = rectTrans.DOScale(0, 0.2f).SetUpdate(true).SetEase(Ease.InBack);
                tweener.OnComplete(() =>
                {
                    Hide();
                });
            }
        }
    }

    public void UpdateProgress(int add)
    {
        if (!GameManager.GetInstance().isUseAllClear || !isActive)
        {
            return;
        }
        // Example: 18 points plus 3 gives 21 / 20 = 1.05, which passes the goal check.
        currentProgress += add;
        progress = currentProgress * 1f / maxProgress;
        UpdateView();
        if (progress >= 1f)
        {
            isActive = false;
            var diamondReward = ItemManager.instance.allClearRewardNum;

            // Integer Random.Range excludes the upper bound, so the reward is 1 to
            // allClearRewardNum inclusive.
            var diamonds = UnityEngine.Random.Range(1, diamondReward + 1);
            Utils.AddCoins(diamonds);
            Panel_Shop.GetInstance().UpdateGold();
            Model_Background.GetInstance().goldNum.text = Utils.currentGold + "";
            Model_ShopEffect.GetInstance().Show(ItemType.diamond, diamonds);

            // Stopping the countdown keeps it from also closing the panel later.
            StopAllCoroutines();
            var tweener = rectTrans.DOScale(0, 0.2f).SetUpdate(true).SetEase(Ease.InBack);
            tweener.OnComplete(() =>
            {
                Hide();
            });
        }
    }
    #endregion

    #region Private Method

    // 更新显示
    private void UpdateView()
    {
        countTimeTXT.text = ChangeTimeToDesc();

        var index = Mathf.FloorToInt(progress * 5f);
        index = index > colorList.Length - 1 ? colorList.Length - 1 : index;
        progressBar.color = colorList[index];
        progressBar.rectTransform.sizeDelta = new Vector2(progressBarSize.x * progress, progressBarSize.y);
        progressTXT.text = Mathf.FloorToInt(progress * 100f) + "%";
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    // 倒计时时间 
    private string ChangeTimeToDesc()
    {
        // Formats mm:ss; for example, 75 s gives 01:15 and 125 s gives 02:05.
        int min = countTime / 60;
        int sec = countTime - min * 60;
        string time = string.Empty;
        if (min < 10)
        {
            time += "0" + min;
        }
        else
        {
            time += string.Empty + min;
        }
        time += ":";
        if (sec < 10)
        {
            time += "0" + sec;
        }
        else
        {
            time += sec;
        }

        return time;
    }

    private MyButton ActiveButton(Image image, AudioClip sound = null)
    {

        // Reuses the image's MyButton or adds one, and overrides its click sound only when a sound
        // is passed.
        var btn = image.GetComponent<MyButton>();
        if (btn == null)
        {
            btn = image.gameObject.AddComponent<MyButton>();
        }
        if (sound != null)
        {
            btn.mClickSound = sound;
        }

        return btn;
    }
    #endregion
}
