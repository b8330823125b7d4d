/*
 * At startup, attaches every singleton UI panel to the given layer and stretches each to its
 * anchors, then renames the two manager objects. InitPanel must run once each panel's GetInstance
 * can return an object. IOSIAP.GetInstance here creates the purchase manager if it does not exist
 * yet.
 */
using TalroDor.BallX;
using UnityEngine;
using UnityEngine.UI;

public class LoadPanel
{
    /// <summary>
    /// 初始化游戏界面
    /// </summary>
    /// <param name="uiTrans"></param>
    public static void InitPanel(RectTransform uiTrans)
    {
        // Only Panel_Open and Panel_Game start active; every other panel stays hidden until it is
        // shown elsewhere.
        UpdatePanel(uiTrans, Panel_Open.GetInstance().transform, "Panel_Open", Vector2.zero, Vector2.zero, true);
        UpdatePanel(uiTrans, Panel_Pause.GetInstance().transform, "Panel_Pause", Vector2.zero, Vector2.zero);

        UpdatePanel(uiTrans, Sign_Panel.GetInstance().transform, "Panel_Sign", Vector2.zero, Vector2.zero);
        UpdatePanel(uiTrans, Panel_Shop.GetInstance().transform, "Panel_Shop", Vector2.zero, Vector2.zero);
        UpdatePanel(uiTrans, Model_ShopEffect.GetInstance().transform, "Panel_GetItemTip", Vector2.zero, Vector2.zero);

        UpdatePanel(uiTrans, Panel_Fail.GetInstance().transform, "Panel_GameOver", Vector2.zero, Vector2.zero);
        UpdatePanel(uiTrans, Panel_AllClearReward.GetInstance().transform, "Panel_AllClearReward", Vector2.zero, Vector2.zero);

        // The game panel's upper-right corner sits 720 units left of its anchor. The other panels
        // fill the layer exactly.
        UpdatePanel(uiTrans, Model_Background.GetInstance().transform, "Panel_Game", Vector2.zero, new Vector2(-720, 0), true);
        UpdatePanel(uiTrans, Panel_Achievement.GetInstance().transform, "Panel_Achievement", Vector2.zero, Vector2.zero);
        UpdateManager(IOSIAP.GetInstance().transform, "Manager_IOS");
        UpdateManager(LanguageMananger.GetInstance().transform, "Mananger_Language");
    }
    #region 私有方法
    /// <summary>
    /// 更新特效
    /// </summary>
    /// <param name="effect"></param>
    /// <param name="name"></param>
    /// <param name="active"></param>
    private static void UpdateEffect(Transform effect, string name, bool active = false)
    {
        effect.localScale = Vector3.one;
        effect.name = name;
    }
    /// <summary>
    /// 更新UI界面
    /// </summary>
    /// <param name="layer"></param>
    /// <param name="panel"></param>
    /// <param name="name"></param>
    /// <param name="active"></param>
    private static void UpdatePanel(RectTransform layer, Transform panel, string name, Vector2 offsetMin, Vector2 offsetMax, bool active = false)
    {
        // The cast assumes a RectTransform; a plain Transform gives null, and the next line
        // throws. localScale is reset because SetParent keeps the world transform by default,
        // which can leave a scale other than one.
        var trans = panel as RectTransform;
        trans.SetParent(layer);
        trans.offsetMax = offsetMax;
        trans.offsetMin = offsetMin;
        trans.localScale = Vector3.one;
        trans.name = name;
        trans.gameObject.SetActive(active);
    }
    private static void UpdateManager(Transform manager, string name)
    {
        manager.name = name;
    }
    #endregion
}
