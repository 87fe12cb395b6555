/*
 * Scene entry that casts the incoming model to MainCharSelectionModel and passes it to the
 * controller's Dispatch; a null model only logs a warning.
 */
using UnityEngine;

public class MainCharSelectionScene : UIScene {
    public MainCharSelectionController controller;


    public override void Load(IModel data) {
        if(data != null){
            this.controller.Dispatch((MainCharSelectionModel)data);
        }else{
            Debug.LogWarning("[main char selection] Dispatching null model");
        }
    }
}
