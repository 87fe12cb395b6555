/*
 * Keeps an inspector-set list of ResourceData entries and finds them by resourceId with a linear
 * search that returns the first match. BattleSkillManager reads entries through GetResourceData.
 * SetSprite stores icon and text sprites on an entry and marks it loaded, and IsLoad reports that
 * mark, so callers can check whether an entry's sprites have been set.
 */
using UnityEngine;
using System.Collections.Generic;
using ELMERIA.Util;

namespace MelnoZa {
    public class EffectiveIconManager : MonoBehaviour
    {
        [SerializeField]
        List<ResourceData> resourceData = new List<ResourceData>();

        /// <summary>
        /// Idデータを取得する
        /// </summary>
        public ResourceData GetResourceData(int resourceId)
        {
            // Returns null when no entry has the id. If ids repeat, the first entry wins.
            return resourceData.Find((data) => {
                return resourceId == data.resourceId;
            });
        }

        /// <summary>
        /// スプライトを渡す
        /// </summary>
        public bool SetSprite(int resourceId, Reference<Sprite> iconSprite, Reference<Sprite> stringSprite)
        {
            var targetResource = resourceData.Find((data) => {
                return resourceId == data.resourceId;
            });

            //もしも見つからなかった場合リターン
            if (targetResource == null) {
                // For an unknown id nothing is stored and false is returned.
                return false;
            }

            targetResource.SetSprite(iconSprite, stringSprite);

            return true;
        }

        public bool IsLoad(int resourceId)
        {            
            var targetResource = resourceData.Find((data) => {
                return resourceId == data.resourceId;
            });
            
            //もしも見つからなかった場合
            if (targetResource == null) {
                // An unknown id returns false, the same result as an entry whose sprites are not
                // set yet.
                return false;
            }

            return targetResource.isLoad;        
        }


        [System.Serializable]
        public class ResourceData
        {
            public int resourceId;

            public int iconId;
            public int stringId;
            public int animationId;
            public string description;
            /// <summary>
            /// These runtime-only fields are filled only through SetSprite and are hidden from the
            /// inspector.
            /// </summary>
            [HideInInspector]
            public Reference<Sprite> iconSprite;
            [HideInInspector]
            public Reference<Sprite> stringSprite;
            [HideInInspector]
            public bool isLoad = false;

            public void SetSprite(Reference<Sprite> iconSprite, Reference<Sprite> stringSprite)
            {
                // The entry is marked loaded whatever references are passed in, including null
                // ones.
                this.isLoad = true;
                this.iconSprite = iconSprite;
                this.stringSprite = stringSprite;
            }
        }
    }
}
