/*
 * Empty MonoBehaviour with no members, so it adds no behaviour to its object.
 */
using UnityEngine;
using UnityEngine.UI;

public class DifficultyChangeButton : MonoBehaviour
{
}
