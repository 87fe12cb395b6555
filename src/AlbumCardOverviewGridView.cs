/*
 * Builds the album grid with one view for every card in the card master. Owned cards are shown
 * open and can be tapped, and the rest are shown locked. A tap records the card in temp_index and
 * moves to the details scene with callbacks that update this view's indices. On a later Display, a
 * set detales_index makes the details open again once the current transition ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using AssetBundles;
using AW_MasterManager;



public class AlbumCardOverviewGridView : MonoBehaviour, IView<AlbumCardOverviewListModel>
{
    public AlbumCardView cardPrefab;
    public Transform origin;
    private AlbumCardOverviewListModel data_;
    public int temp_index = -1;
    public int detales_index = -1;

    void OnDisable()
    {
        for (int i = 0;i < origin.childCount ;++i)
        {
            Destroy(origin.GetChild(i).gameObject);
        }
    
    }

    public void Display(AlbumCardOverviewListModel data)
    {
        data_ = data;
        var mst = MasterManager.Instanse;
        var all_cards = mst.CardMaster;
        // Destroy is deferred to the end of the frame, so childCount stays fixed while the loop
        // runs and the old children still sit beside the new clones until then.
        for (int i = 0; i < origin.childCount; ++i) 
        {
            Destroy(origin.GetChild(i).gameObject);
        }

        foreach( var card_masters_index in all_cards.Keys)
        {
            var cardView = Utils.Clone<AlbumCardView>(cardPrefab, origin);
            // Only cards in the user's album list get a tap listener.
            if(data.album_data_list.ContainsKey(card_masters_index))
            {
                cardView.OnCardTap.AddListener((id) => 
                {
                    var model = new AlbumCardDetailsModel();
                    model.IndexTempFunc = IndexTempFunc;
                    model.IndexClearFunc = IndexClearFunc;
                    temp_index = id;
                    model.card_masters_id = id;
                    // Clearing the flag in the cached model hides the new icon when OnBack
                    // redisplays the same model without a new request.
                    data_.album_data_list[id].new_flag = 0;
                    UISceneManager.Instance.SetCheckpoint();
                    UISceneManager.Instance.Transition(UIScene.Id.AlbumCardDetails, model);
                });
                cardView.Display(data.album_data_list[card_masters_index].card_masters_id, true, data.album_data_list[card_masters_index].new_flag == 1);
            }
            else
            {
                cardView.Display(all_cards[card_masters_index].card_masters_id, false,false);
            }
        }

        // If a card was marked for reopening, its details open once the current transition ends.
        // Otherwise a tapped card's id is promoted so the next Display reopens it.
        if(detales_index != -1)
        {
            UISceneManager.Instance.OnTransitionEnd.AddListener(CallBackTransitionDetais);
        }
        else if(temp_index != -1)
        {
            detales_index = temp_index;
        }

    }

    private void IndexTempFunc()
    {
        detales_index = temp_index;
    }

    private void IndexClearFunc()
    {
        detales_index = -1;
        temp_index = -1;
    }

    private void CallBackTransitionDetais(UIScene s)
    {
        // Removes itself first so it runs only once for each registration.
        UISceneManager.Instance.OnTransitionEnd.RemoveListener(CallBackTransitionDetais);
        var model = new AlbumCardDetailsModel();
        model.card_masters_id = detales_index;
        model.IndexClearFunc = IndexClearFunc;
        UISceneManager.Instance.SetCheckpoint();
        UISceneManager.Instance.Transition(UIScene.Id.AlbumCardDetails, model);
    }

}
