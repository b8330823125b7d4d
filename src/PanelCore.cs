/*
 * A base class for sliding panels that subclasses extend through the virtual hooks. Awake runs
 * InitData and then OnAwake. InitData caches the RectTransform, wires the close button and parks
 * the panel one screen width to the left. Open shows the backdrop, moves the panel to the front
 * and slides it to x = 0, calling OnOpen when the slide ends. ClosePanel slides it off to the
 * right and then deactivates it. SetUpdate(true) makes both tweens run on unscaled time, so they
 * still play while Time.timeScale is 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using DG.Tweening.Core.Easing;

public abstract class PanelCore : MonoBehaviour
{
    public UnityAction CloseComplete;

    public UnityAction StartClose;

    [Tooltip("关闭按钮")]
    public RectTransform closeButton;

    [HideInInspector]
    public Transform trans;

    [HideInInspector]
    public RectTransform rectTrans;

    [HideInInspector]
    private AudioClip panelMoveAudio;

    private void Awake()
    {
        if (panelMoveAudio == null)
        {
            panelMoveAudio = Resources.Load<AudioClip>("sounds/panel_move");
        }
        InitData();
        OnAwake();
    }


    public void Open(bool showEffect = true, bool activeSound = true)
    {
        PrePareOpen();
        Panel_BG.Show();
        // Moving the panel to the last sibling draws it above the backdrop and any other panels.
        trans.SetAsLastSibling();
        if (showEffect)
        {
            rectTrans.localPosition = new Vector3(Screen.width * -1, 0, 0);
            rectTrans.DOAnchorPosX(0, 0.5f).SetEase(Ease.OutBack).OnComplete(()=>
            {
                OnOpen();
            }).SetUpdate(true);
        }
    }

    protected virtual void PrePareOpen()
    {

    }

    protected virtual void OnOpen()
    {
    }

    protected virtual void OnClose()
    {

    }

    protected virtual void OnAwake()
    {

    }

    public virtual void InitData()
    {
        if (rectTrans == null)
        {
            if (trans == null)
            {
                trans = transform;
            }
            // Later steps assume this cast succeeds, so the panel must sit under a Canvas with a
            // RectTransform.
            rectTrans = trans as RectTransform;
        }

        ActiveCloseButton();

        // With Screen.width 1080 the panel starts at x = -1080, fully off-screen to the left.
        rectTrans.localPosition = new Vector3(Screen.width * -1, 0, 0);
    }

    void ActiveCloseButton()
    {
        // Renaming the button marks it as wired, so repeated InitData calls do not rebind it.
        if (closeButton != null && closeButton.name != "closeButton_active")
        {
            closeButton.name = "closeButton_active";
            MyButton myButton = closeButton.GetComponent<MyButton>();
            if (myButton == null)
            {
                myButton = closeButton.gameObject.AddComponent<MyButton>();
            }
            myButton.click = ClosePanel;
        }
    }

    public virtual void ClosePanel(MyButton myButton = null)
    {
        Panel_BG.Hide();
        if (StartClose != null)
        {
            StartClose();
        }

        rectTrans.DOAnchorPosX(Screen.width, 0.4f).SetEase(Ease.InBack).OnComplete(()=>
        {
            if (CloseComplete != null)
            {
                CloseComplete();
            }
            gameObject.SetActive(false);
        }).SetUpdate(true);

        // OnClose runs as soon as closing starts, before the slide finishes; CloseComplete fires
        // only after the slide ends.
        OnClose();
    }

    protected MyButton ActiveButton(Image image, AudioClip sound = null)
    {
        MyButton myButton = image.GetComponent<MyButton>();
        if (myButton == null)
        {
            myButton = image.gameObject.AddComponent<MyButton>();
        }
        // A null sound keeps the button's existing clip, or its default clip.
        if (sound != null)
        {
            myButton.mClickSound = sound;
        }
        return myButton;
    }
}
