/*
 * Holds the icons, price text and IDs that a skin cell stores on skinUI.BuySelectUI.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectItemInfo
{
	public Sprite buildIcon = null;
	public Sprite itemIcon = null;
	public string priceNum;
	public string itemNum;
	public int skinCategory;
	public int skinItemUID;
}
