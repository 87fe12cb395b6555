/*
 * Represents one cell of CardsGrid. It passes taps to the parent grid, keeps a selection flag that
 * a frame shows, and switches the Main and Sub overlays, a number badge, a sort value label and a
 * gray tint. The parent is looked up in Start, so Tap relies on Start having already run. The
 * selection state is held only in selected and changes only through ToggleSelectionFrame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

public class GridCard : CardView {
    CardsGrid parent;
    bool selected;

    public GameObject selectionFrame;

	public GameObject Main;
	public GameObject Sub;

	public GameObject Num;
	public Image NumImage;
    public List<Sprite> NumSprite;

    public Color unselectable;
	int number;
    public bool Selected {get{return selected;}}
    public int Number { get { return number; } }

    public GameObject sortParam;  
    public Text sortParamText;  

	void Start () {
		parent = this.GetComponentInParent<CardsGrid>();
	}

	/// <summary>
	/// The frame toggles only when the parent accepts the tap, which it does for cards that are not
	/// grayed.
	/// </summary>
	public void Tap(){
		if(parent.CardSelected(this)){
			ToggleSelectionFrame();//trueなら選択
		}
	}

    /// <summary>
    /// This flips the state instead of setting it, so two calls restore the original frame;
    /// CardsGrid.SelectGridModel also calls it directly.
    /// </summary>
    public void ToggleSelectionFrame() {
		selected = !selected;
		selectionFrame.SetActive(selected);
	}

	public void SetMain() {
		if(this.Sub!=null) Sub.SetActive(false);	
		if(this.Main!=null) Main.SetActive(true);
	}
	public void SetSub() {
		if(this.Main!=null) Main.SetActive(false);
		if(this.Sub!=null) Sub.SetActive(true);
	}
	/// <summary>
	/// A number from 1 to NumSprite.Count picks sprite i-1, so 3 shows NumSprite[2]. Any other
	/// value keeps the previous sprite but still shows the badge and stores the number. If Num is
	/// missing, the whole call does nothing, and the number is not stored either.
	/// </summary>
	public void SetNum(int i) {
		if(this.Num == null) return;
		Num.SetActive(true);
		Sprite s = null;
        if (i > 0 && i <= NumSprite.Count) {
            s = NumSprite[i - 1];
			NumImage.sprite = s;
		}
		number = i;
	}
	public void UnsetNum() {
		Num.SetActive(false);
	}

    /// <summary>
    /// The value is shown only for sort types that CheckSortParamType_ accepts; for the other types
    /// the label is hidden.
    /// </summary>
    public void SetSortParam(int value, Utils.CARD_SORT_TYPE sortType) {
        if (sortParam == null) {
            return;
        }
        if (!CheckSortParamType_(sortType)) {
            sortParam.SetActive(false);
            return;
        }
        sortParam.SetActive(true);
        sortParamText.text = value.ToString();
    }

    //直接表示したいものをセット
    public void SetParamText(int value) {
        sortParam.SetActive(true);
        sortParamText.text = value.ToString();
    }

    /// <summary>
    /// An empty string hides the label and any other text shows it.
    /// </summary>
    public void SetParamText(string valueText) {
        sortParamText.text = valueText;
        if (valueText == string.Empty) {
            sortParam.gameObject.SetActive(false);
        } else {
            sortParam.gameObject.SetActive(true);
        }
    }

    public void UnsetSortParam() {
        sortParam.SetActive(false); 
    }

    /// <summary>
    /// Returns false for NONE, OBTAIN and RARIY and true for the listed stat types. A type with no
    /// case keeps the initial true.
    /// </summary>
    private bool CheckSortParamType_(Utils.CARD_SORT_TYPE sortType) {
        bool ret = true;
        switch (sortType) {
            case Utils.CARD_SORT_TYPE.NONE:
                ret = false;
                break;
            case Utils.CARD_SORT_TYPE.OBTAIN:
                ret = false;
                break;
            case Utils.CARD_SORT_TYPE.RARIY:
                ret = false;
                break;
            case Utils.CARD_SORT_TYPE.LEVEL:
                ret = true;
                break;
            case Utils.CARD_SORT_TYPE.HP:
                ret = true;
                break;
            case Utils.CARD_SORT_TYPE.ATTACK:
                ret = true;
                break;
            case Utils.CARD_SORT_TYPE.DEFENCE:
                ret = true;
                break;
            case Utils.CARD_SORT_TYPE.AGILITY:
                ret = true;
                break;
            case Utils.CARD_SORT_TYPE.FRIENDSHIP_POINT:
                ret = true;
                break;
        }
        return ret;

    }
	public void Unset() {
		if(Main!=null) Main.SetActive(false);
		if(Sub!=null) Sub.SetActive(false);
	}

	/// <summary>
	/// Tints the portrait and both overlays with unselectable. Nothing in this class sets the
	/// colour back.
	/// </summary>
	public void GrayOut(){
		this.Portrait.color = unselectable;
		if(Sub!=null) Sub.GetComponent<Image>().color = unselectable;
		if(Main!=null) Main.GetComponent<Image>().color = unselectable;
	}
}
