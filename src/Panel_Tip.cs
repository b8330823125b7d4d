/*
 * Shows a floating text tip. Tip loads the prefab once and makes a new copy per call; Show pops
 * the copy in, holds it, slides it away and destroys it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Panel_Tip : MonoBehaviour
{
    static Panel_Tip _tipModel = null;

    [SerializeField]
    Transform _panel = null;
    [SerializeField]
    Text _tip = null;
    void Awake()
    {
        // Clears the text so no stale text appears before Show sets it.
        _tip.text = string.Empty;
    }

    public void Show(string tip)
    {
        LanguageMananger.Get(_tip, tip);
        _panel.localScale = Vector3.zero;
        _panel.localPosition = Vector3.zero;
        // Both tweens use SetUpdate(true), so they run on unscaled time and finish even while
        // Time.timeScale is 0. The pop-in takes 0.3 s; after a further 1.5 s the panel moves to
        // world Y 100 over 0.5 s and the object is destroyed.
        _panel.DOScale(1, 0.3f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            _panel.DOMoveY(100, 0.5f).SetEase(Ease.InBack).SetDelay(1.5f).OnComplete(() =>
            {
                Destroy(gameObject);
            }).SetUpdate(true);
        }).SetUpdate(true);
    }

    public static  void Tip(string desc)
    {
        if (_tipModel == null)
        {
            _tipModel = Resources.Load<Panel_Tip>("prefabs/TIP");
        }
        Panel_Tip tip = Instantiate(_tipModel);
        tip.Show(desc);
    }
}
