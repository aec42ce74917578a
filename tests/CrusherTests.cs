/*
 * Drives crusher scenes through the switch box, the rail trigger and the dump truck's fill, and
 * checks animation, particle, sound and task state after each step. Each test starts a level
 * through TestScene, then clicks buttons or sends trigger messages and runs the scene for set
 * spans. Timings are bracketed with one check just before a moment and one just after it, such as
 * 5.9 s and then 0.2 s more. That pins each event to a narrow window without relying on the exact
 * frame.
 */
using UnityEngine;
using Xunit;

public class CrusherTests
{
    [Fact]
    public void SwitchOnTiltsSlidesCrushesAndCompletesAfterTheTimeLimit()
    {
        GameScene scene = TestScene.Start(5);
        GameObject crusher = scene.crushers[0];
        CrusherController crusherController = crusher.GetComponent<CrusherController>();
        GameObject car = scene.levelController.m_Car;
        DumperController dumperController = scene.dumper.GetComponent<DumperController>();
        TestScene.Click(scene.switchBox.Child("SwitchOn"));
        Assert.True(crusher.GetComponent<Animation>().isPlaying);
        GameScene.Run(1f);
        Assert.True(TestScene.Signed(crusher.Child("Tray").transform.localEulerAngles.x) < -4f);
        Assert.True(scene.soundManager.carCrusherSound.isPlaying);
        float seconds = 1f;
        // Steps 0.02 s at a time until the car has slid onto the crusher, adding to seconds so
        // later waits can be measured from the switch-on click; seconds starts at 1 to count the
        // Run above.
        while (!crusherController.shouldStartCrushing)
        {
            GameScene.Run(0.02f);
            seconds += 0.02f;
        }
        Assert.True(car.transform.position.x > crusherController.center.transform.position.x);
        // Scrap particles and the dump truck fill stay off for 5.9 s after crushing begins and
        // must be on by 6.1 s.
        GameScene.Run(5.9f);
        Assert.False(dumperController.shouldFill || crusherController.Particles[0].activeSelf);
        GameScene.Run(0.2f);
        Assert.True(dumperController.shouldFill && crusherController.Particles[0].activeSelf);
        Assert.True(crusherController.shouldShowRailScrap);

        // Brings the total since switch-on to 49.9 s, because seconds plus the 6.1 s just run are
        // subtracted; if crushing began at 3.0 s, this runs 40.8 s. The car must still be there at
        // 49.9 s and gone by 50.1 s.
        GameScene.Run(49.9f - seconds - 6.1f);
        Assert.True(car.activeSelf);
        GameScene.Run(0.2f);
        Assert.False(car.activeSelf);
        // At 58.9 s the crush task is still running; by 59.5 s the level has moved on to the dump
        // truck task, the controller has been removed and the animation has stopped.
        GameScene.Run(8.8f);
        Assert.Equal(Task.CrusherCrush, scene.CurrentTask());
        GameScene.Run(0.6f);
        Assert.Equal(Task.DumperMove, scene.CurrentTask());
        Assert.Null(crusher.GetComponent<CrusherController>());
        Assert.False(crusher.GetComponent<Animation>().isPlaying);
    }

    [Fact]
    public void SwitchOffStopsTheCrusherAndItsScrapHalfASecondLater()
    {
        GameScene scene = TestScene.Start(5);
        CrusherController crusherController = scene.crushers[0].GetComponent<CrusherController>();
        TestScene.Click(scene.switchBox.Child("SwitchOn"));
        GameScene.Run(15f);
        Assert.True(crusherController.Particles[1].activeSelf);
        TestScene.Click(scene.switchBox.Child("SwitchOff").Child("Lamp"));
        Assert.False(scene.crushers[0].GetComponent<Animation>().isPlaying);
        // The sound stops at once but the scrap lingers: it is still on after 0.4 s and off, with
        // the truck fill, after 0.6 s.
        GameScene.Run(0.4f);
        Assert.True(crusherController.Particles[1].activeSelf);
        Assert.False(scene.soundManager.carCrusherSound.isPlaying);
        GameScene.Run(0.2f);
        Assert.False(crusherController.Particles[1].activeSelf || scene.dumper.GetComponent<DumperController>().shouldFill);
    }

    [Fact]
    public void WithoutADumpTruckTheSwitchesStillWork()
    {
        PlayerPrefs.DeleteAll();
        GameScene scene = GameScene.Load(5);
        // Clears the truck reference before the scene's first update, so both switches must work
        // with no truck present.
        scene.crushers[0].GetComponent<CrusherController>().DumperTruck = null;
        GameScene.Run(0.1f);
        TestScene.Click(scene.switchBox.Child("SwitchOn"));
        Assert.True(scene.crushers[0].GetComponent<Animation>().isPlaying);
        TestScene.Click(scene.switchBox.Child("SwitchOff"));
        Assert.False(scene.crushers[0].GetComponent<Animation>().isPlaying);
    }

    [Fact]
    public void AtLevel6SwitchOnCompletesTheCrushAtOnce()
    {
        GameScene scene = TestScene.Start(6);
        // Level 6 runs car move and crane operate before the crush, so two completions reach it.
        scene.CompleteTask();
        scene.CompleteTask();
        Assert.Equal(Task.CrusherCrush, scene.CurrentTask());
        TestScene.Click(scene.switchBox.Child("SwitchOn"));
        // One 0.06 s step is enough: at this level switch-on ends the crush at once, leaving only
        // the final none task.
        GameScene.Run(0.06f);
        Assert.Equal(Task.none, scene.CurrentTask());
        Assert.False(scene.crushers[0].GetComponent<Animation>().isPlaying);
    }

    [Fact]
    public void RailsHideInTheTriggerAndShowScrapOnlyWhileTheCrusherDoes()
    {
        GameScene scene = TestScene.Start(5);
        GameObject trigger = scene.crushers[0].Child("RailTrigger");
        GameObject rail = scene.rails.transform.GetChild(0).gameObject;
        GameObject scrap = rail.transform.GetChild(0).gameObject;
        // Turns the scrap on first so the test shows that entering the trigger hides it along with
        // the rail's renderer.
        scrap.SetActive(true);
        TestScene.Send(trigger, "OnTriggerEnter", rail);
        Assert.False(rail.GetComponent<MeshRenderer>().enabled || scrap.activeSelf);
        TestScene.Send(trigger, "OnTriggerExit", rail);
        Assert.True(rail.GetComponent<MeshRenderer>().enabled);
        // Leaving the trigger brings back the rail's mesh, but its scrap only while the crusher's
        // shouldShowRailScrap is set.
        Assert.False(scrap.activeSelf);
        scene.crushers[0].GetComponent<CrusherController>().shouldShowRailScrap = true;
        TestScene.Send(trigger, "OnTriggerExit", rail);
        Assert.True(scrap.activeSelf);
    }

    [Fact]
    public void TheDumpTruckFillsStepByStepUpToItsTop()
    {
        GameScene scene = TestScene.Start(2);
        DumperController dumperController = scene.dumper.GetComponent<DumperController>();
        dumperController.shouldFill = true;
        GameScene.Run(0.02f);
        // One 0.02 s step lifts the garbage plane to 1.005 at four places; five seconds later it
        // sits between 1.9 and 1.905, so it stops near its top and does not keep rising.
        Assert.Equal(1.005f, dumperController.GarbagePlane.transform.localPosition.y, 4);
        GameScene.Run(5f);
        Assert.InRange(dumperController.GarbagePlane.transform.localPosition.y, 1.9f, 1.905f);
    }
}
