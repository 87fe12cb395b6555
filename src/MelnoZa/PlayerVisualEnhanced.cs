/*
 * Shows the player's status icons and short text sprites on UI Images, and also queues an
 * animation for each added status on PlayerEnhancedAnimation. Icons are paged four at a time:
 * AddSprite, RemoveSprite, RemoveAll and SetActiveIconType reset to the first page and redraw, and
 * Update moves to the next page every half second through ChangeLineIcon, skipping types that are
 * turned off. Text sprites wait in a queue and pass through a Wait, Open, Close cycle in Update:
 * each one fades in while rising 5 units, fades out while rising 5 more, and is then dequeued.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using ELMERIA.Util;

namespace MelnoZa
{
    public class PlayerVisualEnhanced : MonoBehaviour
    {
        /// <summary>
        /// 文字の状態
        /// </summary>
        private enum StringEffectiveStatus
        {
            /// <summary>
            /// 待機状態
            /// </summary>
            Wait = 0,
            /// <summary>
            /// 出現しようとしている
            /// </summary>
            Open = 1,

            Close = 2,
        }

        /// <summary>
        /// Pairs an icon with its receive type. The type, cast to int, indexes activeIconType, so
        /// it must stay below 4.
        /// </summary>
        private class IconData
        {
            public Sprite sprite;

            public IconData(Sprite sprite, newBattleUIManager.IconRecieveType iconRecieveType)
            {
                this.sprite = sprite;
                this.iconRecieveType = iconRecieveType;
            }
            public newBattleUIManager.IconRecieveType iconRecieveType;
        }

        /// <summary>
        /// 1度に復傘する数
        /// </summary>
        const int lineIconRange = 4;

        /// <summary>
        /// 切り替える用の時間
        /// </summary>
        const float iconLineChangeTime = 0.5f;

        /// <summary>
        /// 文字用の移動時間
        /// </summary>
        const float stringSpriteMoveTime = 0.4f;

        /// <summary>
        /// 文字用移動距離
        /// </summary>
        const float stringSpriteMoveY = 5f;

        /// <summary>
        /// Must be assigned, because AddSprite passes the animation id to it.
        /// </summary>
        public PlayerEnhancedAnimation enhancedAnimation;
        /// <summary>
        /// A single UI Image that all queued text sprites share, one after another.
        /// </summary>
        public Image stringSprite;
        /// <summary>
        /// Must hold at least four Images, because ChangeLineIcon writes slots 0 to 3.
        /// </summary>
        public List<Image> iconList = new List<Image>();
        private List<IconData> iconSpriteList = new List<IconData> ();
        /// <summary>
        /// First-in, first-out queue. Index 0 is on screen and is removed only when its Close phase
        /// ends.
        /// </summary>
        private List<Sprite> stringSpriteList = new List<Sprite>();
        private bool[] activeIconType;
        /// <summary>
        /// Counts nested hide requests for each type, so a type reappears only after every hide has
        /// a matching show.
        /// </summary>
        private int[] activeIconTypeChangeCount;
        /// <summary>
        /// Index of the page of four icons that the next ChangeLineIcon call will draw.
        /// </summary>
        private int currentLineIconCount = 0;
        private DeltaTimer iconLineTimer = new DeltaTimer ();
        private DeltaTimer stringEffectiveDirectionTimer = new DeltaTimer ();
        private DeltaTimer stringEffectiveAlpha = new DeltaTimer ();
        private Bezier.Timer stringEffectiveY = new Bezier.Timer ();
        private StringEffectiveStatus stringEffectStatus = StringEffectiveStatus.Wait;

        /// <summary>
        /// Queues the animation and the text sprite and adds the icon, then restarts paging and
        /// redraws so the new icon appears at once. An unknown animation id is only logged by
        /// PlayerEnhancedAnimation.
        /// </summary>
        public void AddSprite(int animationId, Sprite iconSprite, Sprite stringSprite, newBattleUIManager.IconRecieveType iconRecieveType)
        {
            this.enhancedAnimation.AddAnimation(animationId);
            this.iconSpriteList.Add(new IconData(iconSprite, iconRecieveType));
            this.stringSpriteList.Add(stringSprite);
           
            currentLineIconCount = 0;
            iconLineTimer.Set(0.0f, 100.0f, iconLineChangeTime, true);
            ChangeLineIcon();
        }

        /// <summary>
        /// Clears icons only. Queued text sprites and animations still play.
        /// </summary>
        public void RemoveAll()
        {
            iconSpriteList.Clear();

            currentLineIconCount = 0;
            iconLineTimer.Set(0.0f, 100.0f, iconLineChangeTime, true);
            ChangeLineIcon();
        }

        /// <summary>
        /// Removes only the first entry holding this exact sprite reference. Duplicates and misses
        /// leave the list otherwise unchanged.
        /// </summary>
        public void RemoveSprite(Sprite iconSprite)
        {
            for (int i = 0; i < iconSpriteList.Count; i++)
            {
                if (iconSpriteList[i].sprite == iconSprite)
                {
                    iconSpriteList.RemoveAt(i);
                    break;
                }
            }

            currentLineIconCount = 0;
            iconLineTimer.Set(0.0f, 100.0f, iconLineChangeTime, true);
            ChangeLineIcon();
        }

        public void SetActiveIconType(bool isActive, newBattleUIManager.IconRecieveType type)
        {
            if (isActive)
            {
                // Showing lowers the count, and the flag becomes true only when it reaches exactly
                // 0. Example: after two hides the count is 2, so the first show returns early.
                activeIconTypeChangeCount[(int)type]--;
                if (activeIconTypeChangeCount[(int)type] != 0)
                {
                    return;
                }
            }
            else
            {
                // Hiding raises the count, and only the first hide (count becomes 1) clears the
                // flag and redraws.
                activeIconTypeChangeCount[(int)type]++;
                if (activeIconTypeChangeCount[(int)type] != 1)
                {
                    return;
                }
            }

            activeIconType[(int)type] = isActive;

            currentLineIconCount = 0;
            iconLineTimer.Set(0.0f, 100.0f, iconLineChangeTime, true);
            ChangeLineIcon();
        }

        // Use this for initialization
        private void Awake()
        {
            // Four slots, one for each receive type. All types start visible with no pending
            // hides.
            activeIconType = new bool[4];
            activeIconTypeChangeCount = new int[4];
            for (int i = 0; i < activeIconType.Length; i++)
            {
                activeIconType[i] = true;
                activeIconTypeChangeCount[i] = 0;
            }
        }

		void Start ()
        {
		}

        // Update is called once per frame
        void Update ()
        {
            // Once the 0.5 s timer ends, the next page is drawn and the timer restarts. The time
            // of that frame is not added.
            if (iconLineTimer.IsEnd())
            {
                ChangeLineIcon();
                iconLineTimer.Set(0.0f, 100.0f, iconLineChangeTime, true);
            }
            else
            {
                iconLineTimer.Update(Time.deltaTime);
            }

            if (stringEffectStatus == StringEffectiveStatus.Wait)
            {
                // Loads the head of the queue fully transparent and starts the three 0.4 s timers
                // for the fade-in. With an empty queue the Image is cleared.
                if (stringSpriteList.Count > 0)
                {
                    Color color = Color.white;
                    color.a = 0;
                    stringSprite.sprite = stringSpriteList[0];
                    stringSprite.color = color;
                    stringEffectiveAlpha.Set(0.0f, 100.0f, stringSpriteMoveTime, true);
                    // Anchored Y starts 5 units below rest and eases out up to 0. Only Y is
                    // driven, and X is kept.
                    stringEffectiveY.Set(-stringSpriteMoveY, 0f, stringSpriteMoveTime, Bezier.EaseOut, true);
                    stringEffectiveDirectionTimer.Set(0.0f, 100.0f, stringSpriteMoveTime, true);
                    stringEffectStatus = StringEffectiveStatus.Open;
                }
                else
                {
                    stringSprite.color = Color.clear;
                    stringSprite.sprite = null;
                }
            }
            else
            {
                stringEffectiveAlpha.Update(Time.deltaTime);
                stringEffectiveY.Update(Time.deltaTime);
                stringEffectiveDirectionTimer.Update(Time.deltaTime);

                Color color = Color.white;
                // The alpha timer runs from 0 to 100, so dividing by 100 gives an alpha from 0 to
                // 1.
                color.a = stringEffectiveAlpha.GetCurrentValue() / 100f;
                stringSprite.color = color;

                Vector2 pos = new Vector2(stringSprite.rectTransform.anchoredPosition.x, stringEffectiveY.Get());
                stringSprite.rectTransform.anchoredPosition = pos;

                if (stringEffectiveDirectionTimer.IsEnd())
                {
                    if (stringEffectStatus == StringEffectiveStatus.Open)
                    {
                        stringEffectiveAlpha.Set(100.0f, 0.0f, stringSpriteMoveTime, true);
                        // After the fade-in the text fades from 100 to 0 while easing in from 0 up
                        // to 5 units.
                        stringEffectiveY.Set(0.0f, stringSpriteMoveY, stringSpriteMoveTime, Bezier.EaseIn, true);
                        stringEffectiveDirectionTimer.Set(0.0f, 100.0f, stringSpriteMoveTime, true);
                        stringEffectStatus = StringEffectiveStatus.Close;
                    }
                    else if(stringEffectStatus == StringEffectiveStatus.Close)
                    {
                        stringSprite.color = Color.clear;
                        stringSprite.sprite = null;
                        // The count check keeps this from throwing if the queue is already empty.
                        if (stringSpriteList.Count > 0)
                        {
                            stringSpriteList.RemoveAt(0);
                        }

                        stringEffectStatus = StringEffectiveStatus.Wait;
                    }
                }
            }
		}
        
        /// <summary>
        /// Draws the current page of visible icons into the four slots and clears unused slots.
        /// Unlike the enemy version, there is no exception handler here.
        /// </summary>
        void ChangeLineIcon()
        {
            int effectiveIconCount = 0;			//有効な効果のカウント
            int setResourceCount = 0;			//今回利用する数
            // The number of visible icons to skip before drawing. Example: page 2 skips 8.
            int currentMaxIconDisplayCount = currentLineIconCount * lineIconRange;
            bool isEnable = false;

            for (int i = 0; i < iconSpriteList.Count; i++)
            {
                // Icons of a hidden type are not counted, so they take no place on any page.
                if (activeIconType[(int)iconSpriteList[i].iconRecieveType] == false) {
                    continue;
                }

                //１．現在の番号のカウント
                effectiveIconCount++;

                //２もしも用意した数以上ならば次の行があるとする
                if (setResourceCount >= lineIconRange)
                {
                    isEnable = true;
                    continue;
                }

                //３カウント位置が現在の開始番号より下ならば次のカウント
                if (effectiveIconCount <= currentMaxIconDisplayCount)
                {
                    continue;
                }

                //4設定
                iconList[setResourceCount].color = Color.white;
                iconList[setResourceCount].sprite = iconSpriteList[i].sprite;
                
                setResourceCount++;
            }
            
            //５配置していない場合は透明にする
            for (int i = setResourceCount; i < lineIconRange; i++) {
                
                iconList[i].color = Color.clear;
                iconList[i].sprite = null;
            }
            
            // After the last page, paging wraps to page 0. Example: 8 visible icons fill page 1
            // exactly with no leftover, so the next call draws page 0.
            if (isEnable == false)
            {
                currentLineIconCount = 0;
            }
            else {
                currentLineIconCount++;
            }

        }
    }
}
