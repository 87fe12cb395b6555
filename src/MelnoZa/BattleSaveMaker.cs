/*
 * Stores integers as comma-terminated text entries: PushValue appends entries such as "3," and
 * "15,", and CreateSave joins them to "3,15,". CreateLoad splits a string on commas, dropping
 * empty pieces, restores each entry's comma and resets the cursor, so ShiftValue returns values in
 * push order. Saving and loading share one list, so CreateLoad discards any pushed values.
 */
using System.Collections.Generic;

namespace MelnoZa
{
    public class BattleSaveMaker
    {
        private List<string> saveData = new List<string>();

		private string loadString;
		private int loadpoint;

        public BattleSaveMaker(){}

        /// <summary>
        /// 初期状態に戻す
        /// </summary>
        public void Reset()
        {
          	loadString = string.Empty;
			loadpoint = 0;	

			saveData = new List<string>();		
        }
		/// <summary>
		/// 値を積む
		/// </summary>
		/// <param name="value">Value.</param>
		public void PushValue(int value)
		{
			saveData.Add (MakeSaveInt (value));
		}
		
		/// <summary>
		/// 積まれた値をセーブ用の文字列にして返す
		/// </summary>
        public string CreateSave()
        {
			return string.Join ( string.Empty, saveData.ToArray ());
        }

		/// <summary>
		/// ロードデータを作成して[ロード用]カウンターを初期化する（カンマで区切る）
		/// </summary>
		/// <param name="saveString">Save string.</param>
		public void CreateLoad(string saveString)
		{
			// 前回の情報を削除
			this.saveData.Clear ();

			// カンマを基準に区切る
			var devidedString = saveString.Split (new char[]{','}, System.StringSplitOptions.RemoveEmptyEntries);
			this.saveData = new List<string>();
			foreach (var devided in devidedString)
			{
				this.saveData.Add (devided + ",");
			}

			this.loadString = saveString;
			this.loadpoint = 0;
		}

		/// <summary>
		/// ロードデータから次の値を取り出して返す
		/// </summary>
		public int ShiftValue()
		{
			// Post-increment reads the current entry, then advances; reading past the last entry
			// throws from the list indexer.
			return MakeLoadInt (this.loadpoint++);
		}

		private string MakeSaveInt(int value)
		{
			return string.Format("{0},",value.ToString());
		}

		private int MakeLoadInt(int loadPoint)
		{
			// Trims the trailing comma, so "15," parses to 15.
			return int.Parse(this.saveData[loadPoint].TrimEnd(','));
		
		}
	}


}
