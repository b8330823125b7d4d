/*
 * Localizes the shop's title, tab and tip labels in Start. CheckTab, a coroutine, re-applies the
 * accessories tab label every 60 real seconds for as long as it runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Lan_Shop : MonoBehaviour
{
    [SerializeField]
    private Text m_titleText;

    [SerializeField]
    private Text m_FunctionItemTableText;

    [SerializeField]
    private Text m_ItemTableText;

    [SerializeField]
    private Text m_diamondTableText;

    [SerializeField]
    private Text m_accessoriesTableText;

    [SerializeField]
    private Text m_equipTipText;

    [SerializeField]
    private Text m_accessoriesTipText;

    [SerializeField]
    private Text m_giftTipText;

    private void Start()
    {
        // The equip tip and the accessories tip share the CLICK TO EQUIP key.
        LanguageMananger.Get(m_giftTipText, "GIFT");
        LanguageMananger.Get(m_titleText, "SHOP");
        LanguageMananger.Get(m_FunctionItemTableText, "ITEM");
        LanguageMananger.Get(m_ItemTableText, "SKIN");
        LanguageMananger.Get(m_diamondTableText, "DIAMOND");
        LanguageMananger.Get(m_accessoriesTableText, "ACCESSORIES");
        LanguageMananger.Get(m_equipTipText, "CLICK TO EQUIP");
        LanguageMananger.Get(m_accessoriesTipText, "CLICK TO EQUIP");
    }

    IEnumerator CheckTab() {
        // The loop never ends by itself. It stops only when StopAllCoroutines runs in OnDisable or
        // when the object is destroyed.
        while(true) {
            yield return new WaitForSecondsRealtime(60);
            LanguageMananger.Get(m_accessoriesTableText, "ACCESSORIES");
        }
    }

    private void OnEnable()
    {
        
    }

	private void OnDisable()
	{
        StopAllCoroutines();
	}
}
