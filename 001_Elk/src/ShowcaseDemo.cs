/*
 * When automatic reset is enabled, tracks how long player 0 has been idle. It fades a white image
 * in over the last fadeTime seconds before resetTimer runs out, then reloads the debug snapshot.
 * Title and presenter-video scenes count as activity, and the end-title scene resets after
 * endScreenResetTimer instead.
 */
using EasyBuild;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class ShowcaseDemo : MonoBehaviour
{
    public Image fadeImage;
    public float resetTimer = 90f;
    public float endScreenResetTimer = 30f;
    public float fadeTime = 10f;

    private float _timeOfLastInput;
    private ElkBuildParameter _elkBuildConfig;


    private void Start()
    {
        _elkBuildConfig = CustomBuildParameters.GetCurrent<ElkBuildParameter>();
    }

    void Update()
    {
        if (!_elkBuildConfig.automaticGameReset)
        {
            return;
        }

        bool endScreen = MySceneManager.instance.CheckSceneLoaded("End Title Movable");

        if (MySceneManager.instance.CheckSceneLoaded("GDC StartTitle")
            || MySceneManager.instance.CheckSceneLoaded("GDC PresenterVideo"))
        {
            _timeOfLastInput = Time.time;
        }

        if (ReInput.players.GetPlayer(0).GetAnyButton()
            || Mathf.Abs(ReInput.players.GetPlayer(0).GetAxis("HorizontalL")) + Mathf.Abs(ReInput.players.GetPlayer(0).GetAxis("VerticalL")) >
            0.01f)
        {
            _timeOfLastInput = Time.time;
        }

        // Remaining time is last input plus resetTimer minus now. With 90 and 10, after 85 idle
        // seconds 5 remain and the alpha is 1 - 5/10 = 0.5.
        if ((-Time.time + _timeOfLastInput + resetTimer) < fadeTime)
        {
            fadeImage.gameObject.SetActive(true);
            fadeImage.color = new Color(1, 1, 1, 1 - ((-Time.time + _timeOfLastInput + resetTimer) / fadeTime));
        }
        else
        {
            fadeImage.gameObject.SetActive(false);
        }

        if (Time.time - _timeOfLastInput > resetTimer)
        {
            StartManager.instance.ReloadFromDebugSnapshot();
            // Restarting the timer stops the reload from repeating on the next frames.
            _timeOfLastInput = Time.time;
        }

        if (endScreen)
        {
            // The fade is timed against resetTimer only; with the defaults, this 30-second reset
            // comes before any fade starts.
            if (Time.time - _timeOfLastInput > endScreenResetTimer)
            {
                StartManager.instance.ReloadFromDebugSnapshot();
                _timeOfLastInput = Time.time;
            }
        }
    }
}
