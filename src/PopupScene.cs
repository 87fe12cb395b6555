/*
 * Forwards loaded popup data to its attached popup controller.
 */
using UnityEngine;

public class PopupScene : UIScene{
	//********************************
	//load
	public override void Load(IModel data){
		// Non-PopupModel data makes this cast throw.
		GetComponent< Controller<PopupModel> >().Dispatch( (PopupModel)data );
	}
	//********************************
}
