/*
 * Pairs an item uid with an amount; it holds only data.
 */
using UnityEngine;

using Assets.SimpleLocalization;


public class ItemRemover{
    public int uid;
    public int amount;
}
