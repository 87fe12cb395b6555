/*
 * Popup with an editable text field; the payload returned to the clicked button's callback holds
 * the field's current text, and some titles set input type and length limits.
 */
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;

public class PopupInputView : PopupView{

	//********************************
	//view
	public InputField textField;
	public SurrogateToSquare surrogateField;
	//********************************

	protected override PopupModel.Payload getPayload(){
		return new PopupModel.Payload (textField.text);
	}

	public override void Display(PopupModel data){
		switchButton (true);
		//title check
		model = data;
		if(title != null){
			// Indexes mapTitles directly, so a title without an archived sprite throws
			// KeyNotFoundException.
			title.sprite = PopupArchive.Instance.mapTitles[data.title];
		}
		//message check
		if(data.message != null){
			textField.text = data.message;
		}
		if (question != null && data.question != null) {
			question.text = data.question;
		}
		//inpuytField check
		if (data.title == PopupModel.TitleLabel.User_searchById) {
			// These settings are only assigned for the listed titles; others keep whatever the
			// field already has.
			textField.contentType = InputField.ContentType.IntegerNumber;
		}
		if (data.title == PopupModel.TitleLabel.Profile_enter_change_name) {
			textField.characterLimit = 18;
			surrogateField.length = 10;
		} else if (data.title == PopupModel.TitleLabel.Profile_enter_change_selfDesc) {
			textField.characterLimit = 18;
			surrogateField.length = 15;
		}
	}
	public override void CleanText(){
		textField.text = string.Empty;
	}
}
