/*
 * Displays the fusion base-card grid. Display passes the pool and the grayed-out cards to
 * CardsGrid and highlights the current main card, and SetSortParam writes each card's sort value
 * onto its cell. The remaining helpers work on gameObjCards, whose objects are named by numeric
 * card ids, to show or hide their SelectionFrame children or to destroy them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FusionSelectBaseView : MonoBehaviour, IView<FusionModel>
{
    public CardsGrid grid;
    public GameObject cardPrefab;
    public Transform origin;
    public GameObject footer;
    public Text textSelectedCards;
    private List<GameObject> gameObjCards = new List<GameObject>();
    private UserCardModel[] _cardsPool;

    public UserCardModel[] pool
    {
        get
        {
            return _cardsPool;
        }
        set
        {
            _cardsPool = value;
        }
    }

    public void Display(FusionModel data)
    {
        grid.Display(new CardsGridModel(data.pool, data.Grayout.ToArray(), null,false));

        if (data.MainCardSelected != null)
        {
            grid.SelectGridModel(data.MainCardSelected);
        }
    }

    public void SetSortParam(FusionModel data, Utils.CARD_SORT_TYPE sortType)
    {
        for (var i = 0; i < data.pool.Length; i++)
        {
            var userCard = data.pool[i];
            var card = grid.GetGridModel(userCard);

            // Pool cards that have no grid cell are skipped.
            if (card != null)
            {
                // 該当するソートタイプを取得して、表示を行う
                var sortValue = Utils.GetSortValue(userCard, sortType);
                card.SetSortParam(sortValue, sortType);
            }
        }
    }

    public void updateFooter(FusionModel data)
    {
        // Shows the count against a fixed 10; for example, 3 selected reads 3/10.
        textSelectedCards.text = data.CardsSelected.Count + "/" + 10;
    }

    /// <summary>
    /// 指定されたカードの枠線を点滅させる
    /// </summary>
    /// <param name="id">点滅させるカードID</param>
    /// <param name="state"></param>
    public void setSelectionFrameToCard(int id, bool state)
    {
        foreach(var go in gameObjCards)
        {
            // int.Parse throws if a tracked object's name is not a whole number.
            if (int.Parse(go.name) == id)
            {
                setSelectionFrameStatus(go, state);
            }
        }
    }

    /// <summary>
    /// 素材対象のカードの枠線を点滅させる。
    /// </summary>
    /// <param name="id">点滅させるカードID</param>
    public void setSelectionMainCard(int id)
    {
        // Only objects whose name equals id get a frame, and all the others lose theirs.
        foreach(var go in gameObjCards)
        {
            if(int.Parse(go.name) == id)
            {
                setSelectionFrameStatus(go, true);
            }
            else
            {
                setSelectionFrameStatus(go, false);
            }
        }
    }

    /// <summary>
    /// 枠線の表示を行うために
    /// カードのオブジェクト内にあるSelectionFrameの表示状態をいじる。
    /// </summary>
    /// <param name="go">カードオブジェクト本体</param>
    /// <param name="state">真：表示　偽：非表示</param>
    private void setSelectionFrameStatus(GameObject go, bool state)
    {
        // Inactive children are included so a hidden SelectionFrame can be shown again, and every
        // object named SelectionFrame under go is switched, not just the first.
        Component[] components = go.GetComponentsInChildren<Component>(true);
        foreach(var c in components)
        {
            if (c != null)
            {
                if (c.gameObject.name == "SelectionFrame")
                {
                    c.gameObject.SetActive(state);
                }
            }
        }
    }

    private void Clear()
    {
        foreach (var go in gameObjCards)
        {
            Destroy(go);
        }
        gameObjCards.Clear();
    }
}
