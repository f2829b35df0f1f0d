/*
 * Asset describing one story point: the scenes and dialogue node to load, its Yarn programs,
 * weather, time of day, mission, audio setup and map position. SnapshotChapter orders these
 * assets, and Condition tests their weather and timeOfDay.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;


[CreateAssetMenu(fileName = "Snapshot", menuName = "ScriptableObjects/Snapshot")]
public class Snapshot : ScriptableObject
{
    [Header("Time Capsule")]
    public string timecapsuleLink;
    public LoadCondition timecapsuleLoadCondition;
    
    [Header("Other")]
    public SnapshotWidget snapshotWidget;
    public string location;
    public string playerCharacter;
    public string startDialogueNode;
    public string explorationScene;
    public string scene;
    public TransitionData customTransition;
    public YarnProgram[] textAssets;
    /// <summary>
    /// Condition matches this with a bitwise AND, so a value combining several flags matches any of
    /// them.
    /// </summary>
    public Weather weather = Weather.normal;
    public TimeOfDay timeOfDay;
    public MissionSO mission;

    [Header("Audio")]
    public TransitionAudioEvents transitionAudioEvents;
    public bool disableDialogueMusicFade;
    public SoundBankLoad[] soundbanksToLoad;
    [Header("Map")]
    public WorldMapPositionSO snapshotGoto;
}
