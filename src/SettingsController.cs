/*
 * Drives the settings screen: on enable it fills SettingsView from the stored settings, and its
 * button handlers save, discard or reset what the view shows. OK copies the view into
 * UserLoginManager's setting, applies the graphic quality, saves, sets the notification tag and
 * reschedules the stamina recovery notifications. Cancel and default both confirm through a
 * question popup and re-apply the view's audio volumes, because slider and mute changes are
 * already audible. popDialogFlag records that such a confirmation was opened, and when it is set,
 * the completion popup's OK calls Back a second time.
 */
using System;
using System.Collections.Generic;
using Audio;
using UnityEngine;
using UnityEngine.UI;

public class SettingsController : Controller<IModel> {
    public SettingsView view;

    private SystemSeAudioHandler systemSeAudioHandler_;

    /// <summary>
    /// Set by cancel-with-changes and by default; cleared only in OnEnable.
    /// </summary>
    private bool popDialogFlag = false;

    /// <summary>
    /// The incoming model is ignored; the screen fills itself from stored settings in OnEnable
    /// instead.
    /// </summary>
    public override void Dispatch(IModel data) {
    }

    private void OnEnable() {
        systemSeAudioHandler_ = SystemSeAudioHandler.Instance;

        // Clone reads PlayerPrefs, so the view shows the last saved values, not unsaved edits on
        // the in-memory setting object.
        SettingModelData settings = UserLoginManager.Instance.setting.Clone();
        view.setView(settings);
        popDialogFlag = false;
    }

    public void OnOkAction() {
        SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();

        SettingModelData newData = view.getView();
        UserLoginManager.Instance.setting = newData;
        QualitySettingController.ChangeQuality(UserLoginManager.Instance.setting.GraphicMode);
        // Saved after the assignment so PlayerPrefs matches the object now held by
        // UserLoginManager.
        UserLoginManager.Instance.setting.Save();
        
        // set送客通知設定
        GrowthbeatManager.SetTag (GrowthbeatManager.Tag.NotificationReceiveSetting,
            newData.EventNotice == 1 ? "true" : "false");
        
        //　体力回復の通知をOFFにする。
        LocalNotificationManager.Cancel(LocalNotificationManager.NOTIFICATION_ID.RECOVER_AE);
        // The pending notification was cancelled just above, so turning this notice off, or having
        // no rest time left, leaves none scheduled.
        if (SettingModelData.Is(newData.AeNotice)) //　体力回復の通知をONにする
        {
            int AETime = UserStatusManager.Instance.UserStatusModel.RestStaminaTime;
            Debug.Log ("AETime = " + AETime);
            // A rest time of 0 or less means there is nothing to wait for; a positive value such
            // as 300 is passed straight through as the schedule time.
            if (AETime > 0) {
                // 最大の時刻でなければ、通知を設定する
                LocalNotificationManager.CreateScheduledNotification(AETime,
                    LocalNotificationManager.NOTIFICATION_ID.RECOVER_AE);
            }
        }

        // BP回復の通知をOFFにする。
        LocalNotificationManager.Cancel(LocalNotificationManager.NOTIFICATION_ID.RECOVER_BE);
        // Same cancel-then-reschedule pattern as above, using the battle stamina rest time and the
        // RECOVER_BE id.
        if (SettingModelData.Is(newData.BeNotice)) //　BP回復の通知をONにする
        {
            int BETime = UserStatusManager.Instance.UserStatusModel.RestBattleStaminaTime;
            Debug.Log ("BETime = " + BETime);
            if (BETime > 0) {
                // 最大の時刻でなければ、通知を設定する
                LocalNotificationManager.CreateScheduledNotification(BETime,
                    LocalNotificationManager.NOTIFICATION_ID.RECOVER_BE);
            }

        }

        string subTitle = "設定の変更を完了しました。";
        string cmnt = string.Empty;
        UISceneManager.Instance.Transition(UIScene.Id.PopupMessage,
            new PopupModel(PopupModel.TitleLabel.情報, subTitle, cmnt,
                new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>> {
                    { PopupModel.ComponentLabel.OkBt, (_, __) => { 
                        UISceneManager.Instance.Back(true);
                        // The first Back closes the completion popup; the second runs only after a
                        // confirmation dialog was opened earlier in this session.
                        if(this.popDialogFlag) { UISceneManager.Instance.Back(true); }
                    } }
                })
        );
    }

    public void OnClickCancelButton() {
        SettingModelData currentSetting = view.getView();

        // Compares the saved settings with the view; when nothing differs, the screen closes at
        // once with the cancel sound and no confirmation.
        if (!UserLoginManager.Instance.setting.IsChangeSettings(currentSetting)) {
            this.systemSeAudioHandler_.PlaySystemSeOneshotCancelButton();
            UISceneManager.Instance.Back(true);
        } else {
            popDialogFlag = true;

            // The checkpoint is set before the question popup and cleared only in its OK handler,
            // just before backing out.
            UISceneManager.Instance.SetCheckpoint();

            const string subTitle = "変更した設定内容が破棄されます。";
            const string cmnt = "よろしいですか？";
            UISceneManager.Instance.Transition(UIScene.Id.PopupMessageQuestion,
                new PopupModel(PopupModel.TitleLabel.情報, subTitle, cmnt,
                    new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>> {
                        { PopupModel.ComponentLabel.OkBt, (_, __) => {
                            UISceneManager.Instance.ClearCheckpoint();
                            UISceneManager.Instance.Back(true);
                        }},
                        { PopupModel.ComponentLabel.CancelBt, (_, __) => {
                            UISceneManager.Instance.Back(true);
                            // When the user keeps editing, the previewed volumes are set back to
                            // the view's values captured before the popup opened.
                            view.AudioReSetting(currentSetting);
                        }}
                    })
            );
            // Also applied right after the popup is opened, using the same captured values.
            view.AudioReSetting(currentSetting);
        }
    }

    public void OnDefaultAction() {
      // Captured before the dialog so that cancelling restores the volumes that were showing, not
      // the defaults.
      SettingModelData nowSettingData = view.getView();

      UISceneManager.Instance.SetCheckpoint();
      this.popDialogFlag = true;

      DefaultDialog(
          () =>
          {
              // A fresh instance reset to defaults is pushed into the view, then after Back the
              // audio preview is re-applied from the view, which now holds those defaults.
              SettingModelData settings = new SettingModelData();
              settings.Reset();
              view.setView(settings);

              UISceneManager.Instance.Back(true);
              view.AudioReSetting(view.getView());
          },
          () =>
          {
              UISceneManager.Instance.Back(true);
              view.AudioReSetting(nowSettingData);
          });
    }

    /// <summary>
    /// Maps the popup's OK to defaultAction and its Cancel to cancelAction; it never calls Back
    /// itself, so each action has to do so.
    /// </summary>
    private void DefaultDialog(Action defaultAction, Action cancelAction)
    {
      SettingModelData currentSetting = view.getView();

      const string subTitle = "初期状態に戻りますが";
      const string cmnt = "よろしいですか？";
      UISceneManager.Instance.Transition(UIScene.Id.PopupMessageQuestion,
          new PopupModel(PopupModel.TitleLabel.情報, subTitle, cmnt,
              new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>> {
                  { PopupModel.ComponentLabel.OkBt, (_, __) =>
                  {
                    defaultAction.Invoke();
                  } },
                  { PopupModel.ComponentLabel.CancelBt, (_, __) =>
                  {
                    cancelAction.Invoke();
                  }}
              })
      );
      // Re-applies the volumes from the view as it was when the popup opened.
      view.AudioReSetting(currentSetting);
    }
}
