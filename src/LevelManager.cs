using UnityEngine;

public class LevelManager : MonoBehaviour{
    /// <summary>
    /// Static, 1-based level index read by LevelController at start; it keeps its value across
    /// scene loads until set again.
    /// </summary>
    public static int LevelNumber = 5;
	// Use this for initialization
	void Start () {

    }

    // Update is called once per frame
    void Update () {

	}
}
