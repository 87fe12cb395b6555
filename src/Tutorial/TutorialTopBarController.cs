/*
 * Forwards user status data to the top bar view for display.
 */
using UnityEngine;
using Audio;

namespace Tutorial
{
public class TutorialTopBarController : Controller<UserStatusModel>
	{
		public TopBarView view;

		public UserStatusModel model {get;set;}
		void Update()
		{
		}
		
		public override void Dispatch(UserStatusModel data)
		{
			view.Display (data);
		}
	}
}
