/*
 * Stores the dispatched event model and hands it straight to the view for display.
 */
using UnityEngine;

public class EventController : Controller<EventModel> {
	private EventModel model;
	public EventView view;

	public override void Dispatch(EventModel data)
	{
		this.model = data;

		view.Display (this.model);
	}

}
