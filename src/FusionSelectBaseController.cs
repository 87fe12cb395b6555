/*
 * Controls the base-card picking screen for fusion. Dispatch sorts the FusionModel's pool either
 * by the order saved in UserLoginManager or by the order returned from the sort popup, which it
 * saves back. It then hands the pool to the view and refreshes the ParamChanger. Tapping a card
 * makes it the main card, clears every material selection and moves to the fusion screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class FusionSelectBaseController : Controller<FusionModel>
{
    public FusionModel model;
    public FusionSelectBaseView view;
    public FusionModel tmpModel;
    public bool isUpper;
    public Utils.CARD_SORT_TYPE sortType;
    public ParamChanger paramChanger;

    private void Start()
    {
        view.grid.OnCardTap.AddListener(OnCardSelect);
    }

    /// <summary>
    /// ソート条件保存データの取得や、カードモデルデータを使用して、
    /// 表示を行う。
    /// </summary>
    /// <param name="data"></param>
    public override void Dispatch(FusionModel data)
    {
        isUpper = true;
        // A saved value of 0 gives isUpper false; any other value gives true.
        if (UserLoginManager.Instance.FusionBaseSortUpper == 0)
        {
            isUpper = false;
        }
        sortType = (Utils.CARD_SORT_TYPE)UserLoginManager.Instance.FusionBaseSortType;
        // The sorted array replaces data.pool, so the caller's model is reordered as well.
        data.pool = Utils.GetSortedUserCard(data.pool, sortType, isUpper);
        model = data;
        view.pool = data.pool;
        Display(data);

        if (paramChanger != null)
        {
            // ParamChanger calls back into SetParamText, which relabels the grid from model.pool,
            // so model has to be set before this point.
            paramChanger.Init(SetParamText);
        }
    }

    /// <summary>
    /// setting画面からの戻りの場合にこちらの関数を使用
    /// 使用目的は保存データ更新のため
    /// </summary>
    /// <param name="data"></param>
    /// <param name="dataSort"></param>
    public void Dispatch(FusionModel data, CharacterSortModel dataSort)
    {
        // The popup's pool is taken as it comes and no sort runs here; only the chosen order is
        // saved.
        data.pool = dataSort.Pool;
        isUpper = dataSort.is_upper;
        sortType = dataSort.sort_type;
        SetSortSaveData(dataSort.is_upper, dataSort.sort_type);
        model = data;
        view.pool = data.pool;
        Display(data);
    }

    public void Display(FusionModel data)
    {
        view.Display(data);
        if (paramChanger != null)
        {
            paramChanger.SetParam();
        }
    }

    public void SetParamText(ParamChanger.ParamType paramType)
    {
        SetParamText(model.pool, paramType);
    }

    public void SetParamText(UserCardModel[] pool, ParamChanger.ParamType paramType)
    {
        view.grid.SetParamText(pool, paramType);
    }




    /// <summary>
    /// ソート条件をローカルストレージに格納するために
    /// UserLoginManagerクラスへ保存する
    /// </summary>
    /// <param name="upper"></param>
    /// <param name="sortType"></param>
    public void SetSortSaveData(bool upper, Utils.CARD_SORT_TYPE sortType)
    {
        UserLoginManager.Instance.FusionBaseSortType = (int)sortType;
        // isUpper is stored as 1 or 0, which matches the zero test Dispatch uses to read it back.
        if (upper)
        {
            UserLoginManager.Instance.FusionBaseSortUpper = 1;
        }
        else
        {
            UserLoginManager.Instance.FusionBaseSortUpper = 0;
        }
    }

    /// <summary>
    /// 選択したソートの条件に従い、表示数値の変更と
    /// カードの並びを変更する。
    /// </summary>
    /// <param name="data"></param>
    /// <param name="sortType"></param>
    public void SetSortParam(FusionModel data, Utils.CARD_SORT_TYPE sortType)
    {
        view.SetSortParam(data, sortType);
    }

    private void OnCardSelect(UserCardModel userCard)
    {
        // A null tap plays no sound but is still passed to SelectCard.
        if (userCard != null)
        {
            Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
        }
        
        model.SelectCard(userCard);
        // Card and item material selections are both emptied before the fusion screen opens with
        // the new base.
        model.CardsSelected.Clear();
        model.CardsSelectedItem.Clear();
        UISceneManager.Instance.LocalTransition(UIScene.Id.Fusion, model, true);
    }

    public void SetCharacterDetailsModel(CharacterDetailsModel data)
    {
        // ベースから検証
        foreach (var ucl in model.userCards)
        {
            if (ucl.Key == data.user_card_id)
            {
                // The entry is copied, changed and written back into userCards, so the lock change
                // is kept whether CardList is a class or a struct.
                AW_DataClasses.UserCardList.CardList user = ucl.Value;
                if (data.isLock)
                {
                    user.lock_flg = true;
                }
                else
                {
                    user.lock_flg = false;
                }

                // 素材から検証
                foreach (var selected in model.CardsSelected)
                {
                    if (selected == null)
                    {
                        continue;
                    }

                    if (selected.UserCardId == data.user_card_id)
                    {
                        // A card whose lock changed is dropped from the materials. The break right
                        // after each change is needed because both the list and the dictionary
                        // were modified inside their own foreach.
                        model.CardsSelected.Remove(selected);
                        break;
                    }
                }
                model.userCards[ucl.Key] = user;
                break;
            }
        }
    }
}
