/*
 * Tutorial battle loading scene. Load casts the incoming data to BattleLoadModel and starts the
 * battle load through the controller. On enable, it shows a random tip from the Tips JSON text
 * asset and hides the tutorial top and navigation bars if they are present.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using Tips;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Battle;
using AssetBundles;
using Cutin;

namespace Tutorial
{
    // 戦闘ロード画面のシーンP29_01
    public class TutorialUISceneBattleLoad : TutorialUIScene
    {
        public BattleLoadModel model;

        public TutorialBattleLoadController controller;

        string[] tips;

        public TextAsset Tips;

        public Text TipsText;

        public override void Load(IModel data)
        {
            model = (BattleLoadModel)data;
            controller.BattleStart(model);
        }

        void OnEnable()
        {
            InitTips();
            ShowRandomTip();

            // Each bar is looked up by name under the parent and hidden only if found, so a
            // missing bar is simply skipped.
            Transform topbar = transform.parent.transform.Find("Tutorial Top bar");
            if (topbar != null)
            {
                GameObject topbar_obj = topbar.gameObject;
                if (topbar_obj != null)
                {
                    topbar_obj.SetActive(false);
                }
            }
            Transform navibar = transform.parent.transform.Find("Tutorial Navigation bar");
            if (navibar != null)
            {
                GameObject navibar_obj = navibar.gameObject;
                if (navibar_obj != null)
                {
                    navibar_obj.SetActive(false);
                }
            }
        }

        void ShowRandomTip()
        {
            // Random.Range with ints excludes the maximum, so the index runs from 0 to Length-1;
            // an empty tips list leaves no valid index.
            TipsText.text = GameUtils.NormalizeCarriageReturns(tips[UnityEngine.Random.Range(0, tips.Length)]);
        }

        /// <summary>
        /// Parses only once and caches the result. It expects a JSON object whose "tips" key holds
        /// an array of strings; for example, {"tips":["a","b"]} yields two tips.
        /// </summary>
        void InitTips()
        {
            if (tips != null)
            {
                return;
            }
            var data = FullSerializer.fsJsonParser.Parse(Tips.text);
            var tips_list = new List<string>();

            foreach (FullSerializer.fsData i_data in data.AsDictionary["tips"].AsList)
            {
                tips_list.Add(i_data.AsString);
            }
            tips = tips_list.ToArray();
        }
    }
}
