/*
 * Declares a component type with no members of its own, so adding it puts only its type on an
 * object.
 */
using UnityEngine;

public class Room : MonoBehaviour
{
}
