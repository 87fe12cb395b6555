/*
 * Front end for the rebirth card effect. SetCard puts the two card images on the target sprite
 * renderers and scales them, and Play, Skip and the callback setters pass straight through to
 * RebirthCardEvent. The callbacks are kept here as well as handed on, and RemoveReference drops
 * the sprites and the stored callbacks.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Rebirth {
	public class RebirthManager : MonoBehaviour {

        //================================
        // Public
        //================================

        public bool IsEnd {
            get;
            private set;
        }

        public RebirthCardEvent rebirthCardEvent;

        public SpriteRenderer targetObject01;
        public SpriteRenderer targetObject02;

        //================================
        // Field
        //================================
        private Texture2D tempReberthTexture;
        private Sprite reberthSprite;

        private Texture2D tempMaterialCard;
        private Sprite materialSprite;

        //================================
        // Callback
        //================================
        private RebirthInterface.AudioCallback audioCallback;
        private RebirthInterface.SceneCallback sceneCallback;

        /// <summary>
        /// Clears the sprites on both renderers and the callbacks held here. The copies already
        /// passed to rebirthCardEvent are not touched by this method.
        /// </summary>
        public void RemoveReference()
        {
            targetObject01.sprite = null;
            targetObject02.sprite = null;

            audioCallback = null;
            sceneCallback = null;
        }

        /// <summary>
        /// カードのセット(Texturで指定)
        /// </summary>
        public void SetCard(Texture2D reberthCard, Texture2D materialCard)
        {
            tempReberthTexture = reberthCard;
            // The sprite covers the whole texture with a centred pivot, at Sprite.Create's default
            // of 100 pixels per unit.
            reberthSprite = Sprite.Create(reberthCard, new Rect(0, 0, tempReberthTexture.width, tempReberthTexture.height), new Vector2(0.5f, 0.5f));
            reberthSprite.name = "reberthSprite";
            targetObject01.sprite = reberthSprite;
            // The scale fits the card to a fixed 720 by 1280 footprint whatever its pixel size. A
            // 360 by 640 texture gets scale (2, 2), and at 100 pixels per unit the card spans 7.2
            // by 12.8 world units.
            float w = 720f / tempReberthTexture.width;
            float h = 1280f / tempReberthTexture.height;
            targetObject01.transform.localScale = new Vector3(w, h);

            tempMaterialCard = materialCard;
            materialSprite = Sprite.Create(materialCard, new Rect(0, 0, tempMaterialCard.width, tempMaterialCard.height), new Vector2(0.5f, 0.5f));
            materialSprite.name = "materialSprite";
            targetObject02.sprite = materialSprite;
            w = 720f / tempMaterialCard.width;
            h = 1280f / tempMaterialCard.height;
            targetObject02.transform.localScale = new Vector3(w, h);
        }

        public void SetCard(Sprite reberthCard, Sprite materialCard)
        {
            reberthSprite = reberthCard;
            targetObject01.sprite = reberthSprite;
            // Uses the sprite's rect rather than its texture, so a sprite cut from an atlas is
            // scaled by its own size.
            float w = 720f / reberthCard.rect.width;
            float h = 1280f / reberthCard.rect.height;
            targetObject01.transform.localScale = new Vector3(w, h);

            materialSprite = materialCard;
            targetObject02.sprite = materialSprite;
            w = 720f / materialSprite.rect.width;
            h = 1280f / materialSprite.rect.height;
            targetObject02.transform.localScale = new Vector3(w, h);
        }

        /// <summary>
        /// 再生
        /// </summary>
		public void Play()
        {
            rebirthCardEvent.CardInstance();
        }

        //================================
        // Callback
        //================================
        public void SetSceneCallback(RebirthInterface.SceneCallback sceneCallback)
        {
            // Stored here so RemoveReference can clear it, and forwarded so RebirthCardEvent
            // raises scene events directly.
            this.sceneCallback = sceneCallback;
            rebirthCardEvent.SetSceneCallback(sceneCallback);
        }

        public void SetAudioCallback(RebirthInterface.AudioCallback audioCallback)
        {
            this.audioCallback = audioCallback;
            rebirthCardEvent.SetAudioCallBack(audioCallback);
        }

        // ===============================
        // Public
        // ===============================
        public void Skip()
        {
            rebirthCardEvent.Skip();
        }
    }
}
