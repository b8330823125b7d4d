/*
 * Serializable records for one shop function item: its buy method, its cost string and the items
 * and counts it grants.
 */
using System;
using TalroDor.BallX;

[Serializable]
public class GetItemCellList

{
 public ItemType type;
 public int num;
 }
 
[Serializable]
public class Data_FunctionItem{
 public ItemType type;
 public FunctionItemBuyType buyType;
 public WatchGetRewardType getRewardType;
 public string cost;
 public GetItemCellList[] getList;

}
