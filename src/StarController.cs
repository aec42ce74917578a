using UnityEngine;

/// <summary>
/// Sits beside LevelController and shows the level-complete stars once it asks for them: all of
/// them, one fewer when the level checks hits and one was made.
/// </summary>
public class StarController : MonoBehaviour
{
    [HideInInspector]
    public bool shouldCheckHit;
    [HideInInspector]
    public bool hasHit;
    public GameObject[] Stars;
    private LevelController levelController;
    private bool haveStarsShown;

    void Start()
    {
        levelController = GetComponent<LevelController>();
    }

    void Update()
    {
        if (levelController.shouldShowLevelCompleteStars && !haveStarsShown)
        {
            int starCount = (shouldCheckHit && hasHit) ? Stars.Length - 1 : Stars.Length;
            for (int i = 0; i < Stars.Length; i++)
            {
                Stars[i].SetActive(i < starCount);
            }
            haveStarsShown = true;
        }
    }
}
