/*
 * Shows a battle character's HP and SP as two bars that ease toward the current values each frame,
 * plus the rounded HP as text. SetBattleCharacter must bind the actor first, and Update also does
 * nothing while alignment is unset. Start records the HP bar's authored x scale as full width, and
 * both bars are scaled against it. Each bar's texture scale follows the bar's width, and the HP
 * bar's tint blends from colorHPMin toward colorHPMax as health rises.
 */
using UnityEngine;
using TBChara = Battle.TBC.BattleCharacter;

namespace Battle
{
    public class HPBar : MonoBehaviour
    {
        public TBChara actor;
        public MelnoZa.EnemyVisualEnhanced enemyVisualEnhanced;
        /// <summary>
        /// It's the "value" gameobject.
        /// </summary>
        public Transform hpBar, spBar;
        public TextMesh hpValue;

        [Range(0, 1)]
        public float normHPValue, normSPValue;
        /// <summary>
        /// HP bar x scale captured in Start; the SP bar also uses it, so both bars need the same
        /// authored full width.
        /// </summary>
        private float maxScaleW;
        public Color colorHPMax, colorHPMin;
        public GameObject alignment;

        public GameObject weak;

        public void SetBattleCharacter(TBChara actor)
        {
            this.actor = actor;
            this.actor.enemyVisualEnhanced = enemyVisualEnhanced;
            weak.SetActive(false);
        }

        void Start()
        {
            maxScaleW = hpBar.localScale.x;
        }

        public void ToggleWeak()
        {
            weak.SetActive(!weak.activeSelf);
        }

        public void RemoveWeak()
        {
            weak.SetActive(false);
        }

        void Update()
        {
            if (actor == null) return;
            if (alignment == null) return;

            if(actor.HP <= 0f)
            { 
                // Deactivating the parent also deactivates this object, so Update stops until the
                // parent is reactivated.
                this.transform.parent.gameObject.SetActive(false);
            }

            alignment.GetComponent<Renderer>().material.mainTexture = actor.GetSprite(MelnoZa.CharaAsset.TypeSprite.StatusAttribute).texture;

            // Clamp01 keeps the bar inside full width if HP goes above MaxHP or below zero; HP 30
            // of MaxHP 120 gives 0.25.
            float normHP = Mathf.Clamp01(actor.HP / actor.MaxHP);
            // Adding 0.5 before the int cast rounds positive HP to the nearest whole number: 41.6
            // shows 42 and 41.4 shows 41.
            hpValue.text = ((int)(actor.HP + 0.5f)).ToString();

            // At 60 fps the factor is about 0.167, so each frame closes about a sixth of the
            // remaining gap; from 1.0 toward 0.25 the first frame shows 0.875.
            normHPValue = Mathf.Lerp(normHPValue, normHP, 10f * Time.deltaTime);
            var tempScale = hpBar.localScale;
            tempScale.x = normHPValue * maxScaleW;
            hpBar.localScale = tempScale;

            //texture
            {
                Renderer bar = hpBar.GetComponent<Renderer>();
                Material mat = bar.material;
                // Matching the texture scale to the bar's fraction crops the texture on the
                // shrunken quad instead of squashing it.
                var offset = mat.mainTextureScale;
                offset.x = normHPValue;
                mat.mainTextureScale = offset;

                mat.SetColor("_TintColor", Color.Lerp(colorHPMin, colorHPMax, normHPValue));
            }

            // SP uses the same easing as HP, but it has no tint and no number.
            float normSP = Mathf.Clamp01(actor.SP / actor.MaxSP);

            normSPValue = Mathf.Lerp(normSPValue, normSP, 10f * Time.deltaTime);
            var tempScale2 = spBar.localScale;
            tempScale2.x = normSPValue * maxScaleW;
            spBar.localScale = tempScale2;

            //texture
            {
                Renderer bar = spBar.GetComponent<Renderer>();
                Material mat = bar.material;
                var offset = mat.mainTextureScale;
                offset.x = normSPValue;
                mat.mainTextureScale = offset;
            }

        }
    }
}
