/*
 * Bridges in-app purchases to native functions linked into the iOS build. GetInstance lazily
 * creates one persistent manager from a Resources prefab. BuyProductClick maps a store product ID
 * to a short code for the native BuyProduct call. isBuyFinish hands the result to the callback
 * saved by the latest purchase. The callback is static, so a newer purchase replaces a pending
 * one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TalroDor.BallX;

public class IOSIAP : MonoBehaviour
{
    private static IOSIAP instance = null;
    private static Action<bool> IsBuyCallBack;
    private static Dictionary<string, int> hd;

    [DllImport("__Internal")]
    private static extern void InitIAPManager();

    [DllImport("__Internal")]
    private static extern bool IsProductAvailable();

    [DllImport("__Internal")]
    private static extern void RequstProductInfo(string s);

    [DllImport("__Internal")]
    private static extern void BuyProduct(string s);

    public List<string> productInfo = new List<string>();

    public static IOSIAP GetInstance()
    {
        if (instance == null)
        {
            // Loaded from the Resources path and kept across scene loads, so later calls reuse the
            // same object.
            instance = Instantiate(Resources.Load<IOSIAP>("panel/Manager_IOS"));
            DontDestroyOnLoad(instance.gameObject);
        }
        return instance;
    }

	/// <summary>
	/// Appends each received string to productInfo, which BuyProductClick empties before it
	/// requests product info.
	/// </summary>
	private void ShowProductList (string s) {
        Debug.Log("获取product列表:" + s);
		productInfo.Add(s);
	}

	private void ProvideContent (string s) {
        Debug.Log("获取商品回执 : " + s);
	}

	void Start () {
	}

	/// <summary>
	/// The availability check only chooses between a log line and a fresh product-info request. The
	/// callback is stored and the switch runs in either case.
	/// </summary>
	public void BuyProductClick (string priductid, Action<bool> callback) {
        if (!IsProductAvailable())
        {
            Debug.Log("无法购买此商品！请联系客服！");
        }
        else
        {
            productInfo = new List<string>();
            RequstProductInfo("1\t2\t3\t4\t6\t7\t8\t9\t10\t11\t13\t14");
        }
        IsBuyCallBack = callback;
        // An ID not listed here sends nothing to BuyProduct, yet the callback stays stored.
        switch (priductid)
        {
            case "com.elrolor.bounzyball_0.99":
                BuyProduct("1");
                break;
            case "com.elrolor.bounzyball_1.99":
                BuyProduct("2");
                break;
            case "com.elrolor.bounzyball_2.99":
                BuyProduct("3");
                break;
            case "com.elrolor.bounzyball_5.99":
                BuyProduct("4");
                break;
            case "com.elrolor.bounzyball_package_0.99":
                BuyProduct("6");
                break;
            case "com.elrolor.bounzyball_package_1.99":
                BuyProduct("7");
                break;
            case "com.elrolor.bounzyball_package_2.99":
                BuyProduct("8");
                break;
            case "com.elrolor.bounzyball_package_4.99":
                BuyProduct("9");
                break;
            case "com.elrolor.bounzyball_package_7.99":
                BuyProduct("10");
                break;
            case "com.elrolor.bounzyball_package_8.99":
                BuyProduct("11");
                break;
            case "com.elrolor.bounzyball_package_19.99":
                BuyProduct("14");
                break;
            case "com.elrolor.bounzyball_noads_2.99":
                BuyProduct("13");
                break;
        }
	}

    public void isBuyFinish(string finish)
    {
        if (IsBuyCallBack != null)
        {
            // Only the exact string "true" counts as success; any other value, including "True",
            // passes false.
            IsBuyCallBack(finish == "true");
        }
    }
}
