namespace Kit.UI {
	///<summary>
	/// レイヤモードの列挙.
	///</summary>
	public enum LayerMode {
		/// <summary>
		/// キュー方式
		/// </summary>
		Queue,
		/// <summary>
		/// バインドモード
		/// </summary>
		Attach,
	}
}
