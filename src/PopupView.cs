/*
 * Base popup view. Display sets the title sprite, shows or hides the message and question, and
 * opens a web view when a URL is given; a click disables the buttons and runs the model's callback
 * for that label with the controller and a payload. Subclasses override Display, getPayload and
 * CleanText to add an input field.
 */
using AssetBundles;
using UnityEngine;
using UnityEngine.UI;

public class PopupView : MonoBehaviour, IView< PopupModel >
{
    //********************************
    //container
    public GameObject buttonsContainer;
    //********************************
    //template
    public RectTransform UniWebRect;
    public Image title; 	public Text message;   public Text question;
    //********************************
    //model
    protected PopupModel model;
    private PopupController controller;
    //********************************
    //api
    public Sprite tokusyo_titie;
    public Sprite shikin_titie;
    public Sprite GenericError;
    public Sprite BuyResult;
    private UniWebViewManager.UniWebViewHelper webView;
    //********************************

    internal void DisableInput() {
        this.buttonsContainer.SetActive(false);
    }

    internal void EnableInput() {
        this.buttonsContainer.SetActive(true);
	}

	public virtual void CleanText() {
		
	}

	bool show;
    public virtual void Display( PopupModel data )
    {
        switchButton(true);
        //title check
        this.model = data;
        if( this.title != null ) {
            // Disclaimer titles always use this view's sprites; error and purchase-result titles
            // do so only when a sprite is assigned, else they fall to the archive. None or an
            // unarchived title keeps the current sprite.
            if (data.title == PopupModel.TitleLabel.Shop_disclaimer_01) {
                this.title.sprite = this.shikin_titie;
            } else if (data.title == PopupModel.TitleLabel.Shop_disclaimer_02) {
                this.title.sprite = this.tokusyo_titie;
            } else if (data.title == PopupModel.TitleLabel.GenericError && this.GenericError != null) {
                this.title.sprite = this.GenericError;
            } else if (data.title == PopupModel.TitleLabel.Shop_buy_BP_confirm_confirmed && this.BuyResult != null) {
                this.title.sprite = this.BuyResult;
            } else if (data.title != PopupModel.TitleLabel.None
                       && PopupArchive.Instance.mapTitles.ContainsKey(data.title)) {
                this.title.sprite = PopupArchive.Instance.mapTitles[data.title];
            }
        }
        //message check
        if( this.message != null ) {
            // Compared with string.Empty rather than IsNullOrEmpty, so a null message still
            // enables the text, with no content.
            if( data.message != string.Empty) {
                this.message.enabled = true;
                this.message.text = data.message;
            }
            else {
                this.message.enabled = false;
            }
        }
        if ( this.question != null ) {
            if( data.question != string.Empty) {
                this.question.enabled = true;
                this.question.text = data.question;
            }
            else {
                this.question.enabled = false;
            }
        }
		if (!string.IsNullOrEmpty(data.url) && this.UniWebRect != null) {
			// Kept so ResetUniView, which PopupController calls from OnDisable, can close it.
			this.webView = UniWebViewManager.OpenUrl(data.url, this.UniWebRect);
		}
    }

    public void Click(PopupModel.ComponentLabel lbl)
    {
        Debug.Log("click");
        // Buttons go non-interactable before the callback runs and are set interactable again by a
        // later Display.
        this.switchButton(false);
        // getPayload is virtual, so input subclasses return the entered text here.
        model.callbacks[lbl]( this.getController() , this.getPayload() );
    }

    private PopupController getController()
    {
        // Fetches the PopupController on this GameObject once and caches it; when none exists the
        // lookup repeats on each call.
        if (this.controller == null) {
            return this.controller = this.GetComponent< PopupController >();
        }
        return this.controller;
    }

    private void AdjustTextSize_(Text text)
    {
        if (text == null) return;
        text.rectTransform.sizeDelta = new Vector2(text.preferredWidth, text.preferredHeight);
    }

    protected virtual PopupModel.Payload getPayload()
    {
        return new PopupModel.Payload();
    }

    public virtual void ResetUniView()
    {
        if (webView != null) {
            this.webView.Close();
            this.webView = null;
        }
    }

    protected void switchButton(bool flg)
    {
        // Without an argument this finds only active children, so buttons under an inactive object
        // keep their state.
        Button[] buttons = GetComponentsInChildren<Button>();
        if (buttons != null) {
            foreach (Button button in buttons) {
                button.interactable = flg;
            }
        }
    }
}
