/*
 * Declares the battle callback types for wave progress, value changes on a hit character, actor
 * reactions, party selection, asset bundle loading, cutscene end, and temporary removal from
 * battle.
 */
using System;

using Audio;

namespace MelnoZa
{
	/// <summary>
	/// 次のウェーブ進行の中継アクション.
	/// </summary>
	public delegate void NextWaveAction(Action callback);

	/// <summary>
	/// 数値レート変更用デリゲート.
	/// </summary>
	/// <param name="value">Value.</param>
	public delegate void ValueAction(float value,CharaActor damageChara,WeakType weakType);

	/// <summary>
	/// Receives the target actor together with the isNockback flag.
	/// </summary>
	public delegate void ActorAction(CharaActor target,bool isNockback);

	/// <summary>
	/// 隊編成決定時のデリゲート.
	/// </summary>
	public delegate void OnEndSelectParty(System.Collections.Generic.List<CharaActor> actorList);

	/// <summary>
	/// アセットバンドルのロードコールバック.
	/// </summary>
	public delegate void AssetBundleLoadCallback(BattleLoadManager.AssetBundleStack bundleStack);
	/// <summary>
	/// カットシーン終了時のコールバック
	/// </summary>
	/// <param name="type">Type.</param>
	public delegate void CutsceneEndCallback(CutsceneManager.Type type);
	/// <summary>
	/// 変身や撤退などで一時的に戦闘から居なくなるコールのデリゲート.
	/// </summary>
	public delegate void OnWaveEnd (ExchangeCallData callData );
}
