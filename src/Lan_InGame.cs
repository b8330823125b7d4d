/*
 * Localizes in-game labels in Start, then restyles the score panel once in the first Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class Lan_InGame : MonoBehaviour
{
    [SerializeField]
    private Text m_bestScoreText;

    [SerializeField]
    private Text m_loseTipText;

    [SerializeField]
    private Text m_tryOnText;

    [SerializeField]
    private Text m_killRowsText;

    [SerializeField]
    private Text m_watchGetBallText;

    [SerializeField]
    private Text m_watchGetDiamondText;

    [SerializeField]
    private Text m_allClearText;

    [SerializeField]
    private RectTransform m_scoreContent;

    private bool isChangeStyle;

    /// <summary>
    /// Both FREE labels share one key.
    /// </summary>
    private void Start()
    {
        LanguageMananger.Get(m_bestScoreText, "BEST");
        LanguageMananger.Get(m_loseTipText, "lose desc");
        LanguageMananger.Get(m_tryOnText, "TRY ON");
        LanguageMananger.Get(m_killRowsText, "Killing Rows");
        LanguageMananger.Get(m_watchGetBallText, "FREE");
        LanguageMananger.Get(m_watchGetDiamondText, "FREE");
        LanguageMananger.Get(m_allClearText, "ALL CLEAN!");
        isChangeStyle = false;
    }

    /// <summary>
    /// The isChangeStyle flag limits this to the first frame after Start. The score content moves
    /// to y = -50, keeping its x, and its background Image is disabled.
    /// </summary>
    private void Update()
    {
        if(!isChangeStyle)
        {
            m_scoreContent.anchoredPosition = new Vector2(m_scoreContent.anchoredPosition.x, -50);
            m_scoreContent.GetComponent<Image>().enabled = false;
            isChangeStyle = true;
        }
    }
}
