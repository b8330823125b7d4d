/*
 * Plays a one-shot staggered burst each time the object is enabled, then deactivates it.
 */
using TalroDor.BallX;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Model_BossDie : MonoBehaviour
{
    [SerializeField]
    private Image[] m_EffectList;

    [SerializeField]
    private float m_AlphaMax = 0.5f;

    private float m_EffectTime = 0.4f;
    private float m_DelayTime = 0.1f;

    private void OnEnable()
    {
        float delay = 0f;
        // Images run from last to first, each starting 0.1 s after the previous one, fading in
        // while shrinking from full scale to zero over 0.4 s.
        for (int i = m_EffectList.Length - 1; i >= 0; i--)
        {
            var image = m_EffectList[i];
            var imageColor = image.color;
            image.color = new Color(imageColor.r, imageColor.g, imageColor.b, 0f);
            image.transform.localScale = Vector3.one;
            image.transform.DOScale(0, m_EffectTime).SetUpdate(true).SetDelay(delay);
            image.DOFade(1f, m_EffectTime).SetUpdate(true).SetDelay(delay).SetEase(Ease.OutBack);

            delay += m_DelayTime;
        }

        // With three images the starts are 0, 0.1 and 0.2 s, and the object deactivates at 0.3 +
        // 0.4 = 0.7 s.
        StartCoroutine(Remove(delay + m_EffectTime));
    }

    private IEnumerator Remove(float time)
    {
        yield return new WaitForSecondsRealtime(time);
        gameObject.SetActive(false);
    }
}
