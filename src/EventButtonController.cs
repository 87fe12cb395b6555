/*
 * Sets up one event button on the main screen. Init stores the event ids, shows the given sprite
 * and attaches a single click handler chosen by event type. Types 1 and 2 open quest selection
 * with a quest type of 5 or 4, type 3 opens the raid event top and type 4 opens the legion event
 * top; any other type leaves the button without a handler.
 */
using UnityEngine;
using UnityEngine.UI;
using Network;

/// <summary>
///  メイン画面のイベントボタン処理
/// </summary>
public class EventButtonController : MonoBehaviour
{
    /// <summary>
    /// イベント分類マスターID
    /// </summary>
    private int eventTypeMastersId_;
    /// <summary>
    /// イベントマスターID
    /// </summary>
    private int eventMastersId_;
    /// <summary>
    /// クエスト分類  1:ノーマルクエスト  2:強敵クエスト　3:ドロップキャンペーンクエスト　4:超強敵クエスト o(必要であれば)　5:イベントクエスト(ドロップキャンペーンクエストのSピックアップ)
    /// </summary>
    private int questType_ = -1;

    /// <summary>
    /// Inits the specified event type masters identifier.
    /// </summary>
    /// <param name="eventTypeMastersId">Event type masters identifier.</param>
    /// <param name="eventMastersId">Event masters identifier.</param>
    /// <param name="buttonImage">Button image.</param>
    public void Init(int eventTypeMastersId, int eventMastersId, Sprite buttonImage)
    {
        eventTypeMastersId_ = eventTypeMastersId;
        eventMastersId_ = eventMastersId;
        this.gameObject.GetComponent<Image>().sprite = buttonImage;

        Button btn = this.gameObject.GetComponent<Button>();
        // Each Init call adds a listener and removes none, so listeners from earlier calls stay
        // attached. The handlers read the fields when clicked, so they use the ids from the latest
        // Init.
        switch (eventTypeMastersId_)
        {
            case 1:
                questType_ = 5;
                btn.onClick.AddListener(() => OnClickDropPointButton_());
                break;

            case 2:
                questType_ = 4;
                btn.onClick.AddListener(() => OnClickDropPointButton_());
                break;

            // Types 3 and 4 leave questType_ untouched: it stays -1 unless an earlier Init set it.
            case 3:
                btn.onClick.AddListener(() => OnClickRaidButton_());
                break;

            case 4:
                btn.onClick.AddListener(() => OnClickLegionButton_());
                break;
        };

    }
    /// <summary>
    /// Opens the raid event top.
    /// </summary>
	void OnClickRaidButton_()
    {
        // The raid event id is passed in the scene model rather than in a parameter string.
        RaidEventTopModel model = new RaidEventTopModel();
        model.raid_event_id = eventMastersId_;
        UISceneManager.Instance.Transition(UIScene.Id.RaidEventTop, model);
    }

    void OnClickLegionButton_()
    {
        LegionEventTopModel model = new LegionEventTopModel();
        model.legion_event_id = eventMastersId_;
        UISceneManager.Instance.Transition(UIScene.Id.LegionEventTop, model);
    }


    void OnClickDropPointButton_()
    {
        string s1 = "2";
        string s2 = questType_.ToString();
        string s3 = eventMastersId_.ToString();
        // Builds the quest selection parameter "2,questType,eventId", e.g. "2,5,30" for type 1
        // with event master id 30. The leading 2 is constant.
        string s = string.Format("{0},{1},{2}", s1, s2, s3);
        UISceneManager.Instance.Transition(UIScene.Id.MainQuestSelection, null, true, s);
    }
}
