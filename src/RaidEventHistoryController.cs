/*
 * Rebuilds the raid history list. Dispatch forwards the model to Display, which first clears every
 * child under Origin. If the history list is non-null, Display then clones Template under Origin
 * once per entry, marks each clone as a history item and passes it that entry.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SRDebugger.UI.Controls;
using Audio;





public class RaidEventHistoryController : Controller<RaidEventHistoryListModel>, IView<RaidEventHistoryListModel>
{
    public RaidEventTopListItemView Template;
    public Transform Origin;

    public override void Dispatch(RaidEventHistoryListModel data)
    {
		Display(data);
    }

    public void Display(RaidEventHistoryListModel data)
	{
		Utils.CleanChildren(Origin);
		// A null list leaves Origin empty, because the children were already removed above.
		if (data.raid_boss_history_list == null)
			return;

        var closure = new Action<RaidEventTopListModel>((model) =>
        {
			var item = Utils.Clone(Template, Origin);
			item.IsHistory = true;
			item.Display (model);
        });

        foreach (var raid_event_model in data.raid_boss_history_list)
        {
            closure(raid_event_model);
        }
    }
}
