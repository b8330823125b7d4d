/*
 * Localizes the game-over screen's labels by passing each serialized Text with its lookup key to
 * LanguageMananger.Get.
 */
using UnityEngine;
using UnityEngine.UI;

public class Lan_GameOver : MonoBehaviour
{
    [SerializeField]
    private Text m_bestText;

    [SerializeField]
    private Text m_currentText;

    [SerializeField]
    private Text m_ShopText;

    [SerializeField]
    private Text m_replayText;

    [SerializeField]
    private Text m_rateUsText;

    [SerializeField]
    private Text m_leaderboardText;

    [SerializeField]
    private Text m_shareText;

    [SerializeField]
    private Text m_noAdsText;

    /// <summary>
    /// Start runs once, when the component first becomes active, so a later language change does
    /// not re-run these calls.
    /// </summary>
    private void Start()
    {
        LanguageMananger.Get(m_bestText, "BEST");
        LanguageMananger.Get(m_currentText, "CURRENT");
        LanguageMananger.Get(m_ShopText, "SHOP");
        LanguageMananger.Get(m_replayText, "REPLAY");
        LanguageMananger.Get(m_rateUsText, "RATE US");
        LanguageMananger.Get(m_leaderboardText, "Leaderboard");
        LanguageMananger.Get(m_shareText, "SHARE");
        LanguageMananger.Get(m_noAdsText, "No Ads");
    }
}
