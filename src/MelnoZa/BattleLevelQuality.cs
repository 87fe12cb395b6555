/*
 * Turns off scene objects for the user's graphics quality. At Awake it reads the graphic mode
 * setting, casts it to QualityMode and deactivates every object listed in the first qualityList
 * entry whose quality matches.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelnoZa
{
    public class BattleLevelQuality : MonoBehaviour
    {
        [System.Serializable]
        public class QualityObjects
        {
            /// <summary>
            /// Each entry names the objects to disable when the graphics mode equals this quality.
            /// </summary>
            public QualityMode quality = QualityMode.Middle;
            public List<GameObject> disableObjects = new List<GameObject>();
        }

        public enum QualityMode
        {
            Low,
            Middle,
            Hi
        }

        public List<QualityObjects> qualityList = new List<QualityObjects>();
        QualityMode qualityMode = QualityMode.Middle;

        void Awake()
        {
            // The setting is cast directly, so a stored 0, 1 or 2 maps to Low, Middle or Hi.
            qualityMode = (QualityMode)UserLoginManager.Instance.setting.GraphicMode;
            var temp = qualityList.Find(data =>
            {
                return (data.quality == qualityMode);
            });

            // If no entry matches the mode, every object stays active.
            if (temp != null)
            {
                for (int i = 0; i < temp.disableObjects.Count; ++i)
                {
                    temp.disableObjects[i].SetActive(false);
                }
            }
        }

        // Use this for initialization
        void Start()
        {
        }
        // Update is called once per frame
        void Update()
        {
        }
    }
}
