/*
 * Stores one transition's settings as an asset that TransitionCanvas reads at the start of each
 * run. The Odin attributes only hide fields in the Inspector that the chosen type does not read,
 * such as narration for none and for inAndOutOfDream.
 */
using Sirenix.OdinInspector;

using UnityEngine;

[CreateAssetMenu(fileName = "Transition", menuName = "ScriptableObjects/Transition")]
public class TransitionData : ScriptableObject
{
    public TransitionType transitionType;

    [HideIf("transitionType", TransitionType.none)]
    public bool showLoadingIndicator;

    public bool useRealTime;

    [HideIf("transitionType", TransitionType.none)]
    [HideIf("transitionType", TransitionType.inAndOutOfDream)]
    [Header("Narration")]
    public bool hasNarration;

    [HideIf("transitionType", TransitionType.none)]
    [HideIf("transitionType", TransitionType.inAndOutOfDream)]
    [ShowIf("hasNarration")]
    public string narration;

    [Header("Animation Curves")]
    public bool usesTransitionOutCurve;
    [ShowIf("usesTransitionOutCurve")]
    public AnimationCurve transitionOutCurve;

    [Header("Audio Events")]
    [HideIf("transitionType", TransitionType.none)]
    public string[] startEvents;

    [HideIf("transitionType", TransitionType.none)]
    public string[] beforeNarrationEvents;

    [HideIf("transitionType", TransitionType.none)]
    public string[] afterNarrationEvents;

    [HideIf("transitionType", TransitionType.none)]
    public string[] endEvents;

    /// <summary>
    /// Given in seconds. In the dream types, transitionTimeOut for intoDream and transitionTimeIn
    /// for outOfDream instead set how long the dream effect stays on.
    /// </summary>
    [HideIf("transitionType", TransitionType.none)]
    public float transitionTimeIn = 0.15f;

    [ShowIf("transitionType", TransitionType.inAndOutOfDream)]
    public float transitionTimeMid = 0.15f;

    [HideIf("transitionType", TransitionType.none)]
    public float transitionTimeOut = 0.15f;

    /// <summary>
    /// Fades ignore its alpha because they start from zero, but outOfDream and inAndOutOfDream
    /// apply the colour with its own alpha.
    /// </summary>
    [HideIf("transitionType", TransitionType.none)]
    public Color transitionColor = Color.white;
}
