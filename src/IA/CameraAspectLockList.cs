/*
 * Keeps every listed camera at a fixed aspect ratio by shrinking its viewport rect and centring
 * it, so bars fill the unused sides or top and bottom. Start computes the target ratio and applies
 * it; Update reapplies it only when the first camera's aspect has drifted. All cameras get the
 * same rect, so they stay aligned.
 */
using UnityEngine;

namespace IA {
    public class CameraAspectLockList : MonoBehaviour {
        [SerializeField]
        Camera[] lockCamera;

        [SerializeField]
        public Vector2 aspect = new Vector2(4,3);
        private float aspectRate;
        /// <summary>
        /// True means no work is needed: there is no camera array, or the first camera already has
        /// the target ratio. Only lockCamera[0] is checked on behalf of all the cameras.
        /// </summary>
        private bool IsChangeAspect
        {
            get {
                if (lockCamera == null) {
                    return true;
                }
                return lockCamera[0].aspect == aspectRate;
            }
        }
        void Start() {
            aspectRate = aspect.x / aspect.y;
            CameraAspectSet();
        }
        void Update() {
            if (IsChangeAspect) {
                return;
            }
            CameraAspectSet();
        }
        public void CameraAspectSet() {
            float aspectYX = aspect.y / aspect.x;
            float screenYX = (float)Screen.height / (float)Screen.width;
            int cameraCnt = lockCamera.Length;
            // A screen wider than the target takes this branch. Example: a 4:3 target on 1920x1080
            // gives aspectYX 0.75 and screenYX 0.5625, so the width is 0.75 and x is 0.125, a
            // centred pillarbox.
            if (aspectYX > screenYX) {
                float newWidth = screenYX / aspectYX; // 新しい横の長さ
                        Rect rect = new Rect((1f - newWidth) * 0.5f, 0f, newWidth, 1f);
                for (int i = 0; i < cameraCnt; i++) {
                    lockCamera[i].rect = rect;
                    lockCamera[i].ResetAspect();
                }
            } else {
                float newHeight = aspectYX / screenYX; // 新しい縦の長さ
                        Rect rect = new Rect(0f, (1f - newHeight) * 0.5f, 1f, newHeight);
                for (int i = 0; i < cameraCnt; i++) {
                    lockCamera[i].rect = rect;
                    lockCamera[i].ResetAspect();
                }
            }
        }

    }
}
