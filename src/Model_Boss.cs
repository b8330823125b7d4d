/*
 * Drives one boss cell. InitData resets the boss and picks its image, and Show and FlyTo move it
 * into place and fire a callback after the fly time. The life overrides turn damage into a 0 to 1
 * health bar. Every life change passes through the energyBarValue setter, which clamps the value,
 * tints the fill, speeds up the animator as health drops, shakes the boss on any decrease and
 * starts death at zero. Death spawns a pooled Model_BossDie effect; after one second the boss
 * flies off, fades and deactivates.
 */
using TalroDor.BallX;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Model_Boss : Model_CellCore
{
    [SerializeField]
    private Slider m_Slider;

    [SerializeField]
    private Animator m_Animator;

    [SerializeField]
    private Image[] boss;

    [SerializeField]
    private Color[] color;

    [SerializeField]
    private GameObject effect;


    private int m_ID;

    /// <summary>
    /// Animator speed at full health; InitData swaps min and max if min is not below max.
    /// </summary>
    [Range(0.3f, 5f)]
    [SerializeField]
    private float m_AnimatorSpeedMin = 0.3f;

    [Range(0.3f, 5f)]
    [SerializeField]
    private float m_AnimatorSpeedMax = 5f;

    private Image m_SliderFillImage;
    private RectTransform m_Transform;
    private CanvasGroup group;

    private int m_currentLife; // 当前boss对血量值。

    public Model_Iron iron;

    public int id
    {
        get
        {
            return m_ID;
        }
    }

    // Use this for initialization
    private void Awake()
    {
        m_Transform = transform as RectTransform;
        group = GetComponent<CanvasGroup>();
        m_Slider.gameObject.SetActive(false);
    }

    private void Sake()
    {
        energyBarValue -= 0.01f;
    }

    private void Shake()
    {
        // Snaps to 80% scale and springs back to full over 0.1 s; the setter calls this on every
        // health drop.
        m_Transform.localScale = Vector3.one * 0.8f;
        var twener = m_Transform.DOScale(Vector3.one, 0.1f).SetUpdate(true).SetEase(Ease.OutBack);
    }

    // 图片
    public void ChooseBossImage(int id)
    {
        // Out-of-range ids fall back to the last image; for example, id 7 with three images shows
        // image 2. Only the chosen image stays active.
        if (id >= boss.Length)
        {
            id = boss.Length - 1;
        }
        for (int i = 0; i < boss.Length; i++)
        {
            boss[i].gameObject.SetActive(i == id);
        }
    }

    // 数据
    public void InitData(int id)
    {
        if (m_AnimatorSpeedMin >= m_AnimatorSpeedMax)
        {
            var lastMin = m_AnimatorSpeedMin;
            m_AnimatorSpeedMin = m_AnimatorSpeedMax;
            m_AnimatorSpeedMax = lastMin;
        }
        gameObject.SetActive(true);
        group.alpha = 0;
        m_Transform.localScale = Vector3.one;
        name = "Model_Boss_" + id;
        row = -1;
        column = -1;
        // Assigning 1 goes through the setter, so it also resets the fill color and the animator
        // speed to their full-health values.
        energyBarValue = 1f;
        effect.SetActive(false);
        m_ID = id;

        ChooseBossImage(id);
    }

    /// 出现
    public void Show(Vector2 targetPosition, UnityAction<Model_Boss> callback)
    {
        effect.SetActive(false);
        group.alpha = 0f;
        // Starts 200 units above the target so the fly-in and the alpha fade-in run together.
        m_Transform.anchoredPosition = new Vector2(targetPosition.x, targetPosition.y + 200);
        FlyTo(targetPosition, callback);

        StartCoroutine(ShowAlpha());
    }

    //逐渐出现
    private IEnumerator ShowAlpha()
    {
        while (group.alpha < 1f)
        {
            // Steps of 0.1 every 0.01 s of real time, so the fade takes about ten steps.
            group.alpha += 0.1f;
            if (group.alpha >= 1f)
            {
                group.alpha = 1;
                yield break;
            }
            yield return new WaitForSecondsRealtime(0.01f);
        }
    }

    /// 移动
    public void FlyTo(Vector2 position, UnityAction<Model_Boss> callback)
    {
        effect.SetActive(false);
        var tweener = m_Transform.DOLocalMove(position, Utils.VAULE_BOSS_FLY_TIME).SetUpdate(true).SetEase(Ease.OutBack);

        // The callback is timed by a separate real-time wait of the same length as the tween, not
        // by the tween's completion, and the effect switches on at that moment.
        StartCoroutine(ActionCallback(callback));
    }

    private IEnumerator ActionCallback(UnityAction<Model_Boss> callback)
    {
        yield return new WaitForSecondsRealtime(Utils.VAULE_BOSS_FLY_TIME);
        effect.SetActive(true);
        if (callback != null)
        {
            callback(this);
        }
    }

    public void ShowEffect()
    {
        group.alpha = 1;
        effect.SetActive(true);
    }

    /// 血条
    public float energyBarValue
    {
        get
        {
            return m_Slider.value;
        }

        set
        {
            var clampedValue = value;
            if (clampedValue < 0f)
            {
                clampedValue = 0f;
            }

            if (clampedValue > 1f)
            {
                clampedValue = 1f;
            }
            var lastvalue = m_Slider.value;
            m_Slider.value = clampedValue;
            // 血条颜色切换
            int colorIndex = Mathf.FloorToInt(clampedValue * 5);
            // Worked mapping: 1.0 gives 5, which is clamped to 4 and reversed to color 0. A value
            // of 0.5 gives 2 and stays 2. A value of 0.1 gives 0, which is reversed to color 4.
            // The color array therefore needs at least five entries.
            if (colorIndex >= 5) colorIndex = 4;
            colorIndex = 4 - colorIndex;
            var endcolor = color[colorIndex];
            if (m_SliderFillImage == null)
            {
                m_SliderFillImage = m_Slider.fillRect.GetComponent<Image>();
            }
            // The tween starts only when the target color differs, so repeated sets within one
            // band do not restart it.
            if (m_SliderFillImage.color != color[colorIndex])
            {
                m_SliderFillImage.DOColor(color[colorIndex], 0.2f);
            }

            // 动画切换
            m_Animator.speed = (1f - clampedValue) * (m_AnimatorSpeedMax - m_AnimatorSpeedMin) + m_AnimatorSpeedMin;

            // The speed line above interpolates from min at full health to max at zero; for
            // example, 0.3 to 5 at value 0.5 gives 2.65. A shake follows only when the value went
            // down.
            if (lastvalue > clampedValue)
            {
                Shake();
            }

            // Runs on each set that lands on zero, including negative inputs clamped to zero.
            if (clampedValue == 0) // 死亡
            {
                Dead();
            }
        }
    }

    // 死亡
    public void Dead()
    {
        // Spawns the death effect from the shared pool into the boss's parent at its local
        // position, with z set to 0.
        var tem = GameManager.GetInstance().mPool.Spawn("Model_BossDie");
        tem.SetParent(transform.parent);
        tem.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);

        //攻击结束
        StartCoroutine(BossFlyAway());
    }

    private IEnumerator BossFlyAway()
    {
        yield return new WaitForSecondsRealtime(1);
        effect.SetActive(false);

        var position = m_Transform.anchoredPosition;
        // Integer Random.Range excludes the upper bound, so the offset is -200..199 horizontally
        // and 200..399 upward.
        position.x += Random.Range(-200, 200);
        position.y += Random.Range(200, 400);
        // Flies for twice the normal fly time, then deactivates, while HideAlpha fades it over
        // about one second in parallel.
        var tweener = m_Transform.DOLocalMove(position, Utils.VAULE_BOSS_FLY_TIME * 2f).SetUpdate(true).SetEase(Ease.InBack);
        tweener.OnComplete(() =>
        {
            gameObject.SetActive(false);
        });

        //逐渐消失
        StartCoroutine(HideAlpha());
    }

    //逐渐消失
    private IEnumerator HideAlpha()
    {
        while (group.alpha > 0)
        {
            group.alpha -= 0.1f;
            if (group.alpha <= 0f)
            {
                group.alpha = 0;
                yield break;
            }
            yield return new WaitForSecondsRealtime(0.1f);
        }
    }

    /// 点Cell
    public override void SetLife(int value)
    {
        // life holds the maximum and m_currentLife the remaining amount; both start equal, so the
        // bar is full.
        life = value;
        m_currentLife = value;
        energyBarValue = 1f;
    }

    public override void AddLife(int value)
    {
        m_currentLife += value;
        // Healing caps at the maximum; for example, life 10, current 8, add 5 gives 10 and a full
        // bar.
        if (m_currentLife > life)
        {
            m_currentLife = life;
        }
        energyBarValue = m_currentLife * 1f / life;
    }

    public override int currentLife
    {
        get
        {
            return m_currentLife;
        }
        set
        {
            // No clamp here; the bar setter clamps the derived ratio instead.
            m_currentLife = value;
            energyBarValue = m_currentLife * 1f / life;
        }
    }

    // 被击中，不会消除
    public override bool IsHittedCanRemove()
    {
        // Each hit costs one point, floored at 0; for example, life 10 with 3 left drops to 2 and
        // a 0.2 bar. Returning false means a hit never removes the boss cell.
        m_currentLife--;
        if (m_currentLife <= 0)
        {
            m_currentLife = 0;
        }
        energyBarValue = m_currentLife * 1f / life;
        return false;
    }
}
