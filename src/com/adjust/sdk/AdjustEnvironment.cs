/*
 * Selects whether the Adjust SDK runs against its sandbox or production environment.
 */
namespace com.adjust.sdk
{
	public enum AdjustEnvironment
	{
		Sandbox, // 0
		Production, // 1
	}
}
