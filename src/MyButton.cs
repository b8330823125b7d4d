/*
 * Gives a touch button press feedback by scaling its own Image. Pointer down grows it to 1.2x over
 * 0.1 s, and pointer up or click tweens it back to normal size. Pointer up also plays the click
 * sound through SoundManager, and click passes this button to the single click handler.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class MyButton : TouchTrigger
{

    [HideInInspector]
    public EventHandler click;

    public int id;

    public delegate void EventHandler(MyButton myButton);

    private RectTransform _buttonImageTrans;

    private float changeSizeTimes = 1.2f;
    private float changeTime = 0.1f;


    public AudioClip mClickSound;

    protected override void OnAwake()
    {
        // The same object must carry an Image, or the line after GetComponent throws.
        if (_buttonImageTrans == null)
        {
            Image image = GetComponent<Image>();
            _buttonImageTrans = image.rectTransform;
            image.raycastTarget = true;
        }

        _buttonImageTrans.localScale = Vector3.one;

        // Loads the shared resource clip only when none was assigned in the Inspector.
        if (mClickSound == null)
        {
            mClickSound = Resources.Load<AudioClip>("sounds/click");
        }
        ActiveTrigger(EventTriggerType.PointerDown);
        ActiveTrigger(EventTriggerType.PointerUp);
        ActiveTrigger(EventTriggerType.PointerClick);
    }

    protected override void OnClick(BaseEventData data)
    {
        _buttonImageTrans.DOScale(Vector3.one, changeTime);
        // Handlers are assigned rather than added, so PanelCore replaces any earlier handler.
        if (click != null)
        {
            click(this);
        }
    }

    protected override void OnDown(BaseEventData data)
    {
        _buttonImageTrans.DOScale(Vector3.one * changeSizeTimes, changeTime);
    }

    protected override void OnUp(BaseEventData data)
    {
        _buttonImageTrans.DOScale(Vector3.one, changeTime);
        SoundManager.GetInstance().Play(mClickSound);
    }


}
