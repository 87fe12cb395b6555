/*
 * Runs a present-box sort popup. Dispatch stores the model and turns on the toggle matching its
 * group1 value. OK maps the active toggle's object name to a number from 0 to 5, passes it to the
 * model's OkBt sort callback, and then steps back.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using QuavoVio;

public class PresentSortController : Controller<PopupModel>
{
    public ToggleGroup group;
    public Toggle all, card, item, coin, friendpoint, stone;
    private PopupModel model;

    public override void Dispatch(PopupModel data)
    {
        model = data;
        Init(data.group1);
    }

    public void OnOk()
    {
        // If no toggle is active, no callback runs and the popup still closes.
        Toggle toggle = group.ActiveToggles().FirstOrDefault();
        int num = 0;
        if (toggle != null)
        {
            string name = toggle.name;
            // Matching is by GameObject name, so a toggle whose name is not listed falls into the
            // default case and leaves num at 0.
            switch (name)
            {
                case "ToggleAll":
                    num = 0;
                    break;
                case "ToggleCard":
                    num = 1;
                    break;
                case "ToggleItem":
                    num = 2;
                    break;
                case "ToggleLinkCoin":
                    num = 3;
                    break;
                case "ToggleFriendPoints":
                    num = 4;
                    break;
                case "TogglePaidCoin":
                    num = 5;
                    break;
                default:
                    break;
            }
            // The callback is optional; without an OkBt entry the choice is discarded.
            if (model.sort_callbacks.ContainsKey(PopupModel.ComponentLabel.OkBt))
            {
                model.sort_callbacks[PopupModel.ComponentLabel.OkBt](new PopupModel.Payload(num));
            }
        }
        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
        UISceneManager.Instance.Back(true);
    }

    private void Init(int type)
    {
        // All toggles are cleared first so that only the chosen one ends up on.
        all.isOn = false;
        card.isOn = false;
        item.isOn = false;
        coin.isOn = false;
        friendpoint.isOn = false;
        stone.isOn = false;

        // Uses the same 1–5 numbering as OnOk; any other value turns on the All toggle.
        switch (type)
        {
            case 1:
                card.isOn = true;
                break;
            case 2:
                item.isOn = true;
                break;
            case 3:
                coin.isOn = true;
                break;
            case 4:
                friendpoint.isOn = true;
                break;
            case 5:
                stone.isOn = true;
                break;
            default:
                all.isOn = true;
                break;
        }
    }

    public void OnCancel()
    {
        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotCancelButton();
        UISceneManager.Instance.Back(true);
    }
}
