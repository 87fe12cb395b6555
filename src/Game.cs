using UnityEngine;

/// <summary>
/// The game's core object. Callers only look for its presence (a battle scene opened inside the
/// game finds it and leaves the game's event system in charge), so it holds nothing.
/// </summary>
public class Game : MonoBehaviour
{
}
