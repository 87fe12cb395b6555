/*
 * Runs a preview of gasha motions: two sliders choose a rarity and one entry of its direction
 * table, and the play button sends that entry to activeModel. Every frame the skill camera copies
 * the model's camera transform. While the model reports an animation, the controls and main camera
 * are hidden in favor of the skill camera, and a new touch stops the motion. Otherwise the
 * controls and main camera come back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Gasha
{
    public class SceneManager : MonoBehaviour
    {

        /// <summary>
        /// メインカメラ
        /// </summary>
        public Camera MainCamera;
        /// <summary>
        /// 演出時カメラ
        /// </summary>
        public Camera SkillCamera;
        /// <summary>
        /// レアリティ
        /// </summary>
        public SliderText raritySlider;
        /// <summary>
        /// テーブル
        /// </summary>
        public SliderText tableSlider;
        // レアリティナンバー
        public Slider rarityNumber;
        // テーブルナンバー
        public Slider tableNumber;
        public Transform playButton;

        // アクティブモデル
        public CharaActor activeModel;

        public GashaAnimSetting animSetting;

        // Use this for initialization
        void Awake()
        {

        }

        // Use this for initialization
        void Start()
        {
            // Start calls ChangeMaxValue(3) on the rarity slider, then OnChangeRarity to fit the
            // table slider to the current rarity.
            raritySlider.ChangeMaxValue(3);
            OnChangeRarity();
        }

        // Update is called once per frame
        void Update()
        {
            if (activeModel != null)
            {
                SkillCamera.transform.position = activeModel.GetCameraTransform().position;
                SkillCamera.transform.rotation = activeModel.GetCameraTransform().rotation;
                if (activeModel.IsAnimation())
                {
                    raritySlider.gameObject.SetActive(false);
                    tableNumber.gameObject.SetActive(false);
                    playButton.gameObject.SetActive(false);
                    MainCamera.gameObject.SetActive(false);
                    SkillCamera.gameObject.SetActive(true);
                    Transform camTarget = activeModel.GetCameraTransform();
                    // クリックとか画面遷移系のボタンを押したら
                    if(Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        // A touch that begins this frame stops the motion. The controls return on
                        // a later frame, once IsAnimation reports false.
                        activeModel.StopMotion();
                    }
                }
                else
                {
                    raritySlider.gameObject.SetActive(true);
                    tableNumber.gameObject.SetActive(true);
                    playButton.gameObject.SetActive(true);
                    MainCamera.gameObject.SetActive(true);
                    SkillCamera.gameObject.SetActive(false);
                }
            }
        }
        /// <summary>
        /// レアリティが変更された時
        /// </summary>
        public void OnChangeRarity()
        {
            // The rarity slider value is truncated to int and matched against thisRarity. The
            // table slider's maximum becomes the count minus 1, so with 3 directions its values 0
            // to 2 are exactly the valid indices of directionTable.
            var rarityData = animSetting.rarityList.Find(data => data.thisRarity == (int)rarityNumber.value);
            // 初期位置パターン
            int num = rarityData.directionTable.Count;
            tableSlider.ChangeMaxValue(num - 1);
        }
        /// <summary>
        /// プレイボタンを押された時
        /// </summary>
        public void OnPlayAnim()
        {
            // Repeats the same rarity lookup and uses the truncated table slider value as the
            // index into directionTable.
            var rarityData = animSetting.rarityList.Find(data => data.thisRarity == (int)rarityNumber.value);
            GashaAnimSetting.DirectionData animData =
                rarityData.directionTable[(int)tableNumber.value];
            activeModel.PlayMotion(animData);
        }
    }
}
