/*
 * Replaces a TMP text with a line from the dialogue system, using the text's starting content as
 * the node name to look up. The text refreshes on enable, one frame after start, and whenever
 * DialogueRunner.OnAdd or Pause.OnPause fires. Each refresh waits until the dialogue runner is
 * ready.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Yarn.Unity;

public class DialogueToText : MonoBehaviour
{
    string _nodeName = "";
    public bool toUppercase;
    TMP_Text _text;

    void Awake()
    {
        _text = GetComponent<TMP_Text>();

        // The authored text is used as the node key. An empty text leaves the key empty, and then
        // every refresh does nothing.
        if (_text.text != "")
        {
            _nodeName = _text.text;
        }
    }

    void OnEnable()
    {
        DialogueRunner.OnAdd += UpdateText;
        Pause.OnPause += UpdateText;
        UpdateText();
    }

    void OnDisable()
    {
        DialogueRunner.OnAdd -= UpdateText;
        Pause.OnPause -= UpdateText;
    }

    IEnumerator Start()
    {
        // Waiting one frame lets text that other scripts set during startup become the key.
        yield return null;

        if (_nodeName == "" && _text.text != "")
        {
            _nodeName = _text.text;
        }

        UpdateText();
    }

    void UpdateText()
    {
        if (_nodeName == "")
        {
            return;
        }

        // Stops any pending refresh, so only the newest one writes the text.
        StopAllCoroutines();
        StartCoroutine(UpdateTextCr());
    }

    IEnumerator UpdateTextCr()
    {
        yield return new WaitUntil(()=> DialogueElk.instance && DialogueElk.instance.dialogueRunner && DialogueElk.instance.dialogueRunner.isReady);


        if (DialogueElk.instance.dialogueRunner.NodeExists(_nodeName))
        {
            string line = DialogueElk.instance.GetLineFromNodeName(_nodeName);
            if (toUppercase)
            {
                // Invariant-culture upper-casing keeps the result the same under any system
                // locale.
                line = line.ToUpperInvariant();
            }

            _text.text =line;
        }

        var button = transform.parent ? transform.parent.GetComponent<Button>() : null;
        var slider = transform.parent && transform.parent.parent ? transform.parent.parent.GetComponent<Slider>() : null;
        // Disabling and re-enabling the parent Button, or else the grandparent Slider, runs their
        // enable handling again after the text has changed.
        if (button)
        {
            button.enabled = false;
            button.enabled = true;
        }
        else if (slider)
        {
            slider.enabled = false;
            slider.enabled = true;
        }
    }
}
