/*
 * One entry of the diamond shop, set in DataShop's list: the product id ("watch" for the free
 * rewarded-video entry), the price shown after "$", and the diamonds it gives.
 */
using System;

[Serializable]
public class diamondDetail
{
    public string id;
    public string costRMB;
    public int getDiamond;
}
