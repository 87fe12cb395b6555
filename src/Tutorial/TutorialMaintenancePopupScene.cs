/*
 * Forwards the popup model it is given to the MaintenancePopupModel controller on its own object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Tutorial
{
		public class TutorialMaintenancePopupScene : TutorialUIScene
		{
				public override void Load (IModel data)
				{
						this.GetComponent<Controller<MaintenancePopupModel>> ().Dispatch ((MaintenancePopupModel)data);
				}
		}
}
