/*
 * Base component for tutorial screens that subclasses extend by overriding Load, RequestScene,
 * OnBack and BeforeTransition. The load-complete flag gets set either by RequestScene or
 * OnLoadComplete. OnLoadComplete then reads the error code in resultModel, which must be assigned
 * beforehand for any error handling to happen. A nonzero code does not open a popup at once: it
 * registers a one-shot listener on the tutorial manager's OnTransitionEnd, so the popup appears
 * only after the current transition finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Tutorial
{
    public class TutorialUIScene : MonoBehaviour
    {
        [Serializable]
        public enum Id
        {
            Scenario = 67,
            Main = 0,
            PartyFormation = 10,
            Fusion = 23,
            FusionSelectBase = 32,
            AddArmor = 8,
            AddArmorMake = 43,
            AddArmorMakePopup = 55,
            AddArmorPopup = 58,
            PartyFormationMain = 11,
            MainCharSelection = 4,
            AddArmorSelect = 106,
            MainQuestSelection = 1,
            FriendSelect = 25,
            QuestConfirmation = 3,
            Gacha = 15,
            GachaResult = 112,
            GachaResult10 = 113,
            FusionProduction = 114,
            FusionSelectMaterial = 118,
            Connect = 117,
            PopupMessage = 50,
            Maintenance = 46,
            GachaProduction = 111,
            BattleLoad = 124,
            MainLoad = 134,
            PopupInput = 52,
            // Further names the callers use for the screens above.
            ErrorPopup = PopupMessage, TUT_POPUP_VIEW = PopupMessage,
            MaintenancePopup = Maintenance, MainMaintenance = Maintenance, TUT_MaintenancePopup = Maintenance,
        }

        public string ID = string.Empty;
        /// <summary>
        /// Read by OnLoadComplete and both callbacks; while it is null, load completion skips all
        /// error handling.
        /// </summary>
        protected Model resultModel;
        public Model model;
        public bool is_connect_error;

        public bool Overlay;

        public TutorialUIScene.Id id;

        public UnityEvent onBeforeTransitionComplete;


        #region overrideable methods
        public virtual void Load(IModel data)
        {
        }

        private bool loadCompleteFlag;

        public bool LoadCompleteFlag
        {
            get { return this.loadCompleteFlag; }
            set { this.loadCompleteFlag = value; }
        }

        /// <summary>
        /// Overrides that skip this base call never raise onBeforeTransitionComplete.
        /// </summary>
        public virtual void BeforeTransition()
        {
            onBeforeTransitionComplete.Invoke();
        }

        public virtual void OnBack(IModel data)
        {
            
        }

        /// <summary>
        /// The base version makes no request and reports the scene as loaded immediately.
        /// </summary>
        public virtual void RequestScene(IModel data)
        {
            LoadCompleteFlag = true;
        }

        public virtual void OnLoadComplete()
        {
            // Set before the checks, so a failed load still counts as complete.
            LoadCompleteFlag = true;
            if (resultModel == null)
            {
                return;
            }

            // Code 99 is tested before the general nonzero case; otherwise it would show the
            // generic error popup instead of maintenance.
            if (resultModel.err == 99)
            {
                is_connect_error= true;
                TutorialUISceneManager.Instance.OnTransitionEnd.AddListener(CallBackMaintenance);
                return;
            }

            if (resultModel.err != 0)
            {
                is_connect_error = true;
                TutorialUISceneManager.Instance.OnTransitionEnd.AddListener(CallBackError);
                return;
            }
        }

        public void CallBackError(TutorialUIScene s)
        {
            // Removing itself first makes each registration fire once; the scene argument is not
            // used.
            TutorialUISceneManager.Instance.OnTransitionEnd.RemoveListener(CallBackError);
            //show message
            TutorialUISceneManager uiSceneManager = TutorialUISceneManager.Instance;
            // The error code both selects the format string and fills it, e.g. err 3 formats
            // CONNECT_ERROR_STRING[3] with 3.
            string message = string.Format(AW_GameDefine.GameDefine.CONNECT_ERROR_STRING[resultModel.err], resultModel.err);
            Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>> actions = new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>();
            // The OK button gets a handler that does nothing.
            actions.Add(PopupModel.ComponentLabel.OkBt, (controller, payload) =>
            {
            });

            PopupModel model = new PopupModel(PopupModel.TitleLabel.ConnectingErrorData, message, string.Empty, actions);

            uiSceneManager.LocalTransition(Id.PopupMessage, model, true);
        }

        public void CallBackMaintenance(TutorialUIScene s)
        {

            // Same one-shot removal as CallBackError; the message text comes from APIManager
            // rather than resultModel.
            TutorialUISceneManager.Instance.OnTransitionEnd.RemoveListener(CallBackMaintenance);
            //show message
            UISceneManager uiSceneManager = UISceneManager.Instance;

            Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>> actions = new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>();
            actions.Add(PopupModel.ComponentLabel.CloseBt, (controller, payload) =>
            {

            });


            MaintenancePopupModel model = new MaintenancePopupModel(
                PopupModel.TitleLabel.MaintenanceData,
                QuavoVio.APIManager.Instance.MaintenanceMsg,
                actions);

            // Unlike CallBackError, this goes through UISceneManager and the UIScene.Id enum, not
            // the tutorial manager.
            uiSceneManager.LocalTransition(UIScene.Id.Maintenance, model, true, string.Empty);
        }

        #endregion
    }
}
