/*
 * Drives the crane level through the test harness: each test starts a scene with TestScene.Start,
 * then sets slider values or sends trigger, collision and click events, lets GameScene.Run pass
 * simulated seconds, and checks the current task, which panels are active, arm transforms and
 * rigidbody settings. Because Slide pairs a slider value with a stretch of time, the expected
 * angles and positions below are slider value times rate times seconds, until a part reaches its
 * limit.
 */
using EVP;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CraneTests
{
    /// <summary>
    /// The value stays on the slider after the run, so a test zeroes it before moving another part.
    /// </summary>
    private static void Slide(GameObject slider, float value, float seconds)
    {
        slider.GetComponent<Slider>().value = value;
        GameScene.Run(seconds);
    }

    [Fact]
    public void TheCraneStoppedInItsSpotTurnsToOperating()
    {
        GameScene scene = TestScene.Start(4);
        GameObject spot = scene.levelController.m_level.CraneParking;
        // A crane that is still moving inside the parking trigger must not switch modes, so the
        // first OnTriggerStay, with velocity (0, 0, 1), leaves the crane UI hidden and only the
        // second one, at rest, switches.
        scene.crane.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 1f);
        TestScene.Send(spot, "OnTriggerStay", scene.crane);
        Assert.False(scene.craneUI.activeSelf);
        scene.crane.GetComponent<Rigidbody>().velocity = Vector3.zero;
        TestScene.Send(spot, "OnTriggerStay", scene.crane);
        Assert.Equal(Task.CraneOperate, scene.CurrentTask());
        Assert.True(scene.craneUI.activeSelf);
        Assert.False(scene.vehicleUI.activeSelf);
        Assert.Equal(VehicleCameraController.Mode.MouseOrbit, scene.camera.GetComponent<VehicleCameraController>().mode);
        // The crane is expected at the second child of the level object's sixth child, compared
        // with the stub's ==, which allows a gap under 1e-5.
        Assert.True(scene.crane.transform.position == scene.levelObject.transform.GetChild(5).GetChild(1).position);
        Assert.True(TestScene.IsFrozen(scene.crane));
        Assert.Null(spot.GetComponent<CraneParked>());
    }

    [Fact]
    public void EachArmPartMovesByValueTimesSpeedAndDropsAStepPastItsLimit()
    {
        GameScene scene = TestScene.Start(7);
        // 0.75 for 0.02 s gives 1.5 degrees, a rate of 100 degrees per second at full slider;
        // another 1.2 s would reach 91.5, so the expected 69 is where the turret is held, and -1
        // for 3 s ends at the mirrored -69, compared through TestScene.Signed because the angle
        // reads back in 0..360.
        Slide(scene.rotateUI, 0.75f, 0.02f);
        Assert.Equal(1.5f, scene.craneController.RotatingObject.transform.localEulerAngles.y, 3);
        Slide(scene.rotateUI, 0.75f, 1.2f);
        Assert.Equal(69f, scene.craneController.RotatingObject.transform.localEulerAngles.y, 3);
        Slide(scene.rotateUI, -1f, 3f);
        Assert.Equal(-69f, TestScene.Signed(scene.craneController.RotatingObject.transform.localEulerAngles.y), 3);
        scene.rotateUI.GetComponent<Slider>().value = 0f;

        Slide(scene.liftUI, 0.25f, 0.2f);
        // The lift is scaled to 3 in y while the magnet's world scale stays 1, so the magnet does
        // not stretch with the lift.
        Assert.Equal(3f, scene.craneController.LiftObject.transform.localScale.y, 3);
        Assert.Equal(1f, scene.magnet.transform.lossyScale.y, 3);
        scene.liftUI.GetComponent<Slider>().value = 0f;

        // Raising for 0.1 s leaves the boom's pitch at 0, and lowering for 1 s stops at -34, with
        // the lift's local pitch at exactly +34.
        Slide(scene.elevateUI, 1f, 0.1f);
        Assert.Equal(0f, TestScene.Signed(scene.craneController.ElevatingObject.transform.localEulerAngles.x), 3);
        Slide(scene.elevateUI, -1f, 1f);
        Assert.Equal(-34f, TestScene.Signed(scene.craneController.ElevatingObject.transform.localEulerAngles.x), 3);
        Assert.Equal(34f, scene.craneController.LiftObject.transform.localEulerAngles.x, 3);
    }

    [Fact]
    public void TheBoomExtendsAndRetractsOneSectionAfterAnother()
    {
        GameScene scene = TestScene.Start(7);
        CraneController crane = scene.craneController;
        // After 0.08 s the first two sections read 7 and the third 3, and only 0.2 s more brings
        // the third to 7.
        Slide(scene.forwardUI, 1f, 0.08f);
        Assert.Equal(new[] { 7f, 7f, 3f }, new[] { crane.ForwardObject1.transform.localPosition.z, crane.ForwardObject2.transform.localPosition.z, crane.ForwardObject3.transform.localPosition.z });
        Slide(scene.forwardUI, 1f, 0.2f);
        Assert.Equal(7f, crane.ForwardObject3.transform.localPosition.z, 3);
        Assert.Equal(2 * 0.13f, crane.ForwardObject1.transform.localPosition.y, 3);
        // Retracting for 0.06 s brings the third section back to 3 and the second to 5, while the
        // first stays at 7.
        Slide(scene.forwardUI, -1f, 0.06f);
        Assert.Equal(new[] { 7f, 5f, 3f }, new[] { crane.ForwardObject1.transform.localPosition.z, crane.ForwardObject2.transform.localPosition.z, crane.ForwardObject3.transform.localPosition.z });
    }

    [Fact]
    public void APressFreezesTheBodyAndPlaysTheCraneSoundUntilReleased()
    {
        GameScene scene = TestScene.Start(7);
        scene.craneController.LiftPressed(true);
        GameScene.Run(0.02f);
        Assert.Equal(RigidbodyConstraints.FreezeAll, scene.crane.GetComponent<Rigidbody>().constraints);
        Assert.True(scene.soundManager.craneOperateSound.isPlaying);
        // The slider is set to 0.5 before the release, so the check below shows that releasing
        // resets it to 0.
        scene.liftUI.GetComponent<Slider>().value = 0.5f;
        scene.craneController.LiftPressed(false);
        GameScene.Run(0.02f);
        Assert.Equal(0f, scene.liftUI.GetComponent<Slider>().value);
        Assert.False(scene.soundManager.craneOperateSound.isPlaying);
        Assert.Equal(RigidbodyConstraints.None, scene.crane.GetComponent<Rigidbody>().constraints);
    }

    [Fact]
    public void InContactAPartMovesOnlyAfterItsDirectionReverses()
    {
        GameScene scene = TestScene.Start(7);
        Transform turret = scene.craneController.RotatingObject.transform;
        // At 100 degrees per second, 0.04 s gives 4 degrees; in contact with the dumper the next
        // +1 leaves it at 4, reversing to -1 for 0.02 s brings it to 2, and after OnCollisionExit
        // +1 for 0.02 s reaches 4 again.
        Slide(scene.rotateUI, 1f, 0.04f);
        TestScene.Send(scene.crane, "OnCollisionStay", scene.dumper);
        Slide(scene.rotateUI, 1f, 0.04f);
        Assert.Equal(4f, turret.localEulerAngles.y, 3);
        Slide(scene.rotateUI, -1f, 0.02f);
        Assert.Equal(2f, turret.localEulerAngles.y, 3);
        TestScene.Send(scene.crane, "OnCollisionExit", scene.dumper);
        Slide(scene.rotateUI, 1f, 0.02f);
        Assert.Equal(4f, turret.localEulerAngles.y, 3);
    }

    [Fact]
    public void TheMagnetPicksACarAtOrBelowIt()
    {
        GameScene scene = TestScene.Start(7);
        GameObject car = scene.levelController.m_Car;
        // A car 1 unit above the magnet is not taken; 1 unit below, the frame shows and the pick
        // button is enabled.
        car.transform.position = scene.magnet.transform.position + new Vector3(0f, 1f, 0f);
        TestScene.Send(scene.magnet, "OnTriggerStay", car);
        Assert.False(scene.magnetFrame.activeSelf);
        car.transform.position = scene.magnet.transform.position - new Vector3(0f, 1f, 0f);
        TestScene.Send(scene.magnet, "OnTriggerStay", car);
        Assert.True(scene.magnetFrame.activeSelf && scene.pickButton.GetComponent<Button>().interactable);

        TestScene.Click(scene.pickButton);
        // Picking removes the car's Rigidbody and keeps its mass and collision mode on
        // CraneDropController1; the release test expects the rebuilt body to have that 1200 mass.
        CraneDropController1 drop = car.GetComponent<CraneDropController1>();
        Assert.Same(scene.magnet.transform, car.transform.parent);
        Assert.Null(car.GetComponent<Rigidbody>());
        Assert.Equal(1200f, drop.mass);
        Assert.Equal(CollisionDetectionMode.Continuous, drop.collisionDetectionMode);
        Assert.False(scene.levelController.m_level.CraneParking.activeSelf);
        Assert.False(scene.levelController.m_level.CraneParking.GetComponent<bl_MiniMapItem>().isIconShown);
    }

    [Fact]
    public void ACarReleasedOverTheTrayCompletesTheCraneTask()
    {
        GameScene scene = TestScene.Start(7);
        GameObject car = scene.levelController.m_Car;
        GameObject trayArea = scene.crushers[0].Child("TrayArea");
        TestScene.Send(scene.magnet, "OnTriggerStay", car);
        TestScene.Click(scene.pickButton);
        // Release stays disabled until the carried car is in the crusher's TrayArea, and
        // OnTriggerExit hides the button's panel, so the car is put back over the tray before the
        // click.
        Assert.False(scene.releaseButton.GetComponent<Button>().interactable);
        TestScene.Send(car, "OnTriggerStay", trayArea);
        Assert.True(scene.releaseButton.GetComponent<Button>().interactable);
        TestScene.Send(car, "OnTriggerExit", trayArea);
        Assert.False(scene.releaseButton.transform.parent.gameObject.activeSelf);
        TestScene.Send(car, "OnTriggerStay", trayArea);

        // Releasing deactivates the crane, moves the car under carParent with a new Rigidbody, and
        // the task turns to CrusherCrush only after 0.04 s of frames.
        TestScene.Click(scene.releaseButton);
        Assert.False(scene.crane.activeSelf);
        Assert.Same(scene.carParent.transform, car.transform.parent);
        Rigidbody body = car.GetComponent<Rigidbody>();
        Assert.Equal(1200f, body.mass);
        Assert.Equal(0.1f, body.drag);
        Assert.Equal(RigidbodyInterpolation.Interpolate, body.interpolation);
        GameScene.Run(0.04f);
        Assert.Equal(Task.CrusherCrush, scene.CurrentTask());
    }
}
