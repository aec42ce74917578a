using EVP;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example scene as a fresh install would and reaches into it.</summary>
public static class TestScene
{
    public static GameScene Start(int level)
    {
        PlayerPrefs.DeleteAll();
        MoPubAds.calls.Clear();
        Application.openedURLs.Clear();
        GameManager.CurrentSteeringMode = 0;
        GameScene scene = GameScene.Load(level);
        GameScene.Run(0.1f);
        return scene;
    }

    public static Task CurrentTask(this GameScene scene)
    {
        Level level = scene.levelController.m_level;
        return level.m_Tasks[level.currentTaskNo];
    }

    /// <summary>Reports the running task done, as a parking spot or the crane does, and lets it advance.</summary>
    public static void CompleteTask(this GameScene scene)
    {
        scene.levelController.taskComplete = true;
        GameScene.Run(0.06f);
    }

    /// <summary>An engine angle (0..360) as -180..180, as the game's scripts read it.</summary>
    public static float Signed(float angle)
    {
        return angle > 180f ? angle - 360f : angle;
    }

    public static GameObject Child(this GameObject parent, string name)
    {
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            if (parent.transform.GetChild(i).gameObject.name == name)
            {
                return parent.transform.GetChild(i).gameObject;
            }
        }
        return null;
    }

    public static void Send(GameObject target, string message, GameObject other)
    {
        Host.Send(target, message, message.StartsWith("OnCollision") ? new Collision(other) : (object)other.GetComponent<Collider>());
    }

    public static VehicleController Driven(this GameScene scene)
    {
        return scene.vehicleManager.GetComponent<VehicleStandardInput>().target;
    }

    public static void Click(GameObject button)
    {
        button.GetComponent<Button>().onClick.Invoke();
    }

    public static bool IsFrozen(GameObject vehicle)
    {
        return vehicle.GetComponentInChildren<Rigidbody>().constraints == (RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation);
    }
}
