namespace KN_Loader
{
	/// <summary>
	/// リスポンス: what one request brought back. text is the body; err the transfer error (an HTTP error or a
	/// broken connection); isTimeOut and notConnect tell why nothing came.
	/// </summary>
	public class Response
	{
		public string text = string.Empty;
		public string err = string.Empty;
		public bool isTimeOut = false;
		public bool notConnect = false;
		public bool isDone = false;

		public void Clear()
		{
			text = string.Empty;
			err = string.Empty;
			isTimeOut = false;
			notConnect = false;
			isDone = false;
		}
	}
}
