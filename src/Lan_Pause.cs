/*
 * Localizes the pause menu's title, replay, continue and sound labels once in Start through
 * LanguageMananger.Get.
 */
using UnityEngine;
using UnityEngine.UI;

public class Lan_Pause : MonoBehaviour
{
    [SerializeField]
    private Text m_titleText;

    [SerializeField]
    private Text m_replayText;

    [SerializeField]
    private Text m_continueText;

    [SerializeField]
    private Text m_soundText;

    private void Start()
    {
        LanguageMananger.Get(m_titleText, "MAIN MENU");
        LanguageMananger.Get(m_replayText, "REPLAY");
        LanguageMananger.Get(m_continueText, "CONTINUE");
        LanguageMananger.Get(m_soundText, "SOUND");
    }
}
