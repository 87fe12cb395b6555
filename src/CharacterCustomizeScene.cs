/*
 * UI scene for character customizing. Load passes the incoming model to the controller and adds
 * the tutorial popup while the tutorial flag is 0. The back button plays the cancel sound and then
 * defers to the controller.
 */
using UnityEngine;

public class CharacterCustomizeScene : UIScene
{
    public CharacterCustomizeController controller;
	public PopupView tutorial_prefab;

    public override void Load(IModel data)
    {
        this.controller.Dispatch(data as CharacterCustomizeModel);

        if (UserLoginManager.Instance.TutorialCharacterCustomize == 0)
        {
            PopupView popup = Utils.Clone<PopupView>(tutorial_prefab, transform);
        }
    }

    public void RequestScene()
    {
        // The flag is cleared and set again right away, because nothing has to load first.
        LoadCompleteFlag = false;
        OnLoadComplete();
    }

    public void OnLoadComplete()
    {
        LoadCompleteFlag = true;
    }

    public void OnBack()
    {
        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotCancelButton();
        controller.OnBack();
    }
}
