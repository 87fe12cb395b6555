/*
 * Colours a target cursor and shows its weak or resist marker by WeakType.
 */
using UnityEngine;
using NewUILayout.Battle;


namespace MelnoZa
{
    public class EnemyTargetCursor : MonoBehaviour
    {
        public Transform weak;
        public Transform regist;

        public SpriteRenderer cursor;
        public SpriteRenderer cursorArrow;
        public Color normalColor;
        public Color weakColor;
        public Color registColor;

        /// <summary>
        /// Normal hides both markers and uses normalColor, Weak shows the weak marker with
        /// weakColor, and Strong shows the regist marker with registColor.
        /// </summary>
        public void SetWeak(WeakType weakType)
        {
            if (weakType == WeakType.Normal)
            {
                this.weak.gameObject.SetActive(false);
                this.regist.gameObject.SetActive(false);
                this.cursor.color = normalColor;
                this.cursorArrow.color = normalColor;
            }

            // Any other WeakType value leaves the markers and colours unchanged.
            if (weakType == WeakType.Weak)
            {
                this.weak.gameObject.SetActive(true);
                this.regist.gameObject.SetActive(false);
                this.cursor.color = weakColor;
                this.cursorArrow.color = weakColor;
            }

            if (weakType == WeakType.Strong)
            {
                this.weak.gameObject.SetActive(false);
                this.regist.gameObject.SetActive(true);
                this.cursor.color = registColor;
                this.cursorArrow.color = registColor;
            }
        }
    }
}
