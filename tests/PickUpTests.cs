/*
 * Drives player 1's pick-up with the X and B buttons of pad 1. The tests check the
 * ConfigurableJoint that CharacterPickUp adds and removes, the carried item, drops and throws, and
 * the printed sounds and gizmos. Grab moves player 1 next to the first spawner's items and taps X,
 * so most tests begin holding one item.
 */
using UnityEngine;
using Xunit;

public class PickUpTests : Scene
{
    /// <summary>
    /// Looked up on each use, since tests read CarryingItem after frames have run.
    /// </summary>
    CharacterPickUp hands => Of<CharacterPickUp>(p1);

    /// <summary>
    /// Walks player 1 up to the spawned items and presses X, then runs wait frames (20 outlast the
    /// pick-up sound).
    /// </summary>
    Rigidbody Grab(int wait = 20)
    {
        // z 1.8 puts player 1 within reach of the first spawner's items, which sit between z 2.5
        // and 3.5.
        p1.transform.position = new Vector3(0, 0, 1.8f);
        Frames(1);
        // X is held for one frame and then released, so only a tap is seen; holding X while
        // carrying is the align action tested below.
        Input.SetButton("X_1", true);
        Frames(1);
        Input.SetButton("X_1", false);
        Frames(wait);
        return hands.CarryingItem;
    }

    [Fact]
    public void XGrabsTheItemInReachWithAJointThatLiftsIt()
    {
        // At the start position nothing is in reach, so the press must neither carry an item nor
        // add a joint.
        Input.SetButton("X_1", true);
        Frames(1);
        Assert.Null(hands.CarryingItem);
        Assert.Null(p1.GetComponent<ConfigurableJoint>());
        Input.SetButton("X_1", false);

        var item = Grab(1);
        Assert.NotNull(item);
        Assert.Contains("sound pick up", output.ToString());
        var joint = p1.GetComponent<ConfigurableJoint>();
        Assert.Same(item, joint.connectedBody);
        Assert.Equal(new Vector3(0, 0.5f, 0.9f).ToString(), joint.anchor.ToString());
        Assert.Equal((500f, 500f, 999999f), (joint.xDrive.positionSpring, joint.zDrive.positionDamper, joint.yDrive.maximumForce));
        Assert.Equal((500f, 500f), (joint.angularXDrive.positionSpring, joint.angularYZDrive.positionDamper));
        // One frame after the grab, the connected anchor's y is -0.04; twenty frames later it is
        // -0.5, so the item is raised step by step.
        Assert.Equal(-0.04f, joint.connectedAnchor.y, 4);
        Frames(20);
        Assert.Equal(-0.5f, joint.connectedAnchor.y, 4);
    }

    [Fact]
    public void XAgainHeldAlignsTheItemAndLettingGoDropsItWithPartOfTheVelocity()
    {
        var item = Grab();
        // A 30-degree tilt about z gives the alignment something to undo. Holding X zeroes the
        // position and angular-x drives, and the item turns back with negative z spin.
        item.transform.rotation = Quaternion.AngleAxis(30, Vector3.forward);
        Input.SetButton("X_1", true);
        Frames(2);
        var joint = p1.GetComponent<ConfigurableJoint>();
        Assert.Equal((0f, 0f, 0f), (joint.xDrive.positionSpring, joint.yDrive.positionDamper, joint.angularXDrive.positionSpring));
        Assert.True(item.angularVelocity.z < 0);

        // With the player moving at 2 on x when X is let go, the item's x velocity must gain half
        // of that, which is 1.
        Of<Rigidbody>(p1).velocity = new Vector3(2, 0, 0);
        var before = item.velocity;
        Input.SetButton("X_1", false);
        Frames(1);
        Assert.Null(hands.CarryingItem);
        Assert.Null(p1.GetComponent<ConfigurableJoint>());
        Assert.Equal(before.x + Of<Rigidbody>(p1).velocity.x * 0.5f, item.velocity.x, 4);
        Assert.Contains("sound drop", output.ToString());
    }

    [Fact]
    public void BThrowsForwardTiltedUpAndDoesNothingWithNothingHeld()
    {
        var item = Grab();
        Input.SetButton("B_1", true);
        Frames(1);
        Assert.Null(hands.CarryingItem);
        // The throw speed is 10 / mass, for example 5 for a mass of 2. It points 30 degrees from
        // forward and has an upward part.
        Assert.Equal(10 / item.mass, item.velocity.magnitude, 3);
        Assert.Equal(30f, Vector3.Angle(item.velocity, Vector3.forward), 2);
        Assert.True(item.velocity.y > 0);
        Assert.Contains("sound drop", output.ToString());

        // Releasing B and pressing it again with empty hands must leave CarryingItem null.
        Input.SetButton("B_1", false);
        Frames(1);
        Input.SetButton("B_1", true);
        Frames(1);
        Assert.Null(hands.CarryingItem);
    }

    [Fact]
    public void GizmosMarkBothAnchorsWhileHoldingAndEachItem()
    {
        // With nothing held, the hands draw no gizmo.
        hands.gameObject.SendMessage("OnDrawGizmos");
        Assert.DoesNotContain("gizmo", output.ToString());

        var item = Grab();
        // Clearing the output drops the pick-up sound line, so only gizmo lines are compared.
        output.GetStringBuilder().Clear();
        hands.gameObject.SendMessage("OnDrawGizmos");
        item.gameObject.SendMessage("OnDrawGizmos");
        var joint = p1.GetComponent<ConfigurableJoint>();
        // The hands draw a green sphere at the joint anchor in world space and a red one at the
        // connected anchor, rotated by the item. The item draws a small green wire sphere at its
        // own position.
        Assert.Equal(
            $"gizmo sphere at {p1.transform.position + joint.anchor} radius 0.10 RGBA(0.00, 1.00, 0.00, 1.00)\n" +
            $"gizmo sphere at {item.transform.position + item.transform.rotation * joint.connectedAnchor} radius 0.10 RGBA(1.00, 0.00, 0.00, 1.00)\n" +
            $"gizmo wire sphere at {item.transform.position} radius 0.03 RGBA(0.00, 1.00, 0.00, 1.00)\n",
            output.ToString());
    }
}
