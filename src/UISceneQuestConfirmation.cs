/*
 * Hosts the quest confirmation scene: it fetches the screen's data through QuestConfirmationModel,
 * hands the model to its controller, and clears the data_cookie object left by
 * QuestConfirmationView whenever it is enabled. RequestScene must run before Load, since Load
 * casts the existing model and does not create one.
 */
using UnityEngine;
using QuavoVio;
using System;

/// <summary>
/// UIWindowArrangemetnの小窓に配置するシーンの実装
/// </summary>
public class UISceneQuestConfirmation : UIScene
{
    public QuestConfirmationController controller;
    private void OnEnable()
    {
        //ノートでデータを受け取ったクッキーをここで破棄
        GameObject valueContainer = GameObject.Find("data_cookie");

        if (valueContainer != null)
        {
            Destroy(valueContainer);
        }
    }

    /// <summary>
    /// データを指定
    /// </summary>
    /// <param name="data">データ</param>
    public override void Load(IModel data)
    {
        QuestConfirmationModel dataModel = data as QuestConfirmationModel;
        if (dataModel != null)
        {
            ((QuestConfirmationModel)model).selectedChapterModel = dataModel.selectedChapterModel;
            ((QuestConfirmationModel)model).friend_model = dataModel.friend_model;
        }
        controller.Dispatch((QuestConfirmationModel)model);
    }

    /// <summary>
    /// APIをたたいてデータ取得.
    /// </summary>
    /// <param name="data"></param>
    public override void RequestScene(IModel data)
    {
        if (model == null)
        {
            model = new QuestConfirmationModel();
        }

        QuestConfirmationModel dataModel = data as QuestConfirmationModel;
        if (dataModel != null)
        {
            ((QuestConfirmationModel)model).selectedChapterModel = dataModel.selectedChapterModel;
            ((QuestConfirmationModel)model).friend_model = dataModel.friend_model;
        }

        // When coming back from party formation, the chosen deck number overrides the server's
        // selected deck once ApiRequest runs.
        PartyFormationMainModel partyFormationModel = data as PartyFormationMainModel;

        if (partyFormationModel != null)
        {
            ((QuestConfirmationModel)model).partyFormationSelectDeckNo = partyFormationModel.select_deck_no;
        }

        //APIから取得した情報をModelに保存
        UISceneManager.Instance.StartCoroutine(model.ApiRequest(new Action(OnLoadComplete)));
    }
}
