/*
 * Polls per-controller axes and buttons each frame and exposes them as fields for
 * CharacterController and CharacterPickUp. Axis and button names end with controllerId when it is
 * positive, or with the character's id otherwise.
 */
using UnityEngine;

public class CharacterInput : MonoBehaviour
{
    public CharacterId id;
    public Vector2 moveDirection;

    public Vector2 aimDirection;

    public int controllerId;

    public bool onUse;
    public bool onJump;
    public bool onThrow;
    public bool align;

    // Start is called before the first frame update
    void Start()
    {
        id = GetComponent<CharacterId>();
    }

    // Update is called once per frame
    void Update()
    {
        var cId = controllerId > 0 ? controllerId : id.id;
        
        var MX = Input.GetAxis("L_XAxis_" + cId);
        var MY = -Input.GetAxis("L_YAxis_" + cId);
        moveDirection = new Vector2(MX, MY);

        var AX = Input.GetAxis("R_XAxis_" + cId);
        var AY = -Input.GetAxis("R_YAxis_" + cId);
        aimDirection = new Vector2(AX, AY);

        // The on* flags are true only on the frame the button is pressed, while align stays true
        // for as long as X is held.
        onUse = Input.GetButtonDown("X_" + cId);
        onJump = Input.GetButtonDown("A_" + cId);
        onThrow = Input.GetButtonDown("B_" + cId);

        align = Input.GetButton("X_" + cId);
    }
}
