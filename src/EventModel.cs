/*
 * Holds an event's title and description; the copy constructor clones both, and the parameterless
 * one fills placeholder text.
 */
using UnityEngine;
using QuavoVio;
using AW_MasterManager;

public class EventModel : Model {
	public string title;
	public string description;

	public EventModel(EventModel origin)
		: base(origin)
	{
		if(origin == null ) return;
		title = origin.title;
		description = origin.description;
	}

	public EventModel()
	{
		title = "Test title";
		description = "Test description";
	}

}
