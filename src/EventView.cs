/*
 * Copies an EventModel's title and description into the two bound Text components, which must both
 * be assigned.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using DG.Tweening;

public class EventView : UIScene, IView<EventModel> {

	public Text title;
	public Text description;

	public void Display(EventModel data)
	{
		title.text = data.title;
		description.text = data.description;
	}

}
