/*
 * Plays short frame-by-frame sprite animations on a UI Image, one queued animation at a time.
 * AddAnimation finds an animation by id in the inspector list and appends it to a queue. Update
 * starts the head of the queue through Check when idle, shows the next frame each time the
 * changeTime timer ends, and clears the image and dequeues when the frames run out.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using ELMERIA.Util;

namespace MelnoZa {
    public class PlayerEnhancedAnimation : MonoBehaviour
    {
        [System.Serializable]
        public class AnimationData
        {
            /// <summary>
            /// The key that AddAnimation matches. If ids repeat, the first entry is used.
            /// </summary>
            public int id;
            /// <summary>
            /// Played in list order. Check shows element 0, so the list needs at least one frame.
            /// </summary>
            public List<Sprite> image;
        }

        enum Status
        {
            Wait,
            Play,
        }

        public Image animationTarget; 
        /// <summary>
        /// Seconds each frame stays on screen before the next one is shown.
        /// </summary>
        public float changeTime = 0.1f;
        public List<AnimationData> animationData = new List<AnimationData>();

        private Status status = Status.Wait;
        private DeltaTimer deltaTimer = new DeltaTimer();
        /// <summary>
        /// Queue of animations waiting to play. Index 0 is the one playing, and it is removed after
        /// its last frame.
        /// </summary>
        private List<AnimationData> stackPlayData = new List<AnimationData>();
        private int currentSpriteCount = 0;
       
        /// <summary>
        /// An unknown id logs an error and queues nothing.
        /// </summary>
        public void AddAnimation(int id)
        {
            var data = animationData.Find((_data) =>  {
                return id == _data.id;
            });

            if (data == null) {
                Debug.LogError(string.Format("none animation : id = {0}", id));
                return;
            }

            // The same animation can be queued more than once and will play each time.
            stackPlayData.Add(data);
        }
        
		// Use this for initialization
		void Start ()
        {
		}

        // Update is called once per frame
        void Update ()
        {

            // When a new animation starts in Check, the Play branch below runs in the same frame
            // and already advances its timer.
            if (status == Status.Wait) {
                Check();
            }
            
            if (status == Status.Play) {
                deltaTimer.Update(Time.deltaTime);
                if (deltaTimer.IsEnd()) {
                    currentSpriteCount++;
                    // After the last frame the image is cleared. Example: 3 frames at 0.1 s show
                    // frames 0, 1 and 2, and the image is cleared after about 0.3 s.
                    if (currentSpriteCount >= stackPlayData[0].image.Count) {
                        animationTarget.color = Color.clear;
                        animationTarget.sprite = null;
                        stackPlayData.RemoveAt(0);
                        status = Status.Wait;
                    } else {
                        animationTarget.color = Color.white;
                        animationTarget.sprite = stackPlayData[0].image[currentSpriteCount];
                        deltaTimer.Set(0, 100, changeTime, true);
                    }
                }
            }
		}

        /// <summary>
        /// Starts the head of the queue at frame 0 with a fresh timer, or hides the image when the
        /// queue is empty.
        /// </summary>
        void Check()
        {
            if (stackPlayData.Count > 0) {
                status = Status.Play;
                deltaTimer.Set(0, 100, changeTime, true);
                currentSpriteCount = 0;
                animationTarget.color = Color.white;
                animationTarget.sprite = stackPlayData[0].image[currentSpriteCount];
            } else {
                animationTarget.color = Color.clear;
                animationTarget.sprite = null;
            }
        }
   }
}
