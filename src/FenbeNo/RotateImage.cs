/*
 * Spins the attached UI element around its z axis by rotateValue degrees every frame, using the
 * RectTransform fetched once in Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenbeNo
{
    public class RotateImage : MonoBehaviour
    {
        RectTransform rectTransform;

        public float rotateValue = 0.2f;

        void Start()
        {
            this.rectTransform = this.GetComponent<RectTransform>();
        }

        // Update is called once per frame
        void Update()
        {
            this.rectTransform.Rotate(0f, 0f, rotateValue);
        }
    }
}
