/*
 * Holds an unused image field and camera field, and its Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class NovelCover : MonoBehaviour
{
    private Image img;
    private Camera camera;

    void Start()
    {
    }

    void Update()
    {
    }
}
