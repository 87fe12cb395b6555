/*
 * Friend menu scene. Its buttons move to the friend list, the outgoing request screen and the
 * incoming request screen, or clone a search panel under the scene. Each time the object is
 * enabled, a badge shows the number of received requests. BeforeTransition plays the rows exit
 * animation only while IsTransition is true, and in every case it ends by invoking
 * onBeforeTransitionComplete.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendScene : UIScene
{
    public RowsAnimator animator;
    public FriendSearchPanel friendSearchPanelPrefab;
    public GameObject friendReceiveBadge;
    public Text friendReceiveNum;

    private bool isTransition = true;
    public bool IsTransition
    {
        get
        {
            return isTransition;
        }

        set
        {
            isTransition = value;
        }
    }

    public override void BeforeTransition()
    {
        if (IsTransition)
        {
            animator.Exit(
            () =>
            {
                onBeforeTransitionComplete.Invoke();
            });
        }
        else
        {
            onBeforeTransitionComplete.Invoke();
        }
    }

    public void OnList()
    {
        UISceneManager.Instance.Transition(
            UIScene.Id.FriendOverview,
            null,
            true);
    }

    public void OnApply()
    {
        UISceneManager.Instance.Transition(
            UIScene.Id.FriendOutgoingOverview,
            null,
            true);
    }

    public void OnApproval()
    {
        UISceneManager.Instance.Transition(
            UIScene.Id.FriendIncomingOverview,
            null,
            true);
    }

    public void OnSearch()
    {
        var panel = Utils.Clone(friendSearchPanelPrefab, this.gameObject.transform);
    }

    /// <summary>
    /// Turns the exit animation back on, then moves to the search result scene with the entered id.
    /// </summary>
    public void ToSearch(int input)
    {
        isTransition = true;

        UISceneManager.Instance.Transition(
            UIScene.Id.UserSearchResult,
            new UserSearchModel(input),
            true);
    }

    void OnEnable()
    {
        // A count of zero or below hides the badge instead of showing a number.
        if (UserStatusManager.Instance.FriendReceiveCount > 0)
        {
            friendReceiveBadge.SetActive(true);
            friendReceiveNum.text = UserStatusManager.Instance.FriendReceiveCount.ToString();
        }
        else
        {
            friendReceiveBadge.SetActive(false);
        }
    }
}
