/*
 * Controller for the tutorial quest confirmation screen. Dispatch stores the model, shows the
 * tutorial deck name, has the view render the quest and shows the guide popup. Starting the quest
 * sets the step to TS_MISSION_SELECT_1_06 and moves to the battle load scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Audio;
using UnityEngine.Events;

namespace Tutorial
{
public class TutorialQuestConfirmationController : Controller<QuestConfirmationModel>
{
	public bool activated;
	public bool load_once;
	public QuestConfirmationModel model;
	public TutorialQuestConfirmationView view;
	/// <summary>
	/// Scenario names are cleared to empty every time the object is enabled.
	/// </summary>
	public string opening_scenario_name = string.Empty;
	public string ending_scenario_name = string.Empty;

	[System.Serializable]
	public class OnProcessEvent : UnityEvent<float> {}

	private int selectedDeck;

	public Text DeckName;
	public Text DeckNumber;
	public Button StartBattleButton;
	
	public OnProcessEvent OnProcess;
	public UnityEvent OnNavigate;

	public GameObject tutorial_mission_select_1_06;

	void OnEnable()
	{
		opening_scenario_name = string.Empty;
		ending_scenario_name = string.Empty;
	}

	/// <summary>
	/// A non-QuestConfirmationModel argument throws in the cast inside
	/// TutorialUISceneQuestConfirmation.Load before this is reached.
	/// </summary>
	public override void Dispatch(QuestConfirmationModel data)
	{
		model = data;

		// The deck name comes from the tutorial data, not from the model.
		DeckName.text = TutorialBootManager.Instance.tutorial_data.deck_name;
		this.view.Display(data);

		// The guide popup is turned on after the view has drawn, on every dispatch.
		tutorial_mission_select_1_06.SetActive(true);
	}

	public void Dispatch(UserEnhancedArmorModel data)
	{

	}

	void Awake()
	{
	}

	public void OnClickAbilityButton()
	{

	}

	public void OnClickLeftArrow()
	{

	}

	public void OnClickRightArrow()
	{

	}

	void ChangeDeck()
	{

	}

	/// <summary>
	/// Moves to battle loading with no model argument.
	/// </summary>
	public void OnClickStartQuest()
	{
		TutorialBootManager.Instance.SetTutorialStep( TutorialBootManager.TutorialStep.TS_MISSION_SELECT_1_06 );
		TutorialUISceneManager.instance.LocalTransition(TutorialUIScene.Id.BattleLoad);
	}
}
}
