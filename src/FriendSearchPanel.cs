/*
 * Search dialog that reads a numeric user id. If the id is the player's own, it shows an error
 * view instead of searching. Otherwise it starts the transition to the search result scene, hides
 * itself at once, and destroys itself when that transition ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendSearchPanel : MonoBehaviour
{
    public InputField userInput;
    public GameObject mainObject;
    public GameObject searchSelfIdErrorObject;

    private void OnEnable()
    {
        ChangeDialog_(true);
    }

    public void OnClickSearchButton()
    {
        int input = 0;
        // Text that does not parse leaves input at 0, which is then searched like any other id.
        int.TryParse(userInput.text, out input);

        if (input == UserLoginManager.Instance.UserId)
        {
            ChangeDialog_(false);
            return;
        }

        ToSearch_(input);

        this.gameObject.SetActive(false);
    }

    public void OnClickCancelButton()
    {
        this.gameObject.SetActive(false);

        Destroy(this.gameObject);
    }

    public void OnClickCloseButton()
    {
        ChangeDialog_(true);
    }

    private void ToSearch_(int input)
    {
        UISceneManager.Instance.OnTransitionEnd.AddListener(CallBack_);

        UISceneManager.Instance.Transition(
            UIScene.Id.UserSearchResult,
            new UserSearchModel(input),
            true
            );
    }

    private void CallBack_(UIScene data)
    {
        // Unsubscribes before destroying so that this handler runs only once.
        UISceneManager.Instance.OnTransitionEnd.RemoveListener(CallBack_);

        Destroy(this.gameObject);
    }

    private void ChangeDialog_(bool main)
    {
        mainObject.SetActive(main);
        searchSelfIdErrorObject.SetActive(!main);
    }
}
