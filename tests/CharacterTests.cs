/*
 * Checks the player components in the scene Program builds: ids and specs, gamepad reading,
 * walking, air control, turning, hauling, jumping, respawn and the feet detector. Each test sets
 * the gamepad, runs frames and compares body, animator and component state with exact numbers, so
 * the expectations rest on Program.Frame's order and its 0.02 s step.
 */
using UnityEngine;
using Xunit;

public class CharacterTests : Scene
{
    [Fact]
    public void IdsWrapOverTheSpecsAnEditorSetIdIsKeptAndSpecFollowsTheManager()
    {
        Assert.Equal((1, 2), (Of<CharacterId>(p1).id, Of<CharacterId>(p2).id));
        // With two specs in the manager, a third player is expected to come back round to id 1,
        // and a player given id 1 before its first frame is expected to keep it.
        var third = Of<CharacterId>(Program.Player(Vector3.zero));
        var set = Of<CharacterId>(Program.Player(Vector3.zero));
        set.id = 1;
        Frames(1);
        Assert.Equal((1, 1), (third.id, set.id));
        Assert.Same(Spec(1), set.spec);

        // After the manager's second spec is replaced, p2 is expected to take the new entry on the
        // next frame rather than keep the one it started with.
        CharacterManager.instance.specs[1] = ScriptableObject.CreateInstance<CharacterSpec>();
        Frames(1);
        Assert.Same(Spec(2), Of<CharacterId>(p2).spec);
    }

    [Fact]
    public void GamepadIsReadByCharacterIdOrControllerIdWithStickYNegated()
    {
        var input = Of<CharacterInput>(p1);
        Stick("L", 1, 0.5f, -1);
        Stick("R", 1, -0.25f, 0.5f);
        Input.SetButton("X_1", true);
        Input.SetButton("A_1", true);
        Frames(1);
        // Raw stick y is negated: left y -1 becomes moveDirection.y 1, and right y 0.5 becomes
        // aimDirection.y -0.5.
        Assert.Equal((0.5f, 1f, -0.25f, -0.5f), (input.moveDirection.x, input.moveDirection.y, input.aimDirection.x, input.aimDirection.y));
        Assert.Equal((true, true, false, true), (input.onUse, input.onJump, input.onThrow, input.align));
        // The buttons stay held, but the stub's GetButtonDown is true only in the frame whose
        // Time.time matches the press, so onUse and onJump fall back to false.
        Frames(1);
        Assert.Equal((false, false, true), (input.onUse, input.onJump, input.align));

        Of<CharacterInput>(p2).controllerId = 1;
        Frames(1);
        Assert.Equal(1f, Of<CharacterInput>(p2).moveDirection.y);
    }

    [Fact]
    public void WalkingMovesRelativeToTheCameraTowardMoveSpeedAndBrakesWhenIdle()
    {
        var rb = Of<Rigidbody>(p1);
        var anim = Of<Animator>(p1);
        Spec(1).mass = 3;
        // The camera is turned 90 degrees about up, so stick forward maps onto +x and the walk is
        // expected along x with no z.
        Camera.main.transform.rotation = Quaternion.AngleAxis(90, Vector3.up);
        Stick("L", 1, 0, -1);
        Frames(2);
        Assert.Equal(3f, rb.mass);
        // Two frames give 0.3, that is 0.15 per frame. After 32 frames the speed is expected to
        // settle at 5.
        Assert.Equal(0.3f, rb.velocity.x, 4);
        Assert.Equal(0f, rb.velocity.z, 4);
        Frames(30);
        Assert.Equal(5f, rb.velocity.x, 4);
        Assert.Equal((5f, 1f), (anim.GetFloat("Speed"), anim.GetFloat("Direction")));
        Stick("L", 1, 0, 0);
        Frames(2);
        // Once the stick is released, the body loses 0.14 over two frames, 0.07 per frame.
        Assert.Equal(5f - 0.14f, rb.velocity.x, 4);
    }

    [Fact]
    public void OffTheGroundAddedGravityPullsDownAndWalkingUsesAirAccelerationAndBackwardsItsOwnSpeed()
    {
        var rb = Of<Rigidbody>(p1);
        p1.transform.position = new Vector3(0, 5, 0);
        // Eight frames outlast the feet's contact tolerance, which the detector test puts between
        // 5 and 7 frames, so p1 is airborne. The stub has no gravity, so any fall comes from the
        // character's own force.
        Frames(8);
        var fall = rb.velocity.y;
        Stick("L", 1, 0, -1);
        Frames(2);
        // In the air the vertical speed drops 0.2 per frame, and walking adds only 0.02 per frame
        // against 0.15 on the ground.
        Assert.Equal(fall - 0.4f, rb.velocity.y, 4);
        Assert.Equal(0.04f, rb.velocity.z, 4);

        Spec(2).backwardsMoveSpeed = 2;
        // The left stick back and the right stick aiming forward make p2 walk against its facing,
        // expected at -2, the backwards speed just set.
        Stick("L", 2, 0, 1);
        Stick("R", 2, 0, -1);
        Frames(30);
        Assert.Equal(-2f, Of<Rigidbody>(p2).velocity.z, 4);
        Assert.Equal(0f, Of<Animator>(p2).GetFloat("Direction"));
    }

    [Fact]
    public void TurningIsCappedPerStepAndTorquesTheBodyUpright()
    {
        var rb = Of<Rigidbody>(p1);
        Stick("R", 1, 1, 0);
        Frames(2);
        Assert.Equal(new Vector3(0, 14, 0).ToString(), rb.angularVelocity.ToString());
        p1.transform.rotation = Quaternion.AngleAxis(30, Vector3.forward);
        Frames(1);
        // A 30 degree tilt about forward gives a one-frame spin of -1000 × sin 15° × 0.02, about
        // -5.18.
        Assert.Equal(-1000 * System.MathF.Sin(System.MathF.PI / 12) * 0.02f, rb.angularVelocity.z, 3);
    }

    [Fact]
    public void NoTurningWhileHaulingAHeavyItemUnlessTheRightStickAims()
    {
        Of<CharacterPickUp>(p1).PickUp(Items("crate")[0]);
        Stick("L", 1, 1, 0);
        Frames(2);
        Assert.Equal(0f, Of<Rigidbody>(p1).angularVelocity.y);
        Stick("R", 1, 1, 0);
        Frames(2);
        Assert.Equal(14f, Of<Rigidbody>(p1).angularVelocity.y, 4);
    }

    [Fact]
    public void JumpsFromTheGroundOnceInTheLockAndABufferedPressJumpsOnLanding()
    {
        var rb = Of<Rigidbody>(p1);
        Input.SetButton("A_1", true);
        Frames(1);
        Assert.Equal(4f, rb.velocity.y, 4);
        Input.SetButton("A_1", false);
        Frames(1);
        Input.SetButton("A_1", true);
        Frames(1);
        // The second press comes two frames after the first, inside the jump lock, so the upward
        // speed is expected to still be the first jump's 4.
        Assert.Equal(4f, rb.velocity.y, 4);

        rb = Of<Rigidbody>(p2);
        p2.transform.position = new Vector3(4, 5, 0);
        Frames(8);
        Input.SetButton("A_2", true);
        Frames(1);
        Assert.True(rb.velocity.y < 0);
        // A press made in the air is not expected to jump. Moving p2 onto the floor lets Contacts
        // report the floor that frame, and the held press is expected to jump then.
        p2.transform.position = new Vector3(4, 0, 0);
        Frames(1);
        Assert.Equal(4f, rb.velocity.y, 4);
    }

    [Fact]
    public void FallingBelowTenDropsTheItemAndRespawnsAboveTheStart()
    {
        var hands = Of<CharacterPickUp>(p2);
        hands.PickUp(Items("cup")[0]);
        p2.transform.position = new Vector3(1, -10.5f, 2);
        Of<Rigidbody>(p2).velocity = new Vector3(1, -5, 0);
        Frames(1);
        Assert.Null(hands.CarryingItem);
        // The respawn point is the start (4, 0, 0) raised by 10, with the velocity set just before
        // expected to be cleared.
        Assert.Equal(new Vector3(4, 10, 0).ToString(), p2.transform.position.ToString());
        Assert.Equal(Vector3.zero.ToString(), Of<Rigidbody>(p2).velocity.ToString());
    }

    [Fact]
    public void DetectorHoldsEachContactByLayerForTheToleranceUnlessTheBodySleeps()
    {
        var feet = Of<Detector>(p1);
        var character = new GameObject("other") { layer = 11 }.AddComponent<Collider>();
        feet.gameObject.SendMessage("OnTriggerStay", Of<Collider>(Items("cup")[0].gameObject));
        feet.gameObject.SendMessage("OnTriggerStay", character);
        Assert.Equal((true, true, true, true), (feet.touchesWorld, feet.touchesItem, feet.touchesCharacter, feet.touchesAnything));

        p1.transform.position = new Vector3(0, 5, 0);
        Frames(5);
        Assert.True(feet.touchesAnything);
        // Contacts are expected to last at least 5 frames after the last report but not 7.
        Frames(2);
        Assert.Equal((false, false, false, false), (feet.touchesWorld, feet.touchesItem, feet.touchesCharacter, feet.touchesAnything));

        feet.gameObject.SendMessage("OnTriggerStay", character);
        // A sleeping body is expected to keep its contacts past that tolerance.
        Of<Rigidbody>(p1).Sleep();
        Frames(10);
        Assert.True(feet.touchesCharacter);
    }
}
