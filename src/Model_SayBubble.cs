/*
 * Pops up a speech bubble that shows a gold, ball or video reward for a few seconds. The static
 * ShowTip forwards to the single instance set in Awake, Show scales the bubble in and queues its
 * shrink, and the static Hide cuts it short. Each of these replaces the one _tweener, so only one
 * animation runs at a time.
 */
using TalroDor.BallX;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Model_SayBubble : MonoBehaviour
{
    private static Model_SayBubble instance;

    [SerializeField]
    private Image _video,_gold,_ball;

    [SerializeField]
    private Text _num;

    private bool _startToHide;

    private RectTransform _rect;
    private Tweener _tweener;
    private SayType _type;

	void Awake()
	{
	    instance = this;
        _rect = transform as RectTransform;
        _rect.localScale = Vector3.zero;
    }


    /// <summary>
    /// 播放视频
    /// </summary>
    private void ShowDistroyVideo(MyButton btn)
    {
        // Closes the bubble and has Model_Grid run its warning removal.
        Hide();
        Debug.Log("ShowDistroyVideo");
        Model_Grid.instance.RemoveWaringing();
    }

    public static void ShowTip(SayType type,int num)
    {
        // Calls made before any bubble has run Awake are silently dropped.
        if (instance == null)
        {
            return;
        }
        instance.Show(type,num);
    }

    public static void Hide()
    {
        // Hide uses instance directly, so it needs a bubble to have run Awake first.
        instance._gold.gameObject.SetActive(false);
        instance._ball.gameObject.SetActive(false);
        instance._num.gameObject.SetActive(false);

        if (instance._tweener != null) instance._tweener.Kill();
        instance._tweener = instance._rect.DOScale(Vector3.zero, 0.2f).OnComplete(() =>
        {
            instance._startToHide = false;
            if (instance._tweener != null) instance._tweener.Kill();
            instance._tweener = null;
        }).SetUpdate(true);
    }

    public void Show(SayType type,int num)
    {
        if (_tweener != null) _tweener.Kill();
        _tweener = null;

        float _waitTime = 3f;
        _type = type;

        _startToHide = false;
        // Only the icon that matches the type stays visible, and video hides the number too. For
        // example, gold with 20 shows the gold icon and "+20".
        _gold.gameObject.SetActive(_type == SayType.gold);
        _ball.gameObject.SetActive(_type == SayType.ball);
        _num.gameObject.SetActive(_type != SayType.video);//视频不用显示数字
        _num.text = "+" + num;

        if (_type == SayType.video)
        {
            _waitTime = 3f;
        }

        // Scales in over 0.5 s, holds for _waitTime (3 s), then shrinks over 0.2 s, all on
        // unscaled time. _startToHide is true only during the hold and shrink.
        _tweener = _rect.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            _startToHide = true;
            _tweener = _rect.DOScale(Vector3.zero, 0.2f).SetDelay(_waitTime).SetUpdate(true).OnComplete(() =>
            {
                _startToHide = false;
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
        MyButton button = image.GetComponent<MyButton>();
        if (button == null)
            button = image.gameObject.AddComponent<MyButton>();

        if (sound != null)
            button.mClickSound = sound;

        return button;
    }

    #endregion

}
