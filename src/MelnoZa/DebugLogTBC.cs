/*
 * Keeps recent debug messages in a fixed-size ring buffer behind a lazily created singleton. Add
 * and AddFormat store an entry and then run the single registered redraw callback.
 */
namespace MelnoZa
{
	public class DebugLogTBC
	{
		public enum LogType {
			Message,
			Calc,
			Param,
		};

		public class RingBuffer
		{
			const int DEFAULT_MAX = 50;
			string[] str = null;
			/// <summary>
			/// writePoint is the next slot to fill, and readPoint is the oldest stored entry.
			/// </summary>
			int writePoint = 0;
			int readPoint = 0;
			int count = 0;

			public RingBuffer()
			{
				Reset(DEFAULT_MAX);
			}

			public int Count { get { return count; } }
			public int Max { get { return str.Length; } }

			public void Reset(int count = DEFAULT_MAX)
			{
				writePoint = 0;
				readPoint = 0;
				this.count = 0;
				str = new string[count];
			}

			public void Add(string str)
			{
				this.str[writePoint] = str;

				// カウントを更新します.
				count++;
				// 最大数を超ったら最大数に補正
				if(count > this.str.Length)
				{
					// Once the buffer is full, each write replaces the oldest entry and the read
					// start moves on. With 50 slots, the 51st Add writes slot 0, count stays 50
					// and readPoint becomes 1.
					count = this.str.Length;
					readPoint = (readPoint + 1) % this.str.Length;
				}

				// ポインタをずらす
				writePoint = (writePoint + 1) % this.str.Length;
			}

			public string GetString(int index)
			{
				// Index 0 is the oldest entry; with readPoint 1, index 49 maps to (49+1)%50 = slot
				// 0, the newest.
				return this.str[(index+readPoint) % this.str.Length];
			}
		}

		private RingBuffer logBuffer = new RingBuffer();
		private System.Action applyAction = null;
		private static DebugLogTBC instance = null;
		public static DebugLogTBC Instance
		{
			get
			{
				if(instance == null)
				{
					instance = new DebugLogTBC();
				}
				return instance;
			}
		}

		/// <summary>
		/// 指定インデックスの文字列を取得します.
		/// </summary>
		public string GetString(int index)
		{
			return this.logBuffer.GetString(index);
		}

		/// <summary>
		/// 保持している情報を全てつなげて返します.
		/// </summary>
		public string GetString()
		{
			string result = string.Empty;
			// Joins the entries oldest first, one '- ' line each; an empty buffer gives an empty
			// string.
			for(int i = 0; i < logBuffer.Count; i++)
			{
				string str = logBuffer.GetString(i);
				result += string.Format ("- {0}\n", str);
			}
			return result;
		}

		/// <summary>
		/// ログ数を取得します.
		/// </summary>
		public int Size()
		{
			return logBuffer.Count;
		}

		public int Max()
		{
			return logBuffer.Max;
		}

		public void Reset()
		{
			logBuffer.Reset();
		}

		/// <summary>
		/// ログを追加します.
		/// </summary>
		public void Add(string str)
		{
			this.logBuffer.Add(str);
			if(applyAction != null)
			{
				applyAction();
			}
		}

		/// <summary>
		/// 書式付き文字列を出力します.
		/// </summary>
		public void AddFormat(LogType logType, string str)
		{
			string head = string.Empty;
			string foot = string.Empty;
			// Calc and Param entries are wrapped in rich-text color tags; every known type gets a
			// header line and a trailing newline.
			switch(logType)
			{
				case LogType.Message:  head = "MSG :\n"; break;
				case LogType.Calc:     head = "<COLOR=#ffaa00ff>CALC :\n"; foot = "</COLOR>"; break;
				case LogType.Param:    head = "<COLOR=#00aaffff>PARAM :\n"; foot = "</COLOR>"; break;
			}
			this.logBuffer.Add(head + str + foot +"\n");
			if(applyAction != null)
			{
				applyAction();
			}
		}

		/// <summary>
		/// 反映アクションを登録します.
		/// </summary>
		public void SetApplyCallback(System.Action applyCallback)
		{
			// Null stops redraw calls. Only one callback is kept, so a later registration replaces
			// an earlier one.
			this.applyAction = applyCallback;
		}
	}
}
