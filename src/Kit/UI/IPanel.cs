/*
 * Defines the contract for a UI panel that opens, closes and belongs to a layer group. Each of the
 * four events passes the panel itself, so one handler can serve many panels. The events mark the
 * start and the end of opening and of closing. The layer group is set and read separately, and the
 * value read back can differ from the one that was set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Kit.UI
{
	public interface IPanel
	{

		#region Events
		event Action< IPanel > OpenStart;
		event Action< IPanel > OpenEnd;
		event Action< IPanel > CloseStart;
		event Action< IPanel > CloseEnd;
		#endregion

		/// <summary>
		/// Layerの所属タイプの設定.
		/// 但し、所属するattachはgroupのタイプに影響する
		/// 即ち、attachするpanelのlayerは全部同じタイプになる.
		/// 現在は、 attach 不使用
		/// </summary>
		/// <param name="group">Group.</param>
		void SetLayerGroup(LayerGroup group);

		/// <summary>
		/// Layerの所属のタイプを取得する.
		/// SetPanelLayerが設定した場合、GetPanelLayerに違うタイプが返る場合が
		/// Layerのタイプとgroupのタイプが同じではないから.
		/// </summary>
		/// <returns>The layer group.</returns>
		LayerGroup GetLayerGroup();

		/// <summary>
		/// 開く.
		/// </summary>
		void Open();

		/// <summary>
		/// 閉じる.
		/// </summary>
		void Close();

	}
}
