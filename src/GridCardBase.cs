using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using AssetBundles;

// One card of a grid of T: shows the model's picture, reports taps and long taps with the model,
// and can be greyed out (not tappable), marked as chosen, and show one parameter value.
public class GridCardBase<T> : MonoBehaviour
{
    public class CardEvent : UnityEvent<T> { }

    public Image Portrait;
    public Text paramText;
    public GameObject paramObj;
    public Image SelectFrame;
    public Button Trigger;

    public CardEvent OnTap = new CardEvent();
    public CardEvent OnLongTap = new CardEvent();

    protected T model;

    public T GetModel()
    {
        return model;
    }

    // Keeps the model, shows the card unselected and loads its picture.
    public virtual void Display(T data)
    {
        model = data;
        if (SelectFrame != null && SelectFrame.gameObject != gameObject)
        {
            SelectFrame.gameObject.SetActive(false);
        }
        Utility.BundleList list;
        string path = PortraitPath(data, out list);
        if (string.IsNullOrEmpty(path))
        {
            return;
        }
        var loader = new ChildrenAssetLoader();
        loader.parentName = Utility.GetBundleName(list);
        loader.childrenName = path;
        loader.LoadCompCallbackSprite = (sprite) =>
        {
            if (sprite && Portrait != null)
            {
                Portrait.sprite = sprite;
            }
        };
        AssetBundleManager.Instance.LoadAssetStorage(loader);
    }

    // The picture of a model and the bundle it is in; none by default.
    protected virtual string PortraitPath(T data, out Utility.BundleList list)
    {
        list = Utility.BundleList.Cards;
        return string.Empty;
    }

    // Called by the card's button.
    public void Tap()
    {
        OnTap.Invoke(model);
    }

    // Called by the card's long-tap detector.
    public void LongTap()
    {
        OnLongTap.Invoke(model);
    }

    // Greyed out: the card no longer takes taps.
    public void SetGray()
    {
        if (Trigger != null)
        {
            Trigger.interactable = false;
        }
    }

    // Marked as chosen: the selection frame shows.
    public void SetTop()
    {
        if (SelectFrame != null)
        {
            SelectFrame.gameObject.SetActive(true);
        }
    }

    // Toggles the selection frame (never the card's own object).
    public void ChangeSelected()
    {
        if (SelectFrame != null && SelectFrame.gameObject != gameObject)
        {
            SelectFrame.gameObject.SetActive(!SelectFrame.gameObject.activeSelf);
        }
    }

    public void SetParamString(string value, bool show)
    {
        if (paramText != null)
        {
            paramText.text = value;
        }
        if (paramObj != null)
        {
            paramObj.SetActive(show);
        }
    }
}
