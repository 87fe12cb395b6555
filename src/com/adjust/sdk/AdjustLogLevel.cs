/*
 * Sets the lowest severity the Adjust SDK logs; higher values log less, and Suppress turns logging
 * off.
 */
namespace com.adjust.sdk
{
	public enum AdjustLogLevel
	{
		Verbose = 1, // 1: From V to A, all are logged.
		Debug   = 2, // 2: From D to A, all are logged.
		Info    = 3, // 3: From I to A, all are logged.
		Warn    = 4, // 4: From W to A, all are logged.
		Error   = 5, // 5: From E to A, all are logged.
		Assert  = 6, // 6: From A to A, all are logged.
		Suppress= 7  // 7: All are suppressed.
	}
}
