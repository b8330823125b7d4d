/*
 * Tints m_effect toward a random color from m_colorList each real-time second while enabled and
 * m_runEffect is set, stopping when disabled; whether a hit can remove it is decided by its boss.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Model_Iron : Model_CellCore
{
    [SerializeField]
    private Color[] m_colorList;
    [SerializeField]
    private Image m_effect;
    [SerializeField]
    private bool m_runEffect;
    public Model_Boss boss;

    public Model_CellCore changeCell;

    IEnumerator ChangeColor()
    {
        if (!m_runEffect)
        {
            yield break;
        }
        while (true)
        {
            // The int overload of Random.Range excludes its upper bound, so any index can be
            // picked. Each one-second tween ends as the next wait ends.
            Color color = m_colorList[Random.Range(0, m_colorList.Length)];
            m_effect.DOColor(color, 1);
            yield return new WaitForSecondsRealtime(1);
        }
    }

    private void OnEnable()
    {
        if (m_runEffect)
        {
            StartCoroutine(ChangeColor());
        }
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }


    public override bool IsHittedCanRemove()
    {
        return boss.IsHittedCanRemove();
    }

}
