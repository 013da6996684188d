/*
 * Component storing an object's size, a bed flag and a Room reference.
 */
using UnityEngine;

public class ItemId : MonoBehaviour
{
    public float size;
    public bool isBed;
    public Room room;
}
