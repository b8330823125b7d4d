/*
 * Localizes the sign-in panel's title and button label once in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class Lan_SignIn : MonoBehaviour
{
    [SerializeField]
    private Text m_titleText;

    [SerializeField]
    private Text m_signInBtnText;

    private void Start()
    {
        LanguageMananger.Get(m_titleText, "SIGN IN");
        LanguageMananger.Get(m_signInBtnText, "OK");
    }
}
