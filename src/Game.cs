// The game's core component. Its presence in the scene tells a battle scene's UI that it runs inside
// the whole game, not on its own (Battle.BattleUI); the debug window keeps a reference to it.
using UnityEngine;

public class Game : MonoBehaviour
{
}
