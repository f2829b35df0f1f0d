/*
 * A configurable interactable whose optional modules run when its enabled state toggles. Interact
 * calls Toggle, which runs SetState. SetStateSilent first changes the flag and any enable/disable
 * objects, and then dialogue, twin sync, audio, poster, reactors, teleport, look-at move, scene
 * load and mission completion follow in that order. Poster, reactor and some dialogue steps run as
 * separate coroutines, while a "before" dialogue and a scene load are awaited inline. _isReacting
 * and _isLoadingScene block new interactions until their work ends, and a snapshot change silently
 * resets the state to disabled.
 */
using System.Collections;
using DG.Tweening;
using Rewired;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using Yarn.Unity;

public class SimpleI : MonoBehaviour, IInteractable
{
    public enum UninteractableShader { line, grey, none }
    
    public bool interactable = true;
    public UninteractableShader uninteractableShader;

    [Space(5)]
    public bool enablerModule;
    [ShowIf("enablerModule", true)]
    public GameObject toEnable;
    [ShowIf("enablerModule", true)]
    public GameObject toEnableReverse;
    [ShowIf("enablerModule", true)]
    public SimpleI twinInteractable;

    public enum TalkToType
    {
        before,
        during,
        afterReactors,
        afterPoster
    };

    [Space(5)]
    public bool dialogueModule;
    [ShowIf("dialogueModule", true)]
    public TalkToType talkToType = TalkToType.during;
    [ShowIf("dialogueModule", true)]
    public bool talkToNodeOnlyOnce = false;

    [Space(5)]
    public bool audioEventModule;
    [ShowIf("audioEventModule", true)]
    public string eventOnEnable;
    [ShowIf("audioEventModule", true)]
    public string eventOnDisable;

    [Space(5)]
    public bool posterModule;
    [ShowIf("posterModule", true)]
    public Canvas posterCanvas;
    [ShowIf("posterModule", true)]
    public Image underlayImage;
    [ShowIf("posterModule", true)]
    public float punchScale = 0.1f;
    [ShowIf("posterModule", true)]
    public float punchTime = 0.2f;
    [ShowIf("posterModule", true)]
    public float hideTime = 0.15f;
    [ShowIf("posterModule", true)]
    public Ease hideEase = Ease.InBack;
    [ShowIf("posterModule", true)]
    public string eventShowPoster;
    [ShowIf("posterModule", true)]
    public string eventHidePoster;
    [ShowIf("posterModule", true)]
    public bool controlPosterGameObject;

    [Space(5)]
    public bool reactorModule;
    [ShowIf("reactorModule", true)]
    public Reactor[] reactors;
    [ShowIf("reactorModule", true)]
    public bool fireAllReactorsAtOnce;

    [Space(5)]
    public bool teleportModule;
    [ShowIf("teleportModule", true)]
    public TeleportationTarget teleportationTarget;

    [Space(5)] 
    public bool moveLookAtModule;
    [ShowIf("moveLookAtModule", true)]
    public Transform enabledPosition;
    [ShowIf("moveLookAtModule", true)]
    public Transform disabledPosition;

    [Space(5)] 
    public bool loadSceneModule;
    [ShowIf("loadSceneModule", true)]
    public string sceneName;

    [Space(5)] 
    public bool missionModule;
    [ShowIf("missionModule", true)]
    public MissionSO mission;

    /// <summary>
    /// _isEnabled is the toggled state that every module reads; _didTalkTo records that TalkTo ran
    /// at least once, even when no node was found.
    /// </summary>
    private bool _isEnabled;
    private bool _didTalkTo;
    private SpriteRenderer[] _spriteRenderers;
    private LookAt _lookAt;
    private ObjectLocation _location;
    /// <summary>
    /// These hold the initial activeSelf of toEnable and toEnableReverse, captured in Awake;
    /// SetStateSilent shows each object only while the state differs from this value.
    /// </summary>
    private bool _toEnableDefaultValue;
    private bool _toEnableReverseDefaultValue;
    private bool _isReacting;
    private bool _isLoadingScene;
    private UiScaler _uiScaler;

    private void Awake()
    {
        if (toEnable)
        {
            _toEnableDefaultValue = toEnable.activeSelf;
        }

        if (toEnableReverse)
        {
            _toEnableReverseDefaultValue = toEnableReverse.activeSelf;
        }

        _location = GetComponentInParent<ObjectLocation>();

        // Inactive children are included, so hidden sprites still get the material and colour
        // changes.
        _spriteRenderers = GetComponentsInChildren<SpriteRenderer>(true);

        _lookAt = GetComponentInChildren<LookAt>();

        // The poster starts hidden; with controlPosterGameObject its GameObject is deactivated
        // too, and PosterCr and its hide tween set both again.
        if (posterCanvas)
        {
            _uiScaler = posterCanvas.GetComponent<UiScaler>();

            posterCanvas.enabled = false;
            if (controlPosterGameObject)
            {
                posterCanvas.gameObject.SetActive(false);
            }
        }
    }

    void Start()
    {
        foreach (var spriteR in _spriteRenderers)
        {
            // Objects named "Shadow" keep their material; with UninteractableShader.none no
            // sprite's material is changed.
            if (spriteR.gameObject.name == "Shadow")
                continue;

            switch (uninteractableShader)
            {
                case UninteractableShader.line:
                    spriteR.sharedMaterial = MaterialHolder.instance.spriteBlackWhite;
                    break;
                case UninteractableShader.grey:
                    spriteR.sharedMaterial = MaterialHolder.instance.spriteGreyscalable;
                    break;
            }
        }

        // Subscribed here and removed in OnDestroy, so each snapshot change calls
        // SetToDefaultState.
        SnapshotManager.OnChangeSnapshot += HandleChangeSnapshot;
    }

    private void OnDestroy()
    {
        SnapshotManager.OnChangeSnapshot -= HandleChangeSnapshot;
    }

    public IInteractable Interact(DialogueAgent initiatingAgent)
    {
        // Returning null signals that no interaction took place; a toggle is refused while
        // interactable is off, while reactors are still running, or during a scene load.
        if (!_interactable || _isReacting || _isLoadingScene)
        {
            return null;
        }

        Toggle();

        return this;
    }

    public void Toggle()
    {
        StartCoroutine(SetState(!_isEnabled));
    }

    public IEnumerator SetState(bool doEnable)
    {
        // The state changes first, so every module below reads the new _isEnabled.
        SetStateSilent(doEnable);

        // Dialogue is skipped if another dialogue is already running. "before" waits for the
        // conversation to end before the other modules run, and once talked to with
        // talkToNodeOnlyOnce it starts nothing; "during" runs alongside them. afterReactors and
        // afterPoster are started by ReactorsCr and PosterCr instead.
        if (dialogueModule && !DialogueElk.instance.dialogueRunner.isDialogueRunning)
        {
            if (talkToType == TalkToType.before && (!talkToNodeOnlyOnce || !_didTalkTo))
            {
                yield return TalkTo();
            } 
            else if(talkToType == TalkToType.during)
            {
                StartCoroutine(TalkTo());
            }
        }

        if (enablerModule && twinInteractable)
        {
            // The twin mirrors this object's state silently and runs none of its own modules.
            twinInteractable.SetStateSilent(_isEnabled);
        }
        if (audioEventModule)
        {
            if (_isEnabled)
            {
                Audio.Event(eventOnEnable, gameObject);
            }
            else
            {
                Audio.Event(eventOnDisable, gameObject);
            }
        }
        if (posterModule)
        {
            StartCoroutine(PosterCr());
        }
        if (reactorModule)
        {
            StartCoroutine(ReactorsCr());
        }
        if (teleportModule)
        {
            TeleportationManager.instance.TeleportTo(teleportationTarget);
        }
        if (moveLookAtModule)
        {
            _lookAt.transform.position = _isEnabled ? enabledPosition.position : disabledPosition.position;
        }
        if (loadSceneModule)
        {
            // The string lock key and _isLoadingScene hold input and block Interact until the
            // LoadScene coroutine finishes.
            _isLoadingScene = true;
            var loadLock = "SimpleILoadLock";
            LockManager.SetLock(loadLock, LockManager.LockType.timedAction);
            yield return MySceneManager.instance.LoadScene(sceneName, true);
            LockManager.Unlock(loadLock);
            _isLoadingScene = false;
        }
        if (missionModule)
        {
            MissionManager.instance.CompleteMission(mission);
        }
    }

    public void SetStateSilent(bool doEnable)
    {
        _isEnabled = doEnable;

        if (enablerModule)
        {
            // Example: toEnable starts active, so its default is true; enabling gives true == true
            // and hides it, and disabling shows it again. An initially inactive object behaves the
            // other way round.
            toEnable.SetActive((_isEnabled == _toEnableDefaultValue) ? false : true);
            if (toEnableReverse)
            {
                toEnableReverse.SetActive((_isEnabled == _toEnableReverseDefaultValue) ? false: true);
            }
        }
    }

    private IEnumerator TalkTo()
    {
        // The node is looked up from this GameObject's name and the parent ObjectLocation's
        // location.
        var node = DialogueElk.instance.GetHierarchicalNode(name, _location.myLocation);

        if (node != null && (!talkToNodeOnlyOnce || !_didTalkTo))
        {
            DialogueElk.instance.dialogueRunner.StartDialogue(node);
        }
        // This is set even when no node exists, so a "before" dialogue with talkToNodeOnlyOnce is
        // tried at most once.
        _didTalkTo = true;
        yield return new WaitWhile(() => DialogueElk.instance.dialogueRunner.isDialogueRunning);

        // After each talk, once the Yarn variable $iCount reaches 40 or more, the named mission is
        // completed.
        if (VariableStorageElk.instance.GetValue("$iCount").AsNumber >= 40)
        {
            MissionManager.instance.CompleteMission("Find_AllClickyThings");
        }

    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    private void HandleChangeSnapshot(Snapshot newSnapshot)
    {
        SetToDefaultState();
    }

    public void SetToDefaultState()
    {
        // This reset is silent: only the flag and the enable/disable objects change, and no audio,
        // poster or dialogue runs.
        SetStateSilent(false);
    }

    private bool _interactable = true;
    void Update()
    {
        // Polled every frame, so changes to the public field, including those from the
        // SetInteractable Yarn command, recolour the sprites white when interactable and black
        // otherwise, shadows excluded.
        if (_interactable != interactable)
        {
            _interactable = interactable;

            foreach (var spriteR in _spriteRenderers)
            {
                if (spriteR.gameObject.name == "Shadow")
                    continue;

                spriteR.color = _interactable ? Color.white : Color.black;
            }
        }
    }

    #region Poster module

    public LookAt GetLookAt()
    {
        return _lookAt;
    }

    private IEnumerator PosterCr()
    {
        // Kills a still-running hide tween without completing it, so its OnComplete cannot disable
        // the canvas that is about to be shown.
        posterCanvas.transform.DOKill(complete: false);
        LockManager.SetLock(this, LockManager.LockType.dialogue);
        if (controlPosterGameObject)
        {
            posterCanvas.gameObject.SetActive(true);
        }

        posterCanvas.enabled = true;

        // The UiScaler's current scale is used when present, so the rest pose matches the scaled
        // UI; the punch is relative to it, e.g. punchScale 0.1 on scale 2 punches by 0.2.
        Vector3 currentScale = _uiScaler ? _uiScaler.CurrentScaleVec3 : Vector3.one;

        posterCanvas.transform.localScale = currentScale;

        posterCanvas.transform.DOPunchScale(punchScale * currentScale, punchTime);

        if (underlayImage)
        {
            underlayImage.DOFade(0.5f, 0.2f);
        }

        Audio.Event(eventShowPoster, gameObject);

        // One frame passes before polling, so a button-down from the current frame cannot close
        // the poster. After that, "A" or "B" from player 0 closes it, but only once any running
        // dialogue has ended.
        yield return null;

        yield return new WaitUntil(() => ReInput.players.GetPlayer(0).GetButtonDown("A") || ReInput.players.GetPlayer(0).GetButtonDown("B"));

        yield return new WaitWhile(() => DialogueElk.instance.dialogueRunner.isDialogueRunning);

        if (dialogueModule && talkToType == TalkToType.afterPoster)
        {
            StartCoroutine(TalkTo());
        }

        // The dialogue lock is released before the hide tween starts, so input returns while the
        // poster is still shrinking.
        LockManager.Unlock(this);

        Audio.Event(eventHidePoster, gameObject);

        if (underlayImage)
        {
            underlayImage.DOFade(0f, 0.2f);
        }

        posterCanvas.transform.DOScale(0, hideTime).SetEase(hideEase).OnComplete(() =>
        {
            if (controlPosterGameObject)
            {
                posterCanvas.gameObject.SetActive(false);
            }

            posterCanvas.enabled = false;
        });
    }
    
    #endregion

    #region Reactor module

    private IEnumerator ReactorsCr()
    {
        // While this is true, Interact refuses new toggles.
        _isReacting = true;
        var reactorCoroutines = new System.Collections.Generic.List<Coroutine>();

        // Enabling sends "poke" to each reactor and disabling sends null. With
        // fireAllReactorsAtOnce, every reaction starts immediately and all are awaited afterwards;
        // otherwise each one finishes before the next starts.
        if (_isEnabled)
        {
            foreach (var reactor in reactors)
            {
                if (fireAllReactorsAtOnce)
                {
                    reactorCoroutines.Add(reactor.React("poke"));
                }
                else
                {
                    yield return reactor.React("poke");
                }
            }
        }
        else
        {
            foreach (var reactor in reactors)
            {
                if (fireAllReactorsAtOnce)
                {
                    reactorCoroutines.Add(reactor.React(null));
                }
                else
                {
                    yield return reactor.React(null);
                }
            }
        }

        foreach (var reactorCoroutine in reactorCoroutines)
        {
            yield return reactorCoroutine;
        }

        _isReacting = false;

        // The afterReactors dialogue starts only after every reaction has finished.
        if (dialogueModule && talkToType == TalkToType.afterReactors)
        {
            StartCoroutine(TalkTo());
        }
    }

    #endregion

    #region Yarn support

    [YarnCommand("SetInteractable")]
    public void SetInteractable(string newIsInteractable)
    {
        // bool.Parse accepts "true" or "false" in any letter case and throws FormatException for
        // anything else; Update picks up the new value on the next frame.
        interactable = bool.Parse(newIsInteractable);
    }

    public bool GetIsInteractable()
    {
        return interactable;
    }

    #endregion
}
