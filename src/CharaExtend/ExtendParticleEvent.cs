using UnityEngine;
using UnityEngine.UI;

namespace CharaExtend
{
    public class ExtendParticleEvent : MonoBehaviour
    {

        #region メンバ変数
        // イベントのタイマー
        private Priratix.Bezier.Timer eventTimer = new Priratix.Bezier.Timer();
        // イベント時にワールド上を行き来する場所
        private Vector3 endPoint = new Vector3(0, 0, 0);
        // 移動用
        private Vector3 lastPoint = new Vector3(0, 0, 0);

        // 移動時間
        private float moveTime = 0.6f;
        #endregion

        #region unity標準メンバ
        void Update()
        {
            eventTimer.Update(Time.deltaTime);
            transform.position = Vector3.Lerp(lastPoint, endPoint, eventTimer.Get());
        }
        #endregion

        #region メンバ関数
        public void EventStart(Vector3 endpos) {
            endPoint = endpos;
            lastPoint = transform.position;
            eventTimer.Set(0, 1, moveTime, Priratix.Bezier.EaseIn, true);
        }
        #endregion
    }

}
