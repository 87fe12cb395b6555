/*
 * Switches QualitySettings to a quality index only when it differs from the current one, applying
 * expensive changes; the enum maps names to indexes 0 to 5.
 */
using UnityEngine;

public class QualitySettingController
{
	public enum QualityLevel
	{
		Fastest = 0, Fast, Simple, Good, Beautiful, Fantastic,
	}

	public static void ChangeQuality(int qualityLevel)
	{
        if (QualitySettings.GetQualityLevel() == qualityLevel)
        {
            return;
        }
        QualitySettings.SetQualityLevel(qualityLevel,true);
	}

	public static void ChangeQuality(QualityLevel qualityLevel)
	{
		int quality = (int)qualityLevel;
		ChangeQuality(quality);
	}

}
