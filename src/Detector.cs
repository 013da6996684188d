/*
 * Tracks whether a trigger touches character, world or item colliders, told apart by layers 11, 9
 * and 10. Each OnTriggerStay contact refreshes a timestamp, and FixedUpdate clears a flag once its
 * last contact is older than contactTimeTolerance. touchesAnything is the OR of the three flags,
 * and CharacterController reads it for grounding.
 */
using UnityEngine;

public class Detector : MonoBehaviour
{
    public float contactTimeTolerance = 0.1f;
    
    public bool touchesAnything;
    public bool touchesWorld;
    public bool touchesItem;
    public bool touchesCharacter;

    private float lastWorldContactTime;
    private float lastCharacterContactTime;
    private float lastItemContactTime;
    private Rigidbody rb;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponentInParent<Rigidbody>();
    }

    void OnTriggerStay (Collider other)
    {
        if (other.gameObject.layer == 11)
        {
            touchesCharacter = true;
            lastCharacterContactTime = Time.time;
        }

        if (other.gameObject.layer == 9)
        {
            touchesWorld = true;
            lastWorldContactTime = Time.time;
        }

        if (other.gameObject.layer == 10)
        {
            touchesItem = true;
            lastItemContactTime = Time.time;
        }

        touchesAnything = touchesCharacter || touchesWorld || touchesItem;
    }

    void FixedUpdate()
    {
        // While the parent body sleeps, the flags are left unchanged.
        if (rb && rb.IsSleeping()) return;
        // With a tolerance of 0.1 and the last world contact at 2.00, the flag clears at the first
        // step after 2.10.
        if (Time.time > lastWorldContactTime + contactTimeTolerance) touchesWorld = false;

        if (Time.time > lastCharacterContactTime + contactTimeTolerance) touchesCharacter = false;
        
        if (Time.time > lastItemContactTime + contactTimeTolerance) touchesItem = false;

        touchesAnything = touchesCharacter || touchesWorld || touchesItem;
    }
}
