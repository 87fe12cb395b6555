/*
 * Maps SettingModelData to and from the screen's sliders and toggles, and previews audio changes
 * live through SimpleAudioPlayer. setView pushes a model into the controls, getView builds a new
 * model from them, AudioReSetting applies the volumes from a model, and the slider and mute
 * handlers update playback while the user edits. Volumes sit on a 0 to 100 slider scale, are
 * divided by 100 for the player, and any mute forces the volume to 0.
 */
using Audio;
using UnityEngine;
using UnityEngine.UI;

public class SettingsView : MonoBehaviour
{
    public Slider     bgm_slider;
    public Toggle     bgm_mute;

    public Slider     se_slider;
    public Toggle     se_mute;

    public Slider     voice_slider;
    public Toggle     voice_mute;

    public Slider     graphics_slider;
    /// <summary>
    /// Each on/off setting uses a pair of toggles; setView sets the pair as opposites, and getView
    /// reads only the on toggle.
    /// </summary>
    public Toggle     buttle_auto_toggle_on;
    public Toggle     buttle_auto_toggle_off;

    public Toggle     ae_toggle_on;
    public Toggle     ae_toggle_off;

    public Toggle     be_toggle_on;
    public Toggle     be_toggle_off;

    public Toggle     event_toggle_on;
    public Toggle     event_toggle_off;

    public void setView(SettingModelData model)
    {
        this.bgm_slider.value = model.BgmVolume;
        this.bgm_mute.isOn    = SettingModelData.Is(model.IsBgmMute);

        this.se_slider.value = model.SeVolume;
        this.se_mute.isOn    = SettingModelData.Is(model.IsSeMute);

        this.voice_slider.value = model.VoiceVolume;
        this.voice_mute.isOn    = SettingModelData.Is(model.IsVoiceMute);

        // The graphic mode is held as a slider position; getView casts it back to int, dropping
        // any fraction.
        this.graphics_slider.value    = model.GraphicMode;
        bool isButtleAutoToggle       = SettingModelData.Is(model.ButtleAutoMode);
        this.buttle_auto_toggle_on.isOn  = isButtleAutoToggle;
        this.buttle_auto_toggle_off.isOn = !isButtleAutoToggle;

        bool isOnAeToggle = SettingModelData.Is(model.AeNotice);
        this.ae_toggle_on.isOn  = isOnAeToggle;
        this.ae_toggle_off.isOn = !isOnAeToggle;

        bool isOnBeToggle = SettingModelData.Is(model.BeNotice);
        this.be_toggle_on.isOn  = isOnBeToggle;
        this.be_toggle_off.isOn = !isOnBeToggle;

        bool isOnEventToggle = SettingModelData.Is(model.EventNotice);
        this.event_toggle_on.isOn  = isOnEventToggle;
        this.event_toggle_off.isOn = !isOnEventToggle;
        
        SimpleAudioPlayer.Instance.ConfigVolume();
    }
    
    public void AudioReSetting(SettingModelData model) {
        // For example, BgmVolume 70 unmuted gives 0.7, while a muted channel gets 0 whatever its
        // volume.
        SimpleAudioPlayer.Instance.SetBgmVolume (SettingModelData.Is (model.IsBgmMute) ? 0f : (float)model.BgmVolume / 100.0f);
        SimpleAudioPlayer.Instance.SetSeVolume (SettingModelData.Is (model.IsSeMute) ? 0f : (float)model.SeVolume / 100.0f);
        SimpleAudioPlayer.Instance.SetVoiceVolume (SettingModelData.Is (model.IsVoiceMute) ? 0f : (float)model.VoiceVolume / 100.0f);
    }

    public SettingModelData getView()
    {
        // Returns a new instance on every call, so callers can compare it with the stored
        // settings. Buttle2XMode is not read from any control, so it stays 0.
        return new SettingModelData {
                BgmVolume       = (int)this.bgm_slider.value,
                IsBgmMute       = SettingModelData.IsSet(this.bgm_mute.isOn),
                SeVolume        = (int)this.se_slider.value,
                IsSeMute        = SettingModelData.IsSet(this.se_mute.isOn),
                VoiceVolume        = (int)this.voice_slider.value,
                IsVoiceMute        = SettingModelData.IsSet(this.voice_mute.isOn),
                GraphicMode     = (int)this.graphics_slider.value,
                ButtleAutoMode  = SettingModelData.IsSet(this.buttle_auto_toggle_on.isOn),
                AeNotice        = SettingModelData.IsSet(ae_toggle_on.isOn),
                BeNotice        = SettingModelData.IsSet(be_toggle_on.isOn),
                EventNotice     = SettingModelData.IsSet(event_toggle_on.isOn)
            };
    }

    public void OnBgmValueChanged(Slider slider)
    {
        // While muted, moving the slider changes only the slider; OnBgmMute applies the new value
        // when the channel is unmuted.
        if (!this.bgm_mute.isOn)
        {
            SimpleAudioPlayer.Instance.SetBgmVolume(slider.value / 100.0f);
        }
    }

    public void OnSeValueChanged(Slider slider)
    {
        if (!this.se_mute.isOn)
        {
            SimpleAudioPlayer.Instance.SetSeVolume(slider.value / 100.0f);
        }
    }

    public void OnVoiceValueChanged(Slider slider)
    {
        if (!this.voice_mute.isOn)
        {
            SimpleAudioPlayer.Instance.SetVoiceVolume(slider.value / 100.0f);
        }
    }

    public void OnBgmMute(Toggle toggle)
    {
        // Unmuting restores the current slider value, so a slider at 40 plays at 0.4.
        SimpleAudioPlayer.Instance.SetBgmVolume(toggle.isOn ? 0 : this.bgm_slider.value / 100.0f);
    }

    public void OnSeMute(Toggle toggle)
    {
        // The slider value is a float, so dividing by the integer 100 still gives a fraction, for
        // example 0.55 for 55.
        SimpleAudioPlayer.Instance.SetSeVolume(toggle.isOn ? 0 : this.se_slider.value / 100);
    }

    public void OnVoiceMute(Toggle toggle)
    {
        SimpleAudioPlayer.Instance.SetVoiceVolume(toggle.isOn ? 0 : this.voice_slider.value / 100);
    }
}
