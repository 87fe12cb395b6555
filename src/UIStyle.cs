/*
 * Empty base class for style data components such as button and tab styles.
 */
using UnityEngine;
using DG.Tweening;

public abstract class UIStyle : MonoBehaviour
{
}
