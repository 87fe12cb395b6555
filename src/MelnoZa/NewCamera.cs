/*
 * Wraps one camera. Each frame, Update runs the Action of an ObjectSupporter initialised with the
 * camera's transform. LateUpdate then advances a screen shake, which SetCameraTransform adds on
 * top of the position it is given. AddShake starts a shake from one of three presets. The x and y
 * offsets each swing back and forth, with the target amplitude halved and flipped on every leg,
 * until a separate overall timer ends.
 */
using UnityEngine;
using ELMERIA.Util;
using ELMERIA.Util.Network;
using static ELMERIA.Util.Utility;
using System;
using UnityStandardAssets.ImageEffects;

namespace MelnoZa
{
    public class NewCamera : MonoBehaviour
    {
        /// <summary>
        /// For each axis the amplitude is halved until it falls below 0.001, which counts the legs,
        /// and the shake time is split evenly across them. For example, xValue 0.2 needs 8
        /// halvings, so with 0.5 each leg lasts 0.0625. An amplitude of zero gives a count and leg
        /// time of 0.
        /// </summary>
        public class ShakeData
        {
            public float shakeTime;
            public float xValue;
            public float yValue;
            public float xTime;
            public float yTime;
            public int xCount;
            public int yCount;
            public ShakeData(float shakeTime, float xValue, float yValue)
            {
                this.shakeTime = shakeTime;
                this.xValue = xValue;
                this.yValue = yValue;
                xCount = 0;
                yCount = 0;

                float tempX = xValue;
                float tempY = yValue;
                while (tempX >= 0.001f)
                {
                    tempX /= 2;
                    ++xCount;
                }
                while (tempY >= 0.001f)
                {
                    tempY /= 2;
                    ++yCount;
                }

                xTime = 0;
                yTime = 0;
                if (xCount > 0) xTime = shakeTime / xCount;
                if (yCount > 0) yTime = shakeTime / yCount;
            }
        }
        private const float shakeTime = 0.5f;
        public Camera camera;

        private float addEndShakeX = 0;
        private float addEndShakeY = 0;

        ELMERIA.Util.ObjectSupporter objectSupporter = new ELMERIA.Util.ObjectSupporter();

        /// <summary>
        /// Indexed by (int)ShakePower, so the order must match the enum: Small, Middle, Large.
        /// </summary>
        private ShakeData[] shakeList = new ShakeData[]
        {
            new ShakeData(shakeTime * 1, 0.2f, 0),
            new ShakeData(shakeTime * 2, 0.1f, 0.2f),
            new ShakeData(shakeTime * 2, 1, 1)
        };

        DeltaTimer shakeX = new DeltaTimer();
        DeltaTimer shakeY = new DeltaTimer();
        DeltaTimer shakeTimer = new DeltaTimer();
        public enum ShakePower
        {
            Small,
            Middle,
            Large,
        }

        // Use this for initialization
        void Start()
        {

        }

        void OnEnable()
        {
            objectSupporter.Initialize(camera.transform);
        }

        void LateUpdate()
        {
            UpdateShake();
        }
        
        // Update is called once per frame
        void Update ()
        {
            objectSupporter.Action();
        }

        public ELMERIA.Util.ObjectSupporter GetSupporter()
        {
            return objectSupporter;
        }

        public void UseCamera(bool use)
        {
            camera.gameObject.SetActive(use);
        }

        public bool IsUseCamera()
        {
            // activeInHierarchy is also false when a parent of the camera is inactive.
            return camera.gameObject.activeInHierarchy;
        }

        public void SetCameraTransform(Vector3 pos, Quaternion rotation)
        {
            Vector3 addPos = new Vector3();
            if (!shakeTimer.IsEnd())
                addPos = camera.transform.rotation * new Vector3(shakeX.GetCurrentValue() / 10000, shakeY.GetCurrentValue() / 10000,0);
            camera.transform.position = pos + addPos;
            camera.transform.rotation = rotation;
        }

        public void AddShake(ShakePower shakePower = ShakePower.Middle)
        {
            ShakeData data = shakeList[(int)shakePower];

            int xSign = UnityEngine.Random.Range(0, 2);
            int ySign = UnityEngine.Random.Range(0, 2);

            // Picks a random sign per axis; amplitudes are scaled by 10000 here and divided back
            // in SetCameraTransform.
            addEndShakeX = data.xValue * (xSign == 0 ? 1 : -1) * 10000;
            addEndShakeY = data.yValue * (ySign == 0 ? 1 : -1) * 10000;

            shakeX.Set(0, addEndShakeX, data.xTime);
            shakeY.Set(0, addEndShakeY, data.yTime);
            // Runs from 0 to 100 only so that IsEnd marks the end of the whole shake.
            shakeTimer.Set(0, 100, data.shakeTime);
        }
        public void UpdateShake()
        {
            if (shakeTimer.IsEnd())
                return;

            shakeTimer.Update(Time.deltaTime);
            shakeX.Update(Time.deltaTime);
            shakeY.Update(Time.deltaTime);
            if (shakeX.IsEnd())
            {
                addEndShakeX /= -2;
                // Suppose a leg ended at 2000 with target 2000. The target becomes -1000, and the
                // next leg runs from 2000 to -2000 + 1000 = -1000. The leg after that heads for
                // 500, so each swing is half the last.
                float value = shakeX.GetCurrentValue() * -1 - addEndShakeX;
                shakeX.Set(shakeX.GetCurrentValue(), value, shakeX.GetEndTime());
            }
            if (shakeY.IsEnd())
            {
                addEndShakeY /= -2;
                float value = shakeY.GetCurrentValue() * -1 - addEndShakeY;
                shakeY.Set(shakeY.GetCurrentValue(), value, shakeY.GetEndTime());
            }
        }

    }
}
