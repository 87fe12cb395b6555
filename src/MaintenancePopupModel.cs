/*
 * Popup model that adds a description string to the base popup model. The copy constructor copies
 * it from another instance, and the other constructor sets it from its argument.
 */
using System;
using System.Collections.Generic;

public class MaintenancePopupModel : PopupModel
{
    public string discription;

    public MaintenancePopupModel(MaintenancePopupModel origin) : base(origin)
    {
        // A null origin still goes through the base constructor; the early return only skips
        // copying the description.
        if (origin == null)
        {
            return;
        }
        discription = origin.discription;
    }
    
    public MaintenancePopupModel(TitleLabel title, string discription, Dictionary<ComponentLabel, Action<PopupController, Payload>> callbacks)
        : base(title, discription, callbacks)
    {
        this.discription = discription;
    }
}
