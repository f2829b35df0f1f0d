/*
 * Binds a UI Slider to one float setting in SettingsManager and plays menu sounds on navigation.
 * The slider loads the setting at Start, on every enable, on pause and whenever settings are
 * reloaded. While the slider is enabled, user changes go straight back through the onValueChanged
 * listener. Up or down moves play a sound for any setting, but left and right play sounds only for
 * the master and sfx volume settings.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CustomSlider : MonoBehaviour, IMoveHandler
{
    public SettingsManager.Setting setting;

    Slider _slider;

    private void Awake()
    {
        _slider = GetComponent<Slider>();
        // The pause subscription lives in Awake and OnDestroy, so it stays active while the object
        // is disabled, unlike the reload subscription.
        Pause.OnPause += HandlePause;
    }

    private void OnDestroy()
    {
        Pause.OnPause -= HandlePause;
    }

    private void Start()
    {
        UpdateValue();
    }

    private void UpdateValue()
    {
        // Setting the value fires onValueChanged whenever the value actually changes, which writes
        // the same value back to SettingsManager.
        _slider.value = SettingsManager.instance.GetFloatSetting(setting);
    }

    private void OnEnable()
    {
        _slider.onValueChanged.AddListener(HandleSliderValueChange);
        SettingsManager.onSettingsReloaded += UpdateValue;
        UpdateValue();
    }

    private void OnDisable()
    {
        _slider.onValueChanged.RemoveListener(HandleSliderValueChange);
        SettingsManager.onSettingsReloaded -= UpdateValue;
    }

    private void HandleSliderValueChange(float newValue)
    {
        SettingsManager.instance.SetFloatSetting(setting, newValue);
    }

    private void HandlePause()
    {
        _slider.value = SettingsManager.instance.GetFloatSetting(setting);
    }

    public void OnMove(AxisEventData eventData)
    {
        if (eventData.moveDir == MoveDirection.Down || eventData.moveDir == MoveDirection.Up)
        {
            Audio.Event("menu_up_down");
            return;
        }
        else if (eventData.moveDir == MoveDirection.Right)
        {
            if (setting == SettingsManager.Setting.masterVolume)
            {
                Audio.Event("menu_right_music");
                return;
            }
            else if (setting == SettingsManager.Setting.sfxVolume)
            {
                Audio.Event("menu_right");
                return;
            }
        }
        else if (eventData.moveDir == MoveDirection.Left)
        {
            if (setting == SettingsManager.Setting.masterVolume)
            {
                Audio.Event("menu_left_music");
                return;
            }
            else if (setting == SettingsManager.Setting.sfxVolume)
            {
                Audio.Event("menu_left");
                return;
            }
        }
    }
}
