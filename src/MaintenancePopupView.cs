/*
 * Shows the maintenance description and turns on vertical scrolling only when the text's preferred
 * height is greater than the container's height. It then lets the base popup finish displaying.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaintenancePopupView : PopupView
{
	public GameObject go;
	public Text Discription;

	public void Display(MaintenancePopupModel data)
	{
        model = data;
        Discription.text = data.discription;
		float tempSize   = go.GetComponent<RectTransform>().sizeDelta.y;
		float textSize   = Discription.preferredHeight;
		if( tempSize < textSize ){
		    go.GetComponent<ScrollRect>().vertical = true;
		}else{
		    go.GetComponent<ScrollRect>().vertical = false;
		}
		base.Display(data);
    }
}
