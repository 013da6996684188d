/*
 * At start, fills its two lists with newly instantiated items, picked at random from ItemManager's
 * small and large templates up to the set counts.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemSpawner : MonoBehaviour
{
    public int smallItemCount;
    public int largeItemCount;

    public int ownerId;

    public List<ItemId> smallItems = new List<ItemId>();
    public List<ItemId> largeItems = new List<ItemId>();
    
    // Start is called before the first frame update
    private void Start()
    {
        Spawn(smallItems, ItemManager.instance.smallItems, smallItemCount);
        Spawn(largeItems, ItemManager.instance.largeItems, largeItemCount);
    }

    void Spawn(List<ItemId> container, List<ItemId> templates, int count)
    {
        container.Clear();
        while (container.Count < count)
        {
            var templateToSpawn = Random.Range(0, templates.Count);
            // Items appear above the spawner by its y scale and spread over its x and z scale.
            // With scale (4,1,2) that is 1 up, up to 2 sideways and up to 1 forward or back.
            var positionToSpawnAt =
                transform.position + transform.up * transform.localScale.y +
                (Random.value - 0.5f) * transform.right * transform.localScale.x +
                (Random.value - 0.5f) * transform.forward * transform.localScale.z;
            var rot = Quaternion.AngleAxis(Random.Range(0f, 360f), Vector3.up);
            var newItem = Instantiate(templates[templateToSpawn].gameObject, positionToSpawnAt, rot);
            var newItemId = newItem.GetComponent<ItemId>();
            var newOwnerId = newItem.GetComponent<ItemOwnerId>();
            container.Add(newItemId);

            // A positive ownerId is written before the new item's own ItemOwnerId starts, and that
            // component picks a random owner only when its id is not positive.
            if (ownerId > 0)
            {
                newOwnerId.ownerId = ownerId;
            }
        }
    }
}
