/*
 * Holds the fusion selection state: one base, up to MAX_SELECTED_CARDS materials, and the computed
 * exp, cost and level. It also performs the fusion call. FusionRequest queues the combine API call
 * and yields each frame until the call finishes. On success it rewrites the base from the
 * response, drops consumed materials from addarmors, clears the selection and deducts spendValue
 * from the local balance. On failure it only records err, and the callback runs in both cases
 * after err is set.
 */
using System.Collections.Generic;
using System.Linq;

public class AddArmorFusionModel : AddArmorModel
{
	public const int MAX_SELECTED_CARDS = 10;

	private UserEnhancedArmorModel mainEnhancedSelected;
	private List<UserEnhancedArmorModel> enhancedsSelected;

	public bool isAllowMultipleSelection;
	public int baseExp;
	public int spendValue;
	public int afterLevel;
	/// <summary>
	/// Base card id to preselect after loading; -1 means none. PresetBaseCard resets it, so the
	/// preselection applies once.
	/// </summary>
	public int presetUserEquipId = -1;

	public AddArmorFusionModel(AddArmorFusionModel source = null) : base(source)
	{
		// The selection list is always a new list, so a copy's picks can change without touching
		// the source's list, though the entries themselves are shared.
		enhancedsSelected = new List<UserEnhancedArmorModel>();
		if (source != null)
		{
			if (source.MainEnhancedSelected != null)
			{
				// The base is copied rather than shared.
				mainEnhancedSelected = new UserEnhancedArmorModel(source.MainEnhancedSelected);
			}
			enhancedsSelected.AddRange(source.EnhancedsSelected);
			baseExp = source.baseExp;
			spendValue = source.spendValue;
			afterLevel = source.afterLevel;
		}
	}

	public UserEnhancedArmorModel MainEnhancedSelected
	{
		get
		{
			return this.mainEnhancedSelected;
		}

		set
		{
			this.mainEnhancedSelected = value;
		}
	}

	public List<UserEnhancedArmorModel> EnhancedsSelected
	{
		get
		{
			return this.enhancedsSelected;
		}

		set
		{
			this.enhancedsSelected = value;
		}
	}

	public void PresetBaseCard()
	{
		if (presetUserEquipId != -1)
		{
			UserEnhancedArmorModel target = addarmors.FirstOrDefault(x => x.Id == presetUserEquipId);

			if(target != null)
			{
				mainEnhancedSelected = target;
			}

			presetUserEquipId = -1;
		}
	}

	public System.Collections.IEnumerator FusionRequest(System.Action callback=null)
	{
		AW_DataClasses.UserEnhancedArmament user_enhanced_armament=null;
		Dictionary<int,int> loadId= new Dictionary<int, int>();
		int id=-1;
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;
	
		QuavoVio.APIManager.Instance.init();
		/*****************/
		/* request setup */
		/*****************/
		Dictionary<string,string> post_data = AW_API_PostCreate.PostCreate.PostEACombine(
			user_id,
			uuid,
			MainEnhancedSelected.Id,
			EnhancedsSelected.Select(e=>e.Id).ToArray());
		id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.EA_COMBINE,post_data);
		loadId[(int)loadApi.EA_COMBINE] = id;

		QuavoVio.APIManager.Instance.CallRun();
		while(QuavoVio.APIManager.Instance.isFinish()==false)
		{
			yield return null;
		}
		// err is reset before the result is read, so a previous failure does not linger.
		err = 0;
		int api_err = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.EA_COMBINE]);
		if(api_err==(int)QuavoVio.APIDefine.ERR.NONE)
		{
			Dictionary<string, object> data =
				QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.EA_COMBINE]);

			/*************/
			/* Data load */
			/*************/
			user_enhanced_armament = new AW_DataClasses.UserEnhancedArmament(data);

			//アビリティカード更新
			mainEnhancedSelected = new UserEnhancedArmorModel(
				user_enhanced_armament.List[MainEnhancedSelected.Id]
			);

			// Puts the updated base back into addarmors at the entry with the matching Id, so the
			// list shows its new level.
			int writeIndex = 0;
			for (int i = 0; i < addarmors.Length; i++)
			{
				if (addarmors[i].Id == mainEnhancedSelected.Id)
				{
					writeIndex = i;
					break;
				}
			}
			addarmors[writeIndex] = mainEnhancedSelected;

			// Consumed materials are removed by reference from a copy of the list, and the copy
			// then replaces addarmors.
			List<UserEnhancedArmorModel> temp = new List<UserEnhancedArmorModel>(addarmors);
			EnhancedsSelected.ForEach(remove => 
			{
				temp.Remove(remove); 
			});

			EnhancedsSelected.Clear();
			addarmors = temp.ToArray();

			// Deducts spendValue, the cost before any campaign rate, from the cached balance.
			UserStatusManager.Instance.UserStatusModel.Money -= spendValue;
		}
		else
		{
			// some error occurrence
			UnityEngine.Debug.Log("POST EA_COMBINE FAIL");
			err = api_err;
		}

		loadId.Clear();

		if (callback != null)
		{
			callback();
		}
	}
	private enum loadApi{
		EA_COMBINE=0,
	}
}
