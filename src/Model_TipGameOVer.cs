/*
 * Shows a game-over notice that pops in over 0.3 s and then, after 3 s, fades its background and
 * text over 0.5 s. Start hides the object until Show reactivates it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Model_TipGameOVer : MonoBehaviour
{

    public static Model_TipGameOVer instance;

    [SerializeField]
    private Image bg;
    [SerializeField]
    private Text text;
    /// <summary>
    /// 动画。
    /// </summary>
    private Tweener scaleTweener, bgTweener, textTweener;

    void Awake()
    {
        instance = this;
    }
	// Use this for initialization
	void Start ()
	{
	    gameObject.SetActive(false);
	}

    public void Show()
    {
        gameObject.SetActive(true);

        // Killing earlier tweens and resetting the colours lets Show restart cleanly when it is
        // called again mid-fade.
        if (scaleTweener != null) scaleTweener.Kill();
        if (bgTweener != null) bgTweener.Kill();
        if (textTweener != null) textTweener.Kill();

        Color color = Color.black;
        color.a = 0.4f;//黑色背景系数
        bg.color = color;
        text.color = Color.white;
        transform.localScale = Vector3.zero;
        scaleTweener = transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack).SetUpdate(true).OnComplete(() =>
        {
            scaleTweener.Kill();
            scaleTweener = null;
            bgTweener = bg.DOFade(0f, 0.5f).SetDelay(3).SetUpdate(true);
            textTweener = text.DOFade(0f, 0.5f).SetDelay(3).SetUpdate(true);
        });
    }

}
