/*
 * Animates the reveal of one drawn card: a rarity icon spins and bounces in, then fades while the
 * card face pops up to a size fitted to 720 by 1280 and a second copy of the card pulses in scale
 * and alpha on top of it. SetCard loads the card and its particle roots, then PlayIconRotation,
 * PlayOpenCard and SetEnd each reset a group of timers. LateUpdate advances every timer each frame
 * and writes their values to the renderers. SetAudioCallback must be called before the play
 * methods, since the callback is invoked directly.
 */
using UnityEngine;

namespace Gasha
{
    public class GashaOutCardDirection : MonoBehaviour
    {
        /// <summary>
        /// Card face; its scale follows scaleTimer as a percentage of the fitted size.
        /// </summary>
        public SpriteRenderer spriteRenderer;
        /// <summary>
        /// Second renderer showing the same sprite, drawn as a pulsing overlay whose scale and
        /// alpha come from the fade timers.
        /// </summary>
        public SpriteRenderer spriteAlphaRenderer;
        /// <summary>
        /// Rarity icon shown before the card opens; LateUpdate sets its alpha, Y rotation, height
        /// and scale.
        /// </summary>
        public SpriteRenderer iconSprite;

        [Header("script")]
        public float maxSpeed;
        public float minSpeed;
        /// <summary>
        /// Starting size of the card pop as a fraction of the fitted size; multiplied by 100
        /// because the scale timers work in percent.
        /// </summary>
        public float minScale;

        /// <summary>
        /// Duration of one pulse of the overlay once it loops.
        /// </summary>
        public float fadeSpriteTime;
        /// <summary>
        /// Overlay alpha range as fractions of 1, scaled to percent for the timers and divided back
        /// by 100 in LateUpdate; for example 0.8 becomes 80 and then alpha 0.8.
        /// </summary>
        public float maxFadeSpriteColor;
        public float minFadeSpriteColor;
        /// <summary>
        /// Peak overlay scale relative to the fitted card size; 1.2 gives a timer value of 120,
        /// which LateUpdate turns into 1.2 times maxScaleX and maxScaleY.
        /// </summary>
        public float maxFadeSpriteScale;
        /// <summary>
        /// Delay after PlayOpenCard before the overlay switches from the one-off pop to the looping
        /// pulse.
        /// </summary>
        public float fadeSpriteStartWait;

        /// <summary>
        /// Sprite currently on both renderers; created here for the texture overload, taken as
        /// given for the sprite overload.
        /// </summary>
        private Sprite currentSprite;

        /// <summary>
        /// Particle root played on open and stopped by SetEnd.
        /// </summary>
        private Transform openParticle;
        /// <summary>
        /// Particle root played on open, kept running by SetEnd and stopped by CurrentParticleEnd.
        /// </summary>
        private Transform openParticle2;

        /// <summary>
        /// Card scale in percent of the fitted size.
        /// </summary>
        Priratix.Bezier.Timer scaleTimer = new Priratix.Bezier.Timer();
        /// <summary>
        /// Icon timers: rotation in degrees, alpha on a 0 to 255 scale, scale as a plain factor,
        /// and local Y position.
        /// </summary>
        Priratix.Bezier.Timer rotationTimer = new Priratix.Bezier.Timer();
        Priratix.Bezier.Timer iconAlphaTimer = new Priratix.Bezier.Timer();
        Priratix.Bezier.Timer iconScaleTimer = new Priratix.Bezier.Timer();
        Priratix.Bezier.Timer iconYTimer = new Priratix.Bezier.Timer();

        /// <summary>
        /// Overlay scale and alpha, both in percent; fadeSpriteWait delays the switch to their
        /// looping pulse.
        /// </summary>
        Priratix.Bezier.Timer fadeSpriteScaleTimer = new Priratix.Bezier.Timer();
        Priratix.Bezier.Timer fadeSpriteAlphaTimer = new Priratix.Bezier.Timer();
        Priratix.DeltaTimer fadeSpriteWait = new Priratix.DeltaTimer();

        /// <summary>
        /// Set once SE_SYS_060 has played for the current spin, so the sound fires on just one
        /// frame after rotationTimer ends.
        /// </summary>
        bool playRotateSE = false;
        /// <summary>
        /// True between PlayOpenCard and the end of fadeSpriteWait; LateUpdate then starts the
        /// looping pulse and clears it.
        /// </summary>
        bool firstFadeLoop = false;

        /// <summary>
        /// Factors that stretch the sprite to CardWidth by CardHeight, computed in SetCard and
        /// multiplied by timer percentages divided by 100.
        /// </summary>
        private float maxScaleX = 0;
        private float maxScaleY = 0;

        private GashaInterface.AudioCallback audioCallback;

        /// <summary>
        /// Target card size; SetCard divides these by the sprite's pixel size.
        /// </summary>
        private float CardWidth
        {
            get
            {
                return 720.0f;
            }
        }
        private float CardHeight
        {
            get
            {
                return 1280.0f;
            }
        }

        void Start()
        {
            
        }

        /// <summary>
        /// Runs after every Update, so timers set by the scene's callbacks this frame are advanced
        /// before their values are applied. All timers are updated before any value is read, and
        /// the loop switch follows the wait update so it fires on the same frame the wait ends.
        /// </summary>
        void LateUpdate()
        {
            iconAlphaTimer.Update(Time.deltaTime);
            rotationTimer.Update(Time.deltaTime);
            scaleTimer.Update(Time.deltaTime);
            iconScaleTimer.Update(Time.deltaTime);
            iconYTimer.Update(Time.deltaTime);

            fadeSpriteWait.Update(Time.deltaTime);
            fadeSpriteScaleTimer.Update(Time.deltaTime);
            fadeSpriteAlphaTimer.Update(Time.deltaTime);

            if (firstFadeLoop && fadeSpriteWait.IsEnd())
            {
                firstFadeLoop = false;

                // Same looping pulse that SetEnd starts: scale from 100 to maxFadeSpriteScale
                // times 100 and alpha from the max to the min fraction, each over fadeSpriteTime.
                fadeSpriteScaleTimer.Set(100, maxFadeSpriteScale * 100, fadeSpriteTime, Priratix.Bezier.EaseInOut, true);
                fadeSpriteAlphaTimer.Set(maxFadeSpriteColor * 100, minFadeSpriteColor * 100, fadeSpriteTime, Priratix.Bezier.EaseInOut, true);

                fadeSpriteScaleTimer.SetLoop(true);
                fadeSpriteAlphaTimer.SetLoop(true);
            }


            if (iconSprite != null)
            {
                Color color = iconSprite.color;
                // Icon alpha is kept on a 0 to 255 scale; 255 gives fully opaque.
                color.a = iconAlphaTimer.Get() / 255.0f;
                iconSprite.color = color;

                Quaternion rotation = iconSprite.transform.localRotation;
                // Builds the rotation only about Y, replacing any other angle; the 3600 degrees
                // from PlayIconRotation are ten full turns and end on the starting facing.
                rotation.eulerAngles = Vector3.up * rotationTimer.Get();
                iconSprite.transform.localRotation = rotation;
                iconSprite.transform.localPosition = new Vector3(iconSprite.transform.localPosition.x, iconYTimer.Get(), iconSprite.transform.localPosition.z);
                // The icon scale timer is a plain factor from 0 to 1, unlike the percent-based
                // card timers.
                iconSprite.transform.localScale = new Vector3(iconScaleTimer.Get(), iconScaleTimer.Get());

                // Checked only inside the icon branch, so with no icon renderer the end-of-spin
                // sound never plays.
                if (!playRotateSE && rotationTimer.IsEnd())
                {
                    playRotateSE = true;
                    audioCallback(GashaInterface.AudioParam.SE_SYS_060, GashaInterface.PlayParam.PlayOnce, -1);
                }
            }

            if(spriteRenderer != null)
            {
                // Converts percent to the fitted size: with a 360 by 640 texture maxScaleX and
                // maxScaleY are 2, so a timer value of 50 gives a scale of 1 by 1.
                spriteRenderer.transform.localScale = new Vector3(scaleTimer.Get() * maxScaleX / 100, scaleTimer.Get() * maxScaleY / 100);
            }

            if (spriteAlphaRenderer != null)
            {
                spriteAlphaRenderer.transform.localScale = new Vector3(fadeSpriteScaleTimer.Get() * maxScaleX / 100, fadeSpriteScaleTimer.Get() * maxScaleY / 100);
                Color color = spriteAlphaRenderer.color;
                // Overlay alpha is in percent, divided by 100 here, unlike the icon's 0 to 255
                // scale.
                color.a = fadeSpriteAlphaTimer.Get() / 100.0f;
                spriteAlphaRenderer.color = color;
            }
        }

        public void SetAudioCallback(GashaInterface.AudioCallback audioCallback)
        {
            this.audioCallback = audioCallback;
        }

        /// <summary>
        /// Loads a texture-based card: wraps the whole texture in a center-pivoted Sprite, fits
        /// both renderers to 720 by 1280, hides the card and collapses the overlay to zero alpha
        /// and scale until a play method runs. Clearing firstFadeLoop stops a pending pulse switch
        /// left from the previous card.
        /// </summary>
        public void SetCard(Texture2D cardTexture, GashaOutCardScene.Rarity rarity, Sprite iconSprite, Transform openParticle, Transform openParticle2)
        {
            firstFadeLoop = false;

            spriteRenderer.color = new Color(1, 1, 1, 0);
            spriteAlphaRenderer.color = spriteRenderer.color;

            // Detaches the previous sprite from both renderers before the new one is made.
            if (currentSprite != null)
            {
                spriteRenderer.sprite = null;
                spriteAlphaRenderer.sprite = null;
            }

            currentSprite = Sprite.Create(cardTexture, new Rect(0, 0, cardTexture.width, cardTexture.height), new Vector2(0.5f, 0.5f));

            // For a 1440 by 2560 texture both factors are 0.5.
            maxScaleX = CardWidth / cardTexture.width;
            maxScaleY = CardHeight / cardTexture.height;

            spriteRenderer.transform.localScale = new Vector3(maxScaleX, maxScaleY);
            spriteAlphaRenderer.transform.localScale = spriteRenderer.transform.localScale;

            spriteRenderer.sprite = currentSprite;
            spriteAlphaRenderer.sprite = spriteRenderer.sprite;
            this.iconSprite.sprite = iconSprite;
            this.openParticle = openParticle;
            this.openParticle2 = openParticle2;

            // Zero-length timers at 0 keep the overlay invisible and unscaled until PlayOpenCard
            // or SetEnd sets them again.
            fadeSpriteAlphaTimer.Set(0, 0, 0, Priratix.Bezier.Linear, true);
            fadeSpriteScaleTimer.Set(0, 0, 0, Priratix.Bezier.Linear, true);
        }

        /// <summary>
        /// Same as the texture overload but takes a ready-made sprite, sizing from its rect rather
        /// than the whole texture.
        /// </summary>
        public void SetCard(Sprite cardTexture, GashaOutCardScene.Rarity rarity, Sprite iconSprite, Transform openParticle, Transform openParticle2)
        {
            firstFadeLoop = false;

            spriteRenderer.color = new Color(1, 1, 1, 0);
            spriteAlphaRenderer.color = spriteRenderer.color;

            if (currentSprite != null)
            {
                spriteRenderer.sprite = null;
                spriteAlphaRenderer.sprite = null;
            }

            currentSprite = cardTexture;

            maxScaleX = CardWidth / cardTexture.rect.width;
            maxScaleY = CardHeight / cardTexture.rect.height;

            spriteRenderer.transform.localScale = new Vector3(maxScaleX, maxScaleY);
            spriteAlphaRenderer.transform.localScale = spriteRenderer.transform.localScale;

            spriteRenderer.sprite = currentSprite;
            spriteAlphaRenderer.sprite = spriteRenderer.sprite;
            this.iconSprite.sprite = iconSprite;
            this.openParticle = openParticle;
            this.openParticle2 = openParticle2;

            fadeSpriteAlphaTimer.Set(0, 0, 0, Priratix.Bezier.Linear, true);
            fadeSpriteScaleTimer.Set(0, 0, 0, Priratix.Bezier.Linear, true);
        }

        /// <summary>
        /// First step of a reveal: shows the icon fully opaque, grows it from 0 to 1 and bounces it
        /// from Y -10 to 0 over a tenth of timeRange, and spins it for the whole timeRange while
        /// the card stays hidden. With timeRange 2 the grow and bounce take 0.2 seconds. SE_SYS_059
        /// plays at once and playRotateSE is cleared so SE_SYS_060 plays when the spin ends.
        /// </summary>
        public void PlayIconRotation(float timeRange)
        {
            firstFadeLoop = false;

            //　拡大
            iconScaleTimer.Set(0, 1, timeRange / 10.0f, Priratix.Bezier.Linear, true);

            // はねる
            iconYTimer.Set(-10, 0, timeRange / 10.0f, Priratix.Bezier.EaseOutBack, true);

            spriteRenderer.color = new Color(1, 1, 1, 0);
            spriteAlphaRenderer.color = spriteRenderer.color;

            iconAlphaTimer.Set(255, 255, 0, Priratix.Bezier.Linear, true);

            // アイコンの回転
            rotationTimer.Set(0, 3600, timeRange, Priratix.Bezier.EaseOut, true);

            fadeSpriteAlphaTimer.Set(0, 0, 0, Priratix.Bezier.Linear, true);
            fadeSpriteScaleTimer.Set(0, 0, 0, Priratix.Bezier.Linear, true);

            audioCallback(GashaInterface.AudioParam.SE_SYS_059, GashaInterface.PlayParam.PlayOnce, -1);
            playRotateSE = false;
        }

        /// <summary>
        /// Second step: makes the card opaque and pops it from minScale to full size with an
        /// overshooting ease while the icon fades out over timeRange. The overlay pops the same way
        /// at constant alpha without looping, and firstFadeLoop with fadeSpriteWait hands it to the
        /// looping pulse later. Both particle roots from SetCard start emitting, and one sound
        /// plays by rarity: N and R share SE_SYS_061, SR uses SE_SYS_062 and SSR SE_SYS_063.
        /// </summary>
        public void PlayOpenCard(float timeRange, GashaOutCardScene.Rarity rarity)
        {
            spriteRenderer.color = new Color(1, 1, 1, 1);
            spriteAlphaRenderer.color = spriteRenderer.color;

            // フェードアウト
            iconAlphaTimer.Set(255, 0, timeRange, Priratix.Bezier.Linear, true);

            // 拡大させる
            scaleTimer.Set(minScale * 100, 100, timeRange, Priratix.Bezier.EaseOutBack, true);

            firstFadeLoop = true;

            // 点滅
            fadeSpriteAlphaTimer.Set(maxFadeSpriteColor * 100, maxFadeSpriteColor * 100, timeRange, Priratix.Bezier.Linear, true);

            // 弾む
            fadeSpriteScaleTimer.Set(minScale * 100, 100, timeRange, Priratix.Bezier.EaseOutBack, true);

            fadeSpriteScaleTimer.SetLoop(false);
            fadeSpriteAlphaTimer.SetLoop(false);

            // LateUpdate checks this wait only while firstFadeLoop is set.
            fadeSpriteWait.Set(0, 100, fadeSpriteStartWait, true);

            // GetComponentsInChildren also returns a system on the root itself; Play(true)
            // includes child systems.
            var particles = openParticle.GetComponentsInChildren<ParticleSystem>();
            foreach (var particle in particles)
            {
                var emission = particle.emission;
                emission.enabled = true;
                particle.Play(true);
            }

            particles = openParticle2.GetComponentsInChildren<ParticleSystem>();
            foreach (var particle in particles)
            {
                var emission = particle.emission;
                emission.enabled = true;
                particle.Play(true);
            }

            if(rarity == GashaOutCardScene.Rarity.TypeN || rarity == GashaOutCardScene.Rarity.TypeR)
            {
                audioCallback(GashaInterface.AudioParam.SE_SYS_061, GashaInterface.PlayParam.PlayOnce, -1);
            }

            if(rarity == GashaOutCardScene.Rarity.TypeSR)
            {
                audioCallback(GashaInterface.AudioParam.SE_SYS_062, GashaInterface.PlayParam.PlayOnce, -1);
            }

            if(rarity == GashaOutCardScene.Rarity.TypeSSR)
            {
                audioCallback(GashaInterface.AudioParam.SE_SYS_063, GashaInterface.PlayParam.PlayOnce, -1);
            }
        }

        /// <summary>
        /// Jumps straight to the final state: card opaque at full size, icon hidden, the pulse
        /// looping at once, and playRotateSE set so the end-of-spin sound won't fire. The open
        /// burst on openParticle is cleared and stopped while openParticle2 keeps playing as the
        /// lingering effect. Requires SetCard to have set both particle roots.
        /// </summary>
        public void SetEnd()
        {
            spriteRenderer.color = new Color(1, 1, 1, 1);
            spriteAlphaRenderer.color = spriteRenderer.color;
            iconAlphaTimer.Set(0, 0, 0, Priratix.Bezier.Linear, true);
            scaleTimer.Set(100, 100, 0, Priratix.Bezier.EaseOutBack, true);

            playRotateSE = true;

            firstFadeLoop = false;

            fadeSpriteScaleTimer.Set(100, maxFadeSpriteScale * 100, fadeSpriteTime, Priratix.Bezier.EaseInOut, true);
            fadeSpriteAlphaTimer.Set(maxFadeSpriteColor * 100, minFadeSpriteColor * 100, fadeSpriteTime, Priratix.Bezier.EaseInOut, true);

            fadeSpriteScaleTimer.SetLoop(true);
            fadeSpriteAlphaTimer.SetLoop(true);

            var particles = openParticle.GetComponentsInChildren<ParticleSystem>();
            foreach (var particle in particles)
            {
                var emission = particle.emission;
                emission.enabled = false;
                particle.Clear(true);
                particle.Stop(true);
            }

            particles = openParticle2.GetComponentsInChildren<ParticleSystem>();
            foreach (var particle in particles)
            {
                var emission = particle.emission;
                emission.enabled = true;
                particle.Play(true);
            }
        }

        /// <summary>
        /// Stops and clears openParticle2; returns early while no card has set it, as on the first
        /// EndCheck.
        /// </summary>
        public void CurrentParticleEnd()
        {
            if (openParticle2 == null)
            {
                return;
            }

            var particles = openParticle2.GetComponentsInChildren<ParticleSystem>();
            foreach (var particle in particles)
            {
                var emission = particle.emission;
                emission.enabled = false;
                particle.Clear(true);
                particle.Stop(true);
            }
        }
    }
}
