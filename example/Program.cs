// The example: the host's start. `dotnet run --project example -- N` loads the game scene for level
// N (1 to 10) and runs its first second; `-- splash` runs the splash scene for nine seconds. It
// prints what the game logs and what it shows.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        // With no argument the game starts at level 1.
        string start = args.Length > 0 ? args[0] : "1";
        if (start == "splash")
        {
            RunSplash();
            return 0;
        }
        int level;
        // Anything other than a whole number from 1 to 10 prints the usage and returns exit code
        // 2.
        if (!int.TryParse(start, out level) || level < 1 || level > 10)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- <level 1 to 10 | splash>");
            return 2;
        }
        GameScene scene = GameScene.Load(level);
        // One second is 50 frames of 0.02 s, after which the first task and the shown objects are
        // read.
        GameScene.Run(1f);
        Level current = scene.levelController.m_level;
        EVP.VehicleController driven = scene.vehicleManager.GetComponent<EVP.VehicleStandardInput>().target;
        Console.WriteLine();
        Console.WriteLine("Level " + LevelManager.LevelNumber + " started");
        Console.WriteLine("Tasks: " + string.Join(", ", current.m_Tasks));
        Console.WriteLine("Task: " + current.m_Tasks[current.currentTaskNo]);
        Console.WriteLine("Shown: " + Names(new[] { scene.levelController.m_Crusher, scene.crane, scene.levelController.m_Car, scene.dumper }));
        Console.WriteLine("Panels: " + Names(new[] { scene.vehicleUI, scene.crusherUI, scene.craneUI, scene.minimapCanvas }));
        Console.WriteLine("Camera: " + scene.camera.GetComponent<EVP.VehicleCameraController>().mode);
        Console.WriteLine("Driving: " + (driven != null ? driven.gameObject.name : "nothing"));
        Console.WriteLine("Parking markers: " + Names(new[] { current.CrusherParking, current.CraneParking, current.CarParking, current.DumperParking }));
        return 0;
    }

    private static string Names(GameObject[] objects)
    {
        // activeInHierarchy, not activeSelf: an object switched on under an inactive parent, such
        // as the cab under the trailer, counts as hidden.
        string shown = string.Join(", ", objects.Where(o => o.activeInHierarchy).Select(o => o.name));
        // An empty list prints none rather than a blank.
        return shown.Length > 0 ? shown : "none";
    }

    private static void RunSplash()
    {
        GameScene scene = GameScene.LoadSplash();
        int shownDots = 0;
        // 450 frames of 0.02 s make the nine seconds.
        for (int frame = 1; frame <= 450; frame++)
        {
            Host.Frame(0.02f);
            // A line is printed only when the count of active dots changes, stamped with that
            // frame's time, e.g. frame 150 prints 3.00 s.
            int dots = scene.dots.Count(d => d.activeSelf);
            if (dots != shownDots)
            {
                shownDots = dots;
                Console.WriteLine((frame * 0.02f).ToString("F2") + " s: dots and buttons shown: " + dots + (scene.animController.anim.enabled ? ", animator and text on" : ""));
            }
            // Opening a scene resets requestedScene to a null name, so this ends the run at the
            // first LoadScene call.
            if (SceneManager.requestedScene.name != null)
            {
                Console.WriteLine((frame * 0.02f).ToString("F2") + " s: scene asked for: " + SceneManager.requestedScene.name);
                return;
            }
        }
    }
}
