using UnityEngine;

/// <summary>
/// Sits on the parent of the crushers; a crusher reports its finished crush to m_levelController.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public LevelController m_levelController;
}
