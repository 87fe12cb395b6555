/*
 * Drives a whole draw. Cards are queued with their rarity, and Play picks a random direction from
 * the table for the highest queued rarity and starts the 3D scene. Update then steps through a
 * small state machine. When the 3D scene ends, it stops the draw's sounds, swaps the 3D part for
 * the card part, and raises End3DScene. One frame later the coroutine starts the card part, and
 * when that ends Update raises EndScene. Update invokes both callbacks with no null check, so they
 * must be set before Play.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ELMERIA.Util;

namespace Gasha
{
    public class GashaManager : MonoBehaviour
    {
        private enum Status
        {
            Play3d,
            PlayOutCardWAIT,
            PlayOutCard,
            PlayEnd
        }

        public GashaAnimSetting gashaAnimSetting;
        public GashaAnimScene part3dAnim;
        public GashaOutCardScene partOutCard;

        private GashaInterface.SceneCallback sceneCallback = null;
        private GashaInterface.AudioCallback audioCallback = null;
        private GashaOutCardScene.Rarity maxRarity;
        private GashaAnimSetting.DirectionData directionData;

        private Status status = Status.Play3d;

        DeltaTimer timer = new DeltaTimer();

        void OnEnable()
        {
            // Each activation starts from TypeN, and AddQueCard only raises maxRarity by numeric
            // comparison.
            maxRarity = GashaOutCardScene.Rarity.TypeN;
            //Play状態でEnableにした時
            status = Status.Play3d;
            part3dAnim.gameObject.SetActive(true);
            partOutCard.gameObject.SetActive(false);
        }
        void Start()
        {
            part3dAnim.gameObject.SetActive(true);
            partOutCard.gameObject.SetActive(false);
        }

        void Update()
        {
            if (status == Status.Play3d)
            {
                if (this.part3dAnim.IsEnd())
                {
                    // Stops every draw sound and voice listed here. SE_SYS_059 to SE_SYS_063 and
                    // VOICE are not stopped.
                    audioCallback(GashaInterface.AudioParam.SE_Gasha_001, GashaInterface.PlayParam.Stop, -1);
                    audioCallback(GashaInterface.AudioParam.SE_Gasha_002, GashaInterface.PlayParam.Stop, -1);
                    audioCallback(GashaInterface.AudioParam.SE_Gasha_003, GashaInterface.PlayParam.Stop, -1);
                    audioCallback(GashaInterface.AudioParam.Gasha_bgm00, GashaInterface.PlayParam.Stop, -1);
                    audioCallback(GashaInterface.AudioParam.SE_Gasha_004, GashaInterface.PlayParam.Stop, -1);
                    audioCallback(GashaInterface.AudioParam.SE_Gasha_008, GashaInterface.PlayParam.Stop, -1);
                    audioCallback(GashaInterface.AudioParam.SE_Gasha_005, GashaInterface.PlayParam.Stop, -1);
                    audioCallback(GashaInterface.AudioParam.SE_Gasha_007, GashaInterface.PlayParam.Stop, -1);
                    audioCallback(GashaInterface.AudioParam.VO_Gasha_Haru01, GashaInterface.PlayParam.Stop, -1);
                    audioCallback(GashaInterface.AudioParam.SE_Gasha_006, GashaInterface.PlayParam.Stop, -1);
                    audioCallback(GashaInterface.AudioParam.SE_Gasha_009, GashaInterface.PlayParam.Stop, -1);
                    audioCallback(GashaInterface.AudioParam.VO_Gasha_Haru02, GashaInterface.PlayParam.Stop, -1);
                    audioCallback(GashaInterface.AudioParam.VO_Gasha_HaruKuro, GashaInterface.PlayParam.Stop, -1);
                    audioCallback(GashaInterface.AudioParam.SE_Gasha_010, GashaInterface.PlayParam.Stop, -1);
                    audioCallback(GashaInterface.AudioParam.SE_Gasha_011, GashaInterface.PlayParam.Stop, -1);
                    audioCallback(GashaInterface.AudioParam.VO_Gasha_Kuro02, GashaInterface.PlayParam.Stop, -1);
                    audioCallback(GashaInterface.AudioParam.VO_Gasha_Haru03, GashaInterface.PlayParam.Stop, -1);

                    part3dAnim.gameObject.SetActive(false);
                    partOutCard.gameObject.SetActive(true);
                    this.sceneCallback(GashaInterface.SceneParam.End3DScene);
                    StartCoroutine(OutCardStartWait());

                    // Status changes to PlayOutCardWAIT at once, so this branch cannot fire again.
                    // Update ignores that state until the coroutine switches to PlayOutCard.
                    status = Status.PlayOutCardWAIT;
                }
            }
            else
            if (status == Status.PlayOutCard)
            {
                // Once IsEnd is true, EndScene is raised only once, because status then leaves
                // PlayOutCard.
                if (partOutCard.IsEnd)
                {
                    this.sceneCallback(GashaInterface.SceneParam.EndScene);
                    status = Status.PlayEnd;
                }
            }
            else
            if (status == Status.PlayEnd)
            {
                //コルーチンで待ちが掛かるので大丈夫
            }
        }

        IEnumerator OutCardStartWait()
        {     //最低一フレーム待つ
            // Yielding null resumes on the next frame, which gives the just-activated card object
            // a frame to initialise before Play is called on it.
            yield return null;
            PlayOutCard();
            status = Status.PlayOutCard;
        }

        //---------------------------------------------

        public void SetSceneCallback(GashaInterface.SceneCallback sceneCallback)
        {
            this.sceneCallback = sceneCallback;
        }

        public void SetAudioCallback(GashaInterface.AudioCallback audioCallback)
        {
            this.audioCallback = audioCallback;
            // Both sub-scenes also receive the callback. It must be set before the 3D scene
            // finishes, because Update calls it directly.
            this.part3dAnim.SetAudioCallback(audioCallback);
            this.partOutCard.SetAudioCallback(audioCallback);
        }

        public void RemoveReference()
        {
            partOutCard.Remove();
            sceneCallback = null;

            part3dAnim.SetAudioCallback(null);
            partOutCard.SetAudioCallback(null);
        }


        public void AddQueCard(Sprite card, int rarity)
        {
            // Because this starts as TypeSSR, a rarity outside 1 to 8, such as 0 or 9, is logged
            // as an error and still queued as TypeSSR.
            var convertRarity = GashaOutCardScene.Rarity.TypeSSR;
            switch (rarity)
            {
                case 1:
                case 2:
                    convertRarity = GashaOutCardScene.Rarity.TypeN;
                    Debug.Log(GashaOutCardScene.Rarity.TypeN);
                    break;
                case 3:
                case 4:
                    convertRarity = GashaOutCardScene.Rarity.TypeR;
                    Debug.Log(GashaOutCardScene.Rarity.TypeR);
                    break;
                case 5:
                case 6:
                    convertRarity = GashaOutCardScene.Rarity.TypeSR;
                    Debug.Log(GashaOutCardScene.Rarity.TypeSR);
                    break;
                case 7:
                case 8:
                    convertRarity = GashaOutCardScene.Rarity.TypeSSR;
                    Debug.Log(GashaOutCardScene.Rarity.TypeSSR);
                    break;
                default:
                    Debug.LogError("Rarity out of range : set rarity =" + rarity);
                    break;
            }
            // Keeps the largest enum value queued so far, so the direction table follows that card
            // rather than the last one added.
            maxRarity = (GashaOutCardScene.Rarity)Mathf.Max((int)maxRarity, (int)convertRarity);

            partOutCard.AddCard(convertRarity, card);
        }


        public void Play()
        {
            // Maps the enum to the odd key that GetRarityTable matches against thisRarity. An
            // underlying value of 0 gives key 1, 2 gives 5, and 3 gives 7.
            int rarityValue = ((int)(maxRarity)) * 2 + 1;
            var tableList = gashaAnimSetting.GetRarityTable(rarityValue);
            // Unity's int Random.Range excludes the upper bound, so each index from 0 to Count-1
            // is equally likely. DirectionData's ratio field is not consulted.
            int index = Random.Range(0, tableList.Count);
            directionData = tableList[index];
            Play3DScene();
        }

        public void PlayDebug(GashaAnimSetting.DirectionData directionData)
        {
            // Skips the rarity table and the random choice and plays the given direction directly.
            this.directionData = directionData;
            Play3DScene();
        }

        private void Play3DScene()
        {
            part3dAnim.Play(directionData);
        }

        private void PlayOutCard()
        {
            partOutCard.Play();
        }

        public void UsePush()
        {
            // Pushes go to whichever part is running. During PlayOutCardWAIT and PlayEnd they are
            // dropped.
            if (status == Status.Play3d)
            {
                part3dAnim.UsePush();
                return;
            }

            if (status == Status.PlayOutCard)
            {
                partOutCard.UsePush();
                return;
            }
        }

        public void UseSkip()
        {

        }


        public bool IsStart()
        {
            return true;
        }


        public bool IsEnd()
        {
            return false;
        }
    }
}
