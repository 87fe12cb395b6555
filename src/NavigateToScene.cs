using UnityEngine;

/// <summary>NavigateToScene Component: holds the level of the quest that the battle button starts.</summary>
public class NavigateToScene : MonoBehaviour
{
    public string levelData;
}
