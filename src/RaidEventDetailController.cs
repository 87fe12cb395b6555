/*
 * Passes a loaded raid event detail model straight to its view, keeping no model of its own and
 * offering no navigation.
 */
using UnityEngine;

using AW_Process;
using AW_EventMissionDefine;
using AW_GameDefine;

public class RaidEventDetailController : Controller<RaidEventDetailModel>, IView<RaidEventDetailModel> {

    public RaidEventDetailView view;
   
    #region Unity lifecycle

    #endregion 

    #region init

    public override void Dispatch (RaidEventDetailModel data)
    {
        Display (data);
    }
    
    #endregion

    #region button action

    #endregion

    #region View

	public void Display (RaidEventDetailModel data)
	{
        view.Display (data);
    }
    
    #endregion
 }
