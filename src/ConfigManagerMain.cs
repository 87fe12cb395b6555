/*
 * Extends ConfigManager with one public float field, newsMotionPause.
 */
using UnityEngine;

public class ConfigManagerMain : ConfigManager {

    // 新規ニュースを表示するまでの時間
    public float newsMotionPause;
}
