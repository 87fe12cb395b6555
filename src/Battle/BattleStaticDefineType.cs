/*
 * Declares battle alignment types whose values step by 72, plus fade and hit callbacks.
 */
namespace Battle
{	
	//ビヘイビア
	public enum AlignmentType
	{
		ATTACK      = 0,
		TECHNIC     = 72,
		DEFENCE     = 144,
		SUPPORT     = 216,
		JAMMING     = 288,
		BALANCED    = 1000
	}

	public delegate void FadeOutCallback(float time,bool isOut);

	public delegate void HitCallback(int idx);
}
