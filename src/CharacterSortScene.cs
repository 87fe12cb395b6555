/*
 * Lets the player pick a card sort key and a direction with two toggle groups, then either hands
 * the choice back to a popup caller or sorts a card pool itself. CharacterSortModel carries the
 * pool, the key and the direction; CharacterSortController only stores the model it is dispatched.
 * CharacterSortScene.Load sets the toggles from either a PopupModel's integer codes or a
 * CharacterSortModel. OnClickOkButton then reads the toggles back into the stored model and into
 * the same integer codes. OnClickOkButton works on controller.Model, which only Load sets, so Load
 * has to run first.
 */
using UnityEngine;
using System.Linq;
using CARD_SORT_TYPE = Utils.CARD_SORT_TYPE;
using UnityEngine.UI;
using WebAPI2D;
using AssetBundles;

public class CharacterSortModel : Model
{
    public CARD_SORT_TYPE sort_type;

    UserCardModel[] pool_;
    public UserCardModel[] Pool
    {
        get
        {
            return this.pool_;
        }
        set
        {
            pool_ = value;
        }
    }
    public bool is_upper = true;

    public CharacterSortModel()
    {
        pool_ = null;
    }
    /// <summary>
    /// Copy constructor; Pool is an array reference, so the copy and the origin share the same
    /// array.
    /// </summary>
    public CharacterSortModel(CharacterSortModel origin)
    {
        this.Pool = origin.Pool;
        this.sort_type = origin.sort_type;
        this.is_upper = origin.is_upper;
    }
    /// <summary>
    /// sort_type keeps its default value and is_upper keeps its initializer value, true.
    /// </summary>
    public CharacterSortModel(UserCardModel[] pool)
    {
        pool_ = pool;
    }
}

public class CharacterSortController : Controller<CharacterSortModel>
{
    CharacterSortModel model_;

    public CharacterSortModel Model
    {
        get { return model_; }
    }

    /// <summary>
    /// Only keeps the model; CharacterSortScene reads and writes it through Model.
    /// </summary>
    public override void Dispatch(CharacterSortModel data)
    {
        model_ = data;
        return;
    }
}

public class CharacterSortScene : UIScene
{
    [SerializeField]
    public ToggleGroup group1;
    [SerializeField]
    public ToggleGroup group2;

    [SerializeField]
    public Toggle Obtain;
    [SerializeField]
    public Toggle Rarity;
    [SerializeField]
    public Toggle Level;
    [SerializeField]
    public Toggle Hp;
    [SerializeField]
    public Toggle Attack;
    [SerializeField]
    public Toggle Deffence;
    [SerializeField]
    public Toggle Agility;
    [SerializeField]
    public Toggle Friendship;
    [SerializeField]
    public Toggle Upper;
    [SerializeField]
    public Toggle Lower;

    public CharacterSortController controller;

    /// <summary>
    /// Integer codes exchanged with a popup caller. psort_type runs from 1 (obtain) to 8
    /// (friendship) in the order of the toggle switch below, and pis_upper is 1 for upper and 0 for
    /// lower; init reads the same codes.
    /// </summary>
    int psort_type;
    int pis_upper;
    /// <summary>
    /// Set only when the scene opens as a popup and cleared in OnDisable, so a later non-popup load
    /// cannot reach an earlier popup's callbacks.
    /// </summary>
    PopupModel pmodel;
    /// <summary>
    /// A PopupModel sets the toggles from its group1/group2 codes and dispatches an empty model
    /// whose Pool is null. Any other data is cast to CharacterSortModel, which restores the toggles
    /// and becomes the controller's model.
    /// </summary>
    public override void Load(IModel data)
    {
        if (data is PopupModel)
        {
            pmodel = (PopupModel)data;

            this.init(pmodel.group1, pmodel.group2);

            controller.Dispatch(new CharacterSortModel());
        }
        else
        {
            var model = (CharacterSortModel)data;
            this.InitToggle(model.sort_type, model.is_upper);
            controller.Dispatch(model);
        }
    }

    //ソート方法のみを取得
    bool SetSortTyep_()
    {
        // Returns false and changes nothing when either group has no active toggle. Otherwise the
        // key is matched by the toggle's GameObject name, so a renamed toggle goes unmatched: the
        // model keeps its earlier sort_type and psort_type stays 0.
        Toggle selectedSortType = group1.ActiveToggles().FirstOrDefault();
        Toggle selectedUpperLower = group2.ActiveToggles().FirstOrDefault();
        if (selectedSortType != null && selectedUpperLower != null)
        {
            // Direction defaults to upper and both codes default to 0 before the name switches
            // run.
            controller.Model.is_upper = true;
            psort_type = 0;
            pis_upper = 0;
            switch (selectedSortType.name)
            {
                case "ToggleObtainOrder":
                    controller.Model.sort_type = CARD_SORT_TYPE.OBTAIN;
                    psort_type = 1;
                    break;
                case "ToggleRarity":
                    controller.Model.sort_type = CARD_SORT_TYPE.RARIY;
                    psort_type = 2;
                    break;
                case "ToggleLevel":
                    controller.Model.sort_type = CARD_SORT_TYPE.LEVEL;
                    psort_type = 3;
                    break;
                case "ToggleStrength":
                    controller.Model.sort_type = CARD_SORT_TYPE.HP;
                    psort_type = 4;
                    break;
                // Example: ToggleAttack with ToggleLower yields ATTACK, is_upper false, and codes
                // 5 and 0.
                case "ToggleAttack":
                    controller.Model.sort_type = CARD_SORT_TYPE.ATTACK;
                    psort_type = 5;
                    break;
                case "ToggleDefense":
                    controller.Model.sort_type = CARD_SORT_TYPE.DEFENCE;
                    psort_type = 6;
                    break;
                case "ToggleSpeed":
                    controller.Model.sort_type = CARD_SORT_TYPE.AGILITY;
                    psort_type = 7;
                    break;
                case "ToggleMind":
                    controller.Model.sort_type = CARD_SORT_TYPE.FRIENDSHIP_POINT;
                    psort_type = 8;
                    break;
            }
            switch (selectedUpperLower.name)
            {
                case "ToggleUpper":
                    controller.Model.is_upper = true;
                    pis_upper = 1;
                    break;
                case "ToggleLower":
                    controller.Model.is_upper = false;
                    pis_upper = 0;
                    break;
            }
            return true;
        }
        return false;
    }

    public void OnClickOkButton()
    {
        // With no selection, the model is left as it is and the scene still goes back one step
        // carrying it.
        if (SetSortTyep_())
        {
            // A popup caller that registered an OK callback receives only the integer codes, e.g.
            // Payload(5, 0), and the scene returns without sorting the pool.
            if(pmodel!=null && pmodel.sort_callbacks.ContainsKey(PopupModel.ComponentLabel.OkBt))
            {
                pmodel.sort_callbacks[PopupModel.ComponentLabel.OkBt].Invoke(new PopupModel.Payload(psort_type, pis_upper));
				UISceneManager.Instance.Back(true);
				return;
            }
            // Otherwise the pool is replaced by its sorted version and handed back through
            // BackLocal.
            controller.Model.Pool = Utils.GetSortedUserCard(controller.Model.Pool, controller.Model.sort_type, controller.Model.is_upper);
            Debug.Log("sort_type = " + controller.Model.sort_type.ToString() + " is_upper = " + controller.Model.is_upper.ToString());
            controller.Model.sort_type = controller.Model.sort_type;
        }
		UISceneManager.Instance.BackLocal(1,controller.Model);
    }

    public void OnClickCancelButton()
    {
		UISceneManager.Instance.Back(true);
    }

	public void OnDisable()
	{
        pmodel = null;
	}

    /// <summary>
    /// Sets the toggles from popup codes. g1 from 1 to 8 selects one sort toggle and any other
    /// value selects Obtain; g2 0 selects Lower, 1 selects Upper, and any other value leaves both
    /// off. The isOn changes run between SetCheckOff and SetCheckOn calls on each toggle's
    /// SystemSeSupporter.
    /// </summary>
    public void init(int g1,int g2)
    {
        Obtain.GetComponent<SystemSeSupporter>().SetCheckOff();
        Rarity.GetComponent<SystemSeSupporter>().SetCheckOff();
        Level.GetComponent<SystemSeSupporter>().SetCheckOff();
        Hp.GetComponent<SystemSeSupporter>().SetCheckOff();
        Deffence.GetComponent<SystemSeSupporter>().SetCheckOff();
        Agility.GetComponent<SystemSeSupporter>().SetCheckOff();
        Friendship.GetComponent<SystemSeSupporter>().SetCheckOff();
        Upper.GetComponent<SystemSeSupporter>().SetCheckOff();
        Lower.GetComponent<SystemSeSupporter>().SetCheckOff();
        //sortType
        Obtain.isOn = false;
        Rarity.isOn = false;
        Level.isOn = false;
        Hp.isOn = false;
        Attack.isOn = false;
        Deffence.isOn = false;
        Agility.isOn = false;
        Friendship.isOn = false;

        switch(g1)
        {
            case 1:
                Obtain.isOn = true;
                break;
            case 2:
                Rarity.isOn = true;
                break;
            case 3:
                Level.isOn = true;
                break;
            case 4:
                Hp.isOn = true;
                break;
            case 5:
                Attack.isOn = true;
                break;
            case 6:
                Deffence.isOn = true;
                break;
            case 7:
                Agility.isOn = true;
                break;
            case 8:
                Friendship.isOn = true;
                break;
            default:
                Obtain.isOn = true;
                break;
        }
        
        Upper.isOn = false;
        Lower.isOn = false;
        switch(g2)
        {
            case 0:
                Lower.isOn = true;
                break;
            case 1:
                Upper.isOn = true;
                break;
        }
        Obtain.GetComponent<SystemSeSupporter>().SetCheckOn();
        Rarity.GetComponent<SystemSeSupporter>().SetCheckOn();
        Level.GetComponent<SystemSeSupporter>().SetCheckOn();
        Hp.GetComponent<SystemSeSupporter>().SetCheckOn();
        Deffence.GetComponent<SystemSeSupporter>().SetCheckOn();
        Agility.GetComponent<SystemSeSupporter>().SetCheckOn();
        Friendship.GetComponent<SystemSeSupporter>().SetCheckOn();
        Upper.GetComponent<SystemSeSupporter>().SetCheckOn();
        Lower.GetComponent<SystemSeSupporter>().SetCheckOn();
    }

    /// <summary>
    /// Same steps as init, but driven by a CARD_SORT_TYPE and a bool. NONE and any unlisted value
    /// select Obtain, and exactly one direction toggle is always turned on.
    /// </summary>
    public void InitToggle(CARD_SORT_TYPE sortType, bool isUpper)
    {
        Obtain.GetComponent<SystemSeSupporter>().SetCheckOff();
        Rarity.GetComponent<SystemSeSupporter>().SetCheckOff();
        Level.GetComponent<SystemSeSupporter>().SetCheckOff();
        Hp.GetComponent<SystemSeSupporter>().SetCheckOff();
        Deffence.GetComponent<SystemSeSupporter>().SetCheckOff();
        Agility.GetComponent<SystemSeSupporter>().SetCheckOff();
        Friendship.GetComponent<SystemSeSupporter>().SetCheckOff();
        Upper.GetComponent<SystemSeSupporter>().SetCheckOff();
        Lower.GetComponent<SystemSeSupporter>().SetCheckOff();
        //sortType
        Obtain.isOn = false;
        Rarity.isOn = false;
        Level.isOn = false;
        Hp.isOn = false;
        Attack.isOn = false;
        Deffence.isOn = false;
        Agility.isOn = false;
        Friendship.isOn = false;

        switch (sortType)
        {
            case CARD_SORT_TYPE.NONE:
                Obtain.isOn = true;
                break;
            case CARD_SORT_TYPE.OBTAIN:
                Obtain.isOn = true;
                break;
            case CARD_SORT_TYPE.RARIY:
                Rarity.isOn = true;
                break;
            case CARD_SORT_TYPE.LEVEL:
                Level.isOn = true;
                break;
            case CARD_SORT_TYPE.HP:
                Hp.isOn = true;
                break;
            case CARD_SORT_TYPE.ATTACK:
                Attack.isOn = true;
                break;
            case CARD_SORT_TYPE.DEFENCE:
                Deffence.isOn = true;
                break;
            case CARD_SORT_TYPE.AGILITY:
                Agility.isOn = true;
                break;
            case CARD_SORT_TYPE.FRIENDSHIP_POINT:
                Friendship.isOn = true;
                break;
            default:
                Obtain.isOn = true;
                break;
        }
        Upper.isOn = false;
        Lower.isOn = false;
        if (isUpper)
        {
            Upper.isOn = true;
        }
        else
        {
            Lower.isOn = true;
        }
        Obtain.GetComponent<SystemSeSupporter>().SetCheckOn();
        Rarity.GetComponent<SystemSeSupporter>().SetCheckOn();
        Level.GetComponent<SystemSeSupporter>().SetCheckOn();
        Hp.GetComponent<SystemSeSupporter>().SetCheckOn();
        Deffence.GetComponent<SystemSeSupporter>().SetCheckOn();
        Agility.GetComponent<SystemSeSupporter>().SetCheckOn();
        Friendship.GetComponent<SystemSeSupporter>().SetCheckOn();
        Upper.GetComponent<SystemSeSupporter>().SetCheckOn();
        Lower.GetComponent<SystemSeSupporter>().SetCheckOn();
    }
}
