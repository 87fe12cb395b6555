/*
 * Thin controller for the drop-event top screen: Dispatch forwards the model to Display, which
 * passes it unchanged to the serialized view.
 */
using UnityEngine;
using AW_MasterManager;
using AW_DataClasses;
using QuavoVio;

/// <summary>
/// Drop event top controller.
/// </summary>
public class DropEventTopController : Controller<DropEventTopModel>, IView<DropEventTopModel>
{
	public DropEventTopView view;

	public override void Dispatch(DropEventTopModel data)
	{
		Display(data);
	}

	public void Display(DropEventTopModel data)
	{
		view.Display(data);
	}
}
