/*
 * Holds the user's audio, graphics, battle and notification settings as integers and stores them
 * in Unity PlayerPrefs, using the Key enum names as keys. Load reads every key, but when the
 * bgm_volume key is absent it treats storage as empty, applies the Reset defaults and writes them
 * back with Save. Clone builds a fresh instance from what is stored rather than from this object's
 * fields, so unsaved changes on the source are not carried over. IsChangeSettings compares all
 * twelve fields, and Is and IsSet convert between the 0/1 integer flags and bool.
 */
using System.Linq;
using UnityEngine;

public class SettingModelData
{
    /// <summary>
    /// BGMの音量
    /// </summary>
    public int BgmVolume { get; set; }
    /// <summary>
    /// BGMのON/OFF状態
    /// </summary>
    public int IsBgmMute { get; set; }

    /// <summary>
    /// 効果音の音量
    /// </summary>
    public int SeVolume { get; set; }
    /// <summary>
    /// 効果音のON/OFF状態
    /// </summary>
    public int IsSeMute { get; set; }

    /// <summary>
    /// ボイスの音量
    /// </summary>
    public int VoiceVolume { get; set; }
    /// <summary>
    /// ボイスのON/OFF状態
    /// </summary>
    public int IsVoiceMute { get; set; }

    /// <summary>
    /// グラフィック表示
    /// </summary>
    public int GraphicMode { get; set; }

    /// <summary>
    /// バトル画面をオート表示
    /// </summary>
    public int ButtleAutoMode { get; set; }

    /// <summary>
    /// AEの通知ON/OFF状態
    /// </summary>
    public int AeNotice { get; set; }

    /// <summary>
    /// BEの通知ON/OFF状態
    /// </summary>
    public int BeNotice { get; set; }

    /// <summary>
    /// イベントの通知ON/OFF状態
    /// </summary>
    public int EventNotice { get; set; }
    
    /// <summary>
    /// スピードアップ状態
    /// </summary>
    public int Buttle2XMode { get; set; }

    /// <summary>
    /// Each member's ToString() name is the PlayerPrefs key, so renaming a member leaves its
    /// previously stored value unreachable.
    /// </summary>
    public enum Key
    {
        bgm_volume,
        is_bgm_mute,
        se_volume,
        is_se_mute,
        voice_volume,
        is_voice_mute,
        graphic_mode,
        buttle_auto_mode,
        ae_notice,
        be_notice,
        event_notice,
        buttle_2x_mode,
    }

    public void Save()
    {
        PlayerPrefs.SetInt(Key.bgm_volume.ToString(), this.BgmVolume);
        PlayerPrefs.SetInt(Key.is_bgm_mute.ToString(), this.IsBgmMute);
        PlayerPrefs.SetInt(Key.se_volume.ToString(), this.SeVolume);
        PlayerPrefs.SetInt(Key.is_se_mute.ToString(), this.IsSeMute);
        PlayerPrefs.SetInt(Key.voice_volume.ToString(), this.VoiceVolume);
        PlayerPrefs.SetInt(Key.is_voice_mute.ToString(), this.IsVoiceMute);
        PlayerPrefs.SetInt(Key.graphic_mode.ToString(), this.GraphicMode);
        PlayerPrefs.SetInt(Key.buttle_auto_mode.ToString(), this.ButtleAutoMode);
        PlayerPrefs.SetInt(Key.ae_notice.ToString(), this.AeNotice);
        PlayerPrefs.SetInt(Key.be_notice.ToString(), this.BeNotice);
        PlayerPrefs.SetInt(Key.event_notice.ToString(), this.EventNotice);
        PlayerPrefs.SetInt(Key.buttle_2x_mode.ToString(), this.Buttle2XMode);
    }

    public void Load()
    {
        // Only bgm_volume is tested; if it exists but another key does not, Unity's GetInt returns
        // 0 for that missing key instead of its Reset default.
        if (!PlayerPrefs.HasKey(Key.bgm_volume.ToString()))
        {
            this.Reset();
            this.Save();
            return;
        }
        this.BgmVolume = PlayerPrefs.GetInt(Key.bgm_volume.ToString());
        this.IsBgmMute = PlayerPrefs.GetInt(Key.is_bgm_mute.ToString());
        this.SeVolume = PlayerPrefs.GetInt(Key.se_volume.ToString());
        this.IsSeMute = PlayerPrefs.GetInt(Key.is_se_mute.ToString());
        this.VoiceVolume = PlayerPrefs.GetInt(Key.voice_volume.ToString());
        this.IsVoiceMute = PlayerPrefs.GetInt(Key.is_voice_mute.ToString());
        this.GraphicMode = PlayerPrefs.GetInt(Key.graphic_mode.ToString());
        this.ButtleAutoMode = PlayerPrefs.GetInt(Key.buttle_auto_mode.ToString());
        this.AeNotice = PlayerPrefs.GetInt(Key.ae_notice.ToString());
        this.BeNotice = PlayerPrefs.GetInt(Key.be_notice.ToString());
        this.EventNotice = PlayerPrefs.GetInt(Key.event_notice.ToString());
        this.Buttle2XMode = PlayerPrefs.GetInt(Key.buttle_2x_mode.ToString());
    }

    /// <summary>
    /// Volumes are on the 0 to 100 scale the view later divides by 100, so 70 plays at 0.7; all
    /// three notices start on, while auto, 2x and every mute start off.
    /// </summary>
    public void Reset()
    {
        this.BgmVolume         = 70;
        this.IsBgmMute         = 0;
        this.SeVolume          = 70;
        this.IsSeMute          = 0;
        this.VoiceVolume       = 80;
        this.IsVoiceMute       = 0;
        this.GraphicMode       = 1;
        this.ButtleAutoMode    = 0;
        this.AeNotice          = 1;
        this.BeNotice          = 1;
        this.EventNotice       = 1;
        this.Buttle2XMode      = 0;
    }

    public SettingModelData Clone()
    {
        SettingModelData newSetting = new SettingModelData();
        // On a first run this goes through Load's empty-storage path, so it also writes the
        // defaults to PlayerPrefs.
        newSetting.Load ();
        return newSetting;
    }

    /// <summary>
    /// Returns true if any of the twelve fields differs; for example, when only Buttle2XMode is 0
    /// here and 1 in obj, the result is true. All comparisons are built into the array before Any
    /// runs, and a null obj throws.
    /// </summary>
    public bool IsChangeSettings(SettingModelData obj)
    {
        return (new[] {
            !(BgmVolume       == obj.BgmVolume),
            !(IsBgmMute       == obj.IsBgmMute),
            !(SeVolume        == obj.SeVolume),
            !(IsSeMute        == obj.IsSeMute),
            !(VoiceVolume       == obj.VoiceVolume),
            !(IsVoiceMute       == obj.IsVoiceMute),
            !(GraphicMode     == obj.GraphicMode),
            !(ButtleAutoMode  == obj.ButtleAutoMode),
            !(AeNotice        == obj.AeNotice),
            !(BeNotice        == obj.BeNotice),
            !(EventNotice     == obj.EventNotice),
            !(Buttle2XMode    == obj.Buttle2XMode)
        }).Any(x => x);
    }

    /// <summary>
    /// Only exactly 1 counts as true, so a stored 2 or -1 reads as off; IsSet writes back only 1 or
    /// 0.
    /// </summary>
    public static bool Is(int    value) { return value == 1; }
    public static int  IsSet(bool value) { return value ? 1 : 0; }
}
