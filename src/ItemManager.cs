/*
 * Asset listing the small and large item templates that ItemSpawner instantiates.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ItemManager", menuName = "GoodToBeFirst/ItemManager", order = 0)]
public class ItemManager : SingletonScriptableObject<ItemManager>
{
    public List<ItemId> smallItems;
    public List<ItemId> largeItems;
}
