/*
 * Drives a character either from analogue input or by scripted movement, and exposes many of its
 * actions as Yarn dialogue commands. NpcUpdate moves the transform toward a follow target or a
 * walk target with rubber-banded speed, chaining path points and sit poses on arrival, while
 * PlayerUpdate moves it from the stick and slides it along obstacles through
 * DetermineNextPosition. LateUpdate then infers isMoving from each frame's position change when
 * the player is not in control and sets the animator bool chosen by SetMoveStyle. BackAway and
 * KeepAway pick a free spot with TestPositionOk, reuse WalkTo and turn once the walk ends.
 */
using System.Collections;
using UnityEngine;
using Yarn.Unity;
using Debug = UnityEngine.Debug;
using UnityEngine.Rendering;
using DG.Tweening;
using Sirenix.OdinInspector;
using System;
using System.Globalization;
using Object = UnityEngine.Object;

public class NpcCharacter : Character {
    /// <summary>
    /// Chooses the speed and animator bool applied by SetMoveStyle; god runs at 2.6 times runSpeed.
    /// </summary>
    public enum MoveStyle {
        normal,
        slow,
        god
    }

    /// <summary>
    /// Played once in Start unless empty.
    /// </summary>
    public string defaultAnimation;
    public float runSpeed;
    /// <summary>
    /// Follow movement pulls toward the target only beyond this distance.
    /// </summary>
    public float followDistance;
    /// <summary>
    /// Closer than this, the character is pushed directly away from its follow target.
    /// </summary>
    public float followPushDistance;
    /// <summary>
    /// Arrival radius; once inside it the character snaps exactly onto walkToTarget.
    /// </summary>
    public float walkToDistance;
    /// <summary>
    /// Evaluated at the current distance and added to the move speed, so a follower that has fallen
    /// far behind closes the gap faster.
    /// </summary>
    public AnimationCurve followRubberBanding;
    public AnimationCurve moveToRubberBanding;
    /// <summary>
    /// Name of a scene object followed from Start unless empty.
    /// </summary>
    public string defaultFollow;
    // PUBLIC



    public Transform cameraFollowTarget;



    public bool playerControllable;
    /// <summary>
    /// Speed in units per second above which LateUpdate counts the character as moving.
    /// </summary>
    public float moveThreshold = .2f;

    public ObjectLocation myObjectLocation { get; private set; }
    public bool retainControlOnDialogue { get; private set; }

    /// <summary>
    /// True for a player-controllable character unless a dialogue lock is held, and even then while
    /// retainControlOnDialogue is set.
    /// </summary>
    public override bool hasPlayerControl {
        get {
            return playerControllable && (!LockManager.CheckLock(LockManager.LockType.Dialogue) ||
                                          retainControlOnDialogue);
        }
    }


    public bool isWalkingToTarget { get; private set; }

    public Vector3 walkToTarget { get; private set; }

    /// <summary>
    /// Passed to Turn once neither following nor walking is active, then cleared; empty means no
    /// turn.
    /// </summary>
    public string walkToTurn { get; private set; } = "";



    public bool isMoving { get; private set; }

    public ArmAnimation armL;
    public ArmAnimation armR;

    /// <summary>
    /// Multiplies the vertical part of every move, so vertical travel runs at a different rate than
    /// horizontal.
    /// </summary>
    public float scaleDownY;

    public PlayerAnimationEvents playerAnimationEvents;

    public float walkSlowlySpeed = 2;

    public Transform butt;
    /// <summary>
    /// Margin added to the dot product that NpcUpdate uses to slow down or stop while waiting for
    /// _waitForTarget.
    /// </summary>
    public float waitForDistance;
    public float talkToPeopleDistance = 1f;
    public SortingGroup sortingGroup { get; private set; }

    public LanternLight lanternLight;

    public CharacterTurnSprite headTurnSprite;
    public float lookForwardDistance;
    public LayerMask lookForwardLayer;
    public AnimationCurve lookForwardAvoidAmount;

    public float lookForwardNormalAdd;


    /// <summary>
    /// Its shape is cast in DetermineNextPosition and overlapped in TestPositionOk, which ignores
    /// hits on this collider itself.
    /// </summary>
    public CapsuleCollider2D bumpIntoThingsCollider;

    /// <summary>
    /// Angle between the world position vector and the last hit normal; compared with previousAngle
    /// to decide whether to keep sliding.
    /// </summary>
    private float currentAngle;
    private float previousAngle;
    /// <summary>
    /// Counts slide passes in DetermineNextPosition and is reset once it reaches
    /// maxCollisionPasses.
    /// </summary>
    private int recursiveCollisionPasses;

    public MoveStyle currentMoveStyle { get; private set; }

    /// <summary>
    /// Returns null when no object has that name or it has no NpcCharacter.
    /// </summary>
    public static NpcCharacter GetNpcCharacter(string characterName) {
        var go = GameObject.Find(characterName);
        if (go) {
            var npcCharacter = go.GetComponent<NpcCharacter>();
            if (npcCharacter) return npcCharacter;
        }

        return null;
    }

    /// <summary>
    /// When set, follow movement takes precedence over walking to a target in NpcUpdate.
    /// </summary>
    ObjectLocation _followTarget;
    Rigidbody2D _rigidbody2D;
    float _walkToStartTime;
    /// <summary>
    /// Set by Sit; on arrival the animator bool sit_ plus the sit direction is set and this is
    /// cleared.
    /// </summary>
    Sittable _sitTarget;
    Collider2D _yarnCollider;


    /// <summary>
    /// Animator bool written with the moving state, chosen by SetMoveStyle.
    /// </summary>
    string _moveParameter;
    float _currentMoveSpeed;

    /// <summary>
    /// Path being walked point by point; _pathPosition is the index of the point currently walked
    /// to.
    /// </summary>
    ElkPath _currentPath;
    int _pathPosition;

    /// <summary>
    /// While true, NpcUpdate returns before any follow or walk movement.
    /// </summary>
    bool _pauseCurrentWalking;

    /// <summary>
    /// Seconds since LateUpdate last saw movement.
    /// </summary>
    float _timeSinceMoving;


    /// <summary>
    /// SetMoveStyle runs here so _moveParameter and _currentMoveSpeed are set before any update
    /// reads them.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        _lastPosition = transform.position;
        myObjectLocation = GetComponent<ObjectLocation>();
        _rigidbody2D = GetComponent<Rigidbody2D>();
        _yarnCollider = GetComponent<Collider2D>();
        sortingGroup = GetComponentInChildren<SortingGroup>();
        SetMoveStyle(MoveStyle.normal);
    }

    /// <summary>
    /// Paired with OnDisable so the visibility handler is removed whenever the component is
    /// disabled.
    /// </summary>
    private void OnEnable() {
        myObjectLocation.OnUpdateVisible += HandleUpdateVisible;
    }

    private void OnDisable() {
        myObjectLocation.OnUpdateVisible -= HandleUpdateVisible;
    }

    void Start() {
        if (defaultAnimation != "") dollAnimator.Play(defaultAnimation);
        if (defaultFollow != "") Follow(defaultFollow);
    }

    protected override void NpcUpdate() {
        base.NpcUpdate();
        // A player-controllable character driven by script is made kinematic, so physics forces do
        // not move it while its transform is translated directly.
        if (playerControllable) GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;

        if (_pauseCurrentWalking) return;

        // Let d be the dot product of the vectors to the waited-for object and to the goal, plus
        // waitForDistance. If d is below -5 the character stands still; between -5 and 0 speed is
        // scaled by 1/(1-d), e.g. d = -1 gives 0.5 and d = -4 gives 0.2; at 0 or above speed is
        // unchanged.
        float waitingMultiplier = 1;
        if (_waitForTarget) {
            Vector2 to = Vector2.zero;
            if (_followTarget) to = _followTarget.transform.position - transform.position;
            else if (isWalkingToTarget) to = walkToTarget - transform.position;
            Vector2 betweenToWaitFor = _waitForTarget.position - transform.position;
            if (Vector2.Dot(betweenToWaitFor, to) + waitForDistance < -5.0f) {
                return;
            }

            if (Vector2.Dot(betweenToWaitFor, to) + waitForDistance < 0) {
                waitingMultiplier = -1 / (Vector2.Dot(betweenToWaitFor, to) + waitForDistance - 1);
            }
        }

        if (_followTarget) {
            Vector2 dir = _followTarget.transform.position - transform.position;
            float magnitude = dir.magnitude;
            if (magnitude > followDistance) {
                // Example: with speed 4 and the curve giving 2 at this distance, the follower
                // moves at 6 units per second along the unit direction.
                var velocity = _currentMoveSpeed + followRubberBanding.Evaluate(magnitude);
                var offset = dir / magnitude * velocity * Time.deltaTime * waitingMultiplier;
                offset.y *= scaleDownY;
                transform.Translate(offset);
            }

            if (magnitude < followPushDistance) {
                var pushVelocity = _currentMoveSpeed + followRubberBanding.Evaluate(followPushDistance - magnitude);
                // Moves back along the reverse of dir with speed rubber-banded by how far inside
                // followPushDistance it is.
                var pushOffset = -dir / magnitude * pushVelocity * Time.deltaTime * waitingMultiplier;
                pushOffset.y *= scaleDownY;
                transform.Translate(pushOffset);
            }

            // Beyond 20 units the follower jumps to half a unit from the target, on the side it
            // was already on.
            if (magnitude > 20) {
                transform.position = (transform.position - _followTarget.transform.position).normalized *
                                     .5f + _followTarget.transform.position;
            }
        }
        else if (isWalkingToTarget) {
            Vector2 dir = walkToTarget - transform.position;
            float magnitude = dir.magnitude;
            if (magnitude > walkToDistance) {
                var velocity = _currentMoveSpeed + moveToRubberBanding.Evaluate(magnitude);
                var offset = dir / magnitude * velocity * Time.deltaTime * waitingMultiplier;
                offset.y *= scaleDownY;
                transform.Translate(offset);
            }
            else {
                // Snapping on arrival stops further movement and ends the walk before any sit or
                // path step.
                transform.position = walkToTarget;
                isWalkingToTarget = false;

                if (_sitTarget) {
                    dollAnimator.SetBool("sit_" + _sitTarget.sitDirection, true);
                    _sitTarget = null;
                }
                else if (_currentPath) {
                    // Advances to the next path point, again turning "f"; after the last point the
                    // walk simply ends.
                    _pathPosition++;
                    if (_currentPath.points.Length > _pathPosition) {
                        WalkTo(_currentPath.points[_pathPosition], "f");
                    }
                }
            }
        }
        else {
            // Reached only while neither following nor walking, so a pending turn runs once the
            // walk has finished.
            if (walkToTurn != "") {
                Turn(walkToTurn);
                walkToTurn = "";
            }

            _rigidbody2D.velocity = Vector2.zero;
        }
    }


    protected override void PlayerUpdate() {
        base.PlayerUpdate();

        // Switched to dynamic so physics collisions act on the player-controlled body.
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        Vector2 dir = InputModifier.GetLeftAnalogueInput();

        //stop moving
        if (dir.magnitude < .05f) {
            isMoving = false;
            _rigidbody2D.velocity = Vector2.zero;
            if (isMoving != dollAnimator.GetBool(_moveParameter)) dollAnimator.SetBool(_moveParameter, false);
            return;
        }

        // Clamped to unit length so diagonal input is not faster than straight input.
        dir = Vector2.ClampMagnitude(dir, 1);
        // direction is only updated when the base class has not locked the walking direction.
        if (!CheckIsWalkingDirectionLocked()) direction = dir;

        //movement vector
        dir.y *= scaleDownY;
        Vector2 offset = dir * _currentMoveSpeed * Time.deltaTime;

        //extended collision check
        Vector2 newOffset = DetermineNextPosition(offset, dir);

        transform.Translate(newOffset, Space.World);
        isMoving = true;

        if (!DialogueElk.instance.dialogueRunner.isDialogueRunning) {
            // Looks at the nearest look-at target when it is under 4 units away and the x parts of
            // the two directions do not clearly point opposite ways.
            if (NearestLookAt.instance.distance < 4 && direction.x * NearestLookAt.instance.direction.x > -.1f) {
                face.LookAt(NearestLookAt.instance.transform);
            }
            else {
                face.LookAtNothing();
            }
        }

        if (isMoving != dollAnimator.GetBool(_moveParameter)) dollAnimator.SetBool(_moveParameter, true);
    }

    /// <summary>
    /// Set while paused and cleared after the first unpaused LateUpdate, so a character that was
    /// moving stays marked as moving on that frame even if its frame delta is small.
    /// </summary>
    bool _justUnpaused;

    /// <summary>
    /// Returns early while paused, so no animation updates run and _lastPosition is not refreshed.
    /// </summary>
    void LateUpdate() {
        if (Pause.instance.isPaused) {
            _justUnpaused = true;
            return;
        }

        if (!hasPlayerControl) {
            Vector2 delta = (Vector2) transform.position - _lastPosition;
            // Speed is frame delta over deltaTime; e.g. 0.01 units in 1/60 s is 0.6 units per
            // second, above the default 0.2, so the character counts as moving.
            isMoving = delta.magnitude / Time.deltaTime > moveThreshold || (isMoving && _justUnpaused);
            if (isMoving != dollAnimator.GetBool(_moveParameter)) dollAnimator.SetBool(_moveParameter, isMoving);
            // The facing follows the actual movement direction unless it is locked.
            if (isMoving && !CheckIsWalkingDirectionLocked()) direction = delta.normalized;
        }

        if (isMoving)
            _timeSinceMoving = 0;
        else _timeSinceMoving += Time.deltaTime;


        // Stored for the next frame's delta.
        _lastPosition = transform.position;

        UpdateAnimation();

        _justUnpaused = false;
    }

    /// <summary>
    /// Only for a player-controllable character, disables the cached Collider2D whenever visibility
    /// updates.
    /// </summary>
    private void HandleUpdateVisible() {
        if (playerControllable) _yarnCollider.enabled = false;
    }

    public void PauseCurrentWalking() {
        _pauseCurrentWalking = true;
    }

    public void UnpauseCurrentWalking() {
        _pauseCurrentWalking = false;
        _walkToStartTime = Time.time;
    }

    /// <summary>
    /// The named object must exist and carry an ObjectLocation; following is also registered with
    /// this character's ObjectLocation and walking is unpaused.
    /// </summary>
    [YarnCommand("Follow")]
    public void Follow(string followTarget) {
        _followTarget = GameObject.Find(followTarget).GetComponent<ObjectLocation>();
        myObjectLocation.Follow(_followTarget);
        UnpauseCurrentWalking();
    }

    [YarnCommand("StopFollow")]
    public void StopFollow() {
        _followTarget = null;
        myObjectLocation.StopFollow();
    }


    /// <summary>
    /// Takes "index,turn", e.g. "3,l" walks to hotspot 3 of this character's own location and then
    /// turns "l"; the index is parsed with the invariant culture.
    /// </summary>
    [YarnCommand("WalkTo")]
    public void WalkTo(string hotspotInstruction) {
        var splitString = hotspotInstruction.Split(',');
        WalkTo(int.Parse(splitString[0], CultureInfo.InvariantCulture.NumberFormat), splitString[1]);
    }

    /// <summary>
    /// Same format as the one-argument command, but looks the hotspot up in customLocation; nothing
    /// happens when no hotspot is found.
    /// </summary>
    [YarnCommand("WalkTo")]
    public void WalkTo(string customLocation, string hotspotInstruction) {
        var splitString = hotspotInstruction.Split(',');
        var hotspot = HotspotHolder.GetHotspot(int.Parse(splitString[0], CultureInfo.InvariantCulture.NumberFormat),
            customLocation);
        if (hotspot) WalkTo(hotspot, splitString[1]);
    }

    /// <summary>
    /// Does nothing when no hotspot with that index exists in this character's location.
    /// </summary>
    public void WalkTo(int hotspotIndex, string turnDirection) {
        var hotspot = HotspotHolder.GetHotspot(hotspotIndex, myObjectLocation.myLocation);
        if (hotspot) WalkTo(hotspot, turnDirection);
    }

    public void WalkTo(Hotspot hotspot, string turnDirection) {
        WalkTo(hotspot.transform.position, turnDirection);
    }

    /// <summary>
    /// Every WalkTo overload ends here; it also unpauses walking.
    /// </summary>
    public void WalkTo(Vector3 targetPosition, string turnDirection) {
        walkToTarget = targetPosition;
        walkToTurn = turnDirection;
        _walkToStartTime = Time.time;
        isWalkingToTarget = true;
        UnpauseCurrentWalking();
    }


    /// <summary>
    /// Unknown path names are ignored; the walk starts at point 0 and each point is walked to with
    /// turn "f".
    /// </summary>
    [YarnCommand("FollowPath")]
    public void FollowPath(string pathName) {
        if (ElkPath.paths.TryGetValue(pathName, out _currentPath)) {
            _pathPosition = 0;
            WalkTo(_currentPath.points[_pathPosition], "f");
        }
    }

    /// <summary>
    /// Also cancels the current walk target, not only the path.
    /// </summary>
    [YarnCommand("StopFollowPath")]
    public void StopFollowPath() {
        _currentPath = null;
        isWalkingToTarget = false;
    }

    Transform _waitForTarget;

    /// <summary>
    /// An unknown name leaves any previous wait target in place.
    /// </summary>
    [YarnCommand("WaitFor")]
    public void WaitFor(string objectName) {
        var go = GameObject.Find(objectName);
        if (go) _waitForTarget = go.transform;
    }

    [YarnCommand("EndWaitFor")]
    public void EndWaitFor() {
        _waitForTarget = null;
    }

    [YarnCommand("Sit")]
    public void Sit(string thingWithSittable) {
        var go = GameObject.Find(thingWithSittable);
        if (go) {
            var sittable = go.GetComponentInChildren<Sittable>();
            if (sittable) {
                _sitTarget = sittable;
                // Offsets the target by the butt's position relative to the character so the butt
                // lands on the seat; e.g. a butt 0.3 below the pivot gives a target 0.3 above the
                // seat.
                WalkTo(sittable.transform.position - butt.position + transform.position,
                    sittable.sitDirection.ToString());
            }
        }
    }

    [YarnCommand("EnableRetainControl")]
    public void EnableRetainControl() {
        retainControlOnDialogue = true;
    }

    [YarnCommand("DisableRetainControl")]
    public void DisableRetainControl() {
        retainControlOnDialogue = false;
    }

    /// <summary>
    /// Uses a default arm time of 0.4 seconds.
    /// </summary>
    [YarnCommand("Point")]
    public void Point(string side, string objectWithLookAt) {
        Point(side, objectWithLookAt, ".4");
    }

    /// <summary>
    /// Nothing happens when no look-at target has that name; time is parsed with the invariant
    /// culture.
    /// </summary>
    [YarnCommand("Point")]
    public void Point(string side, string objectWithLookAt, string time) {
        var target = LookAt.GetLookAtTransform(objectWithLookAt);
        if (target) {
            Point(side, target, float.Parse(time, CultureInfo.InvariantCulture.NumberFormat));
        }
    }

    /// <summary>
    /// targetSide "l", in any case, picks the other character's left arm hold target, anything else
    /// the right; nothing happens when the character or target is missing.
    /// </summary>
    [YarnCommand("HoldHand")]
    public void HoldHand(string mySide, string character, string targetSide, string time) {
        var otherNpc = GetNpcCharacter(character);
        if (otherNpc) {
            var target = targetSide.Equals("l", StringComparison.InvariantCultureIgnoreCase)
                ? otherNpc.armL.holdTarget
                : otherNpc.armR.holdTarget;
            if (target) Point(mySide, target, float.Parse(time, CultureInfo.InvariantCulture.NumberFormat));
        }
    }

    /// <summary>
    /// Any side other than "l", in any case, selects the right arm.
    /// </summary>
    public void Point(string side, Transform target, float time) {
        ArmAnimation arm;
        if (side.Equals("l", StringComparison.InvariantCultureIgnoreCase)) {
            arm = armL;
        }
        else {
            arm = armR;
        }

        arm.SetArmTarget(target, time);
    }

    [YarnCommand("StopPoint")]
    public void StopPoint() {
        armL.UnsetArmTarget();
        armR.UnsetArmTarget();
    }

    [YarnCommand("ShineLight")]
    public void ShineLight(string objectWithLookAt, string scale) {
        lanternLight.SetTarget(LookAt.GetLookAtTransform(objectWithLookAt),
            float.Parse(scale, CultureInfo.InvariantCulture.NumberFormat));
    }

    /// <summary>
    /// A null target with scale 1 ends the lantern targeting.
    /// </summary>
    [YarnCommand("StopShineLight")]
    public void StopShineLight() {
        lanternLight.SetTarget(null, 1);
    }

    [YarnCommand("CloseEyes")]
    public void CloseEyes() {
        playerAnimationEvents.CloseEyes();
    }

    [YarnCommand("OpenEyes")]
    public void OpenEyes() {
        playerAnimationEvents.OpenEyes();
    }

    [YarnCommand("StartCrying")]
    public void SetCryingWhites() {
        face.SetCryingWhites();
    }

    [YarnCommand("StopCrying")]
    public void SetNormalWhites() {
        face.SetNormalWhites();
    }

    public void SetHandSkinL(HandSkin handSkin) {
        armL.SetHandSkin(handSkin);
    }

    public void SetHandSkinR(HandSkin handSkin) {
        armR.SetHandSkin(handSkin);
    }

    /// <summary>
    /// Returns the coroutine so callers can yield on it until the back-away finishes.
    /// </summary>
    public Coroutine BackAway(Transform fromThis) {
        return StartCoroutine(BackAwayCr(fromThis));
    }

    /// <summary>
    /// Only acts within 1.5 units of fromThis. Candidates around fromThis are tried in order and
    /// the first free one is used: same side at 1.25 and 1, then diagonals on the same side, then
    /// on the opposite side, then straight left or right; Mathf.Sign returns 1 for zero, so a
    /// character directly above counts as on the right.
    /// </summary>
    private IEnumerator BackAwayCr(Transform fromThis) {
        Vector3 direction = transform.position - fromThis.position;
        if (direction.magnitude > 1.5f) {
            yield break;
        }

        Vector2 checkPos = fromThis.position + new Vector3(Mathf.Sign(direction.x) * 1.25f, 0, 0);
        if (!TestPositionOk(checkPos)) {
            checkPos = fromThis.position + new Vector3(Mathf.Sign(direction.x) * (1), 0, 0);
            if (!TestPositionOk(checkPos)) {
                checkPos = fromThis.position + new Vector3(Mathf.Sign(direction.x) * (1), Mathf.Sign(direction.y) * .5f, 0);
                if (!TestPositionOk(checkPos)) {
                    checkPos = fromThis.position + new Vector3(Mathf.Sign(direction.x) * (.75f), Mathf.Sign(direction.y) * .3f, 0);
                    if (!TestPositionOk(checkPos)) {
                        checkPos = fromThis.position + new Vector3(Mathf.Sign(direction.x) * (1), -Mathf.Sign(direction.y) * .5f, 0);
                        if (!TestPositionOk(checkPos)) {
                            checkPos = fromThis.position + new Vector3(Mathf.Sign(direction.x) * (.75f), -Mathf.Sign(direction.y) * .3f, 0);
                            if (!TestPositionOk(checkPos)) {
                                checkPos = fromThis.position + new Vector3(-Mathf.Sign(direction.x) * (1), Mathf.Sign(direction.y) * .5f, 0);
                                if (!TestPositionOk(checkPos)) {
                                    checkPos = fromThis.position + new Vector3(-Mathf.Sign(direction.x) * (.75f), Mathf.Sign(direction.y) * .3f, 0);
                                    if (!TestPositionOk(checkPos)) {
                                        checkPos = fromThis.position + new Vector3(-Mathf.Sign(direction.x) * (1), -Mathf.Sign(direction.y) * .5f, 0);
                                        if (!TestPositionOk(checkPos)) {
                                            checkPos = fromThis.position + new Vector3(-Mathf.Sign(direction.x) * (.75f), -Mathf.Sign(direction.y) * .3f, 0);
                                            if (!TestPositionOk(checkPos)) {
                                                checkPos = fromThis.position + new Vector3(Mathf.Sign(direction.x) * (1), 0, 0);
                                                if (!TestPositionOk(checkPos)) {
                                                    checkPos = fromThis.position + new Vector3(-Mathf.Sign(direction.x) * (1), 0, 0);
                                                    if (!TestPositionOk(checkPos)) {
                                                        //Just don't move
                                                        checkPos = transform.position;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        // Waits for arrival plus two frames, then faces fromThis using the direction measured
        // before moving.
        WalkTo(checkPos, "");
        yield return new WaitUntil(() => !isWalkingToTarget);
        yield return null;
        yield return null;
        Turn(-direction);
    }

    public Coroutine KeepAway(Transform fromThis, float distance) {
        return StartCoroutine(KeepAwayCr(fromThis, distance));
    }

    /// <summary>
    /// Picks a point at distance from fromThis along the current direction and also checks a point
    /// half a unit from the character toward it. If either is blocked, the direction is rotated in
    /// 30 degree steps up to 360 degrees, twelve tries; if none is free, the final 360 degree
    /// candidate, the original direction, is used.
    /// </summary>
    private IEnumerator KeepAwayCr(Transform fromThis, float distance) {
        Vector3 direction = (transform.position - fromThis.position).normalized;
        Vector2 checkPos = fromThis.position + direction * distance;
        Vector3 checkDir = (new Vector3(checkPos.x, checkPos.y, 0) - transform.position).normalized;
        Vector2 checkDirPos = transform.position + checkDir * .5f;
        if (!TestPositionOk(checkPos) || !TestPositionOk(checkDirPos)) {
            bool wasLast = false;
            float angle = 30;
            do {
                Vector3 newDir = Quaternion.Euler(0, 0, angle) * direction;
                wasLast = angle >= 360;
                angle += 30;
                checkPos = fromThis.position + newDir * distance;
                checkDir = (new Vector3(checkPos.x, checkPos.y, 0) - transform.position).normalized;
                checkDirPos = transform.position + checkDir * .5f;
                if (TestPositionOk(checkPos) && TestPositionOk(checkDirPos)) break;
            } while (!wasLast);
        }

        WalkTo(checkPos, "");
        yield return new WaitUntil(() => !isWalkingToTarget);
        yield return null;
        yield return null;
        Turn(-direction);
    }

    /// <summary>
    /// Overlaps a capsule of the bump collider's size and direction, at a 90 degree angle, at the
    /// given position on lookForwardLayer; true when no non-trigger collider other than its own is
    /// hit.
    /// </summary>
    private bool TestPositionOk(Vector2 tryPosition) {
        Collider2D[] cols = Physics2D.OverlapCapsuleAll(tryPosition, bumpIntoThingsCollider.size,
            bumpIntoThingsCollider.direction, 90, lookForwardLayer);
        Collider2D hitCol = null;
        foreach (Collider2D c in cols) {
            if (c != bumpIntoThingsCollider && !c.isTrigger) {
                hitCol = c;
                break;
            }
        }

        return !hitCol;
    }


    /// <summary>
    /// These settings tune DetermineNextPosition: maxCollisions sizes the hit buffer,
    /// maxCollisionPasses caps recursive slides, and the two thresholds feed AngularCheck.
    /// </summary>
    [Header("Extended Collision Check")]
    [SerializeField] private bool activateExtendedCollision = true;
    [SerializeField] private int maxCollisions = 2;
    [SerializeField] private int maxCollisionPasses = 2;
    [SerializeField] private float angularThreshold = .1f;
    [SerializeField] private float equalityThreshold = .001f;
    [SerializeField] private LayerMask collisionMask = 1;
    protected override void ApplyIdleBehaviour() {
        base.ApplyIdleBehaviour();
    }

    [YarnCommand("PutAwayL")]
    public void PutAwayL() {
        armL.PutAway();
    }

    /// <summary>
    /// Overload taking the name of the object to put away, not marked as a Yarn command.
    /// </summary>
    public void PutAwayL(string objectName = "") {
        armL.PutAway(objectName);
    }

    [YarnCommand("PutAwayR")]
    public void PutAwayR() {
        armR.PutAway();
    }

    public void PutAwayR(string objectName = "") {
        armR.PutAway(objectName);
    }

    /// <summary>
    /// The prefab must carry a Holdable; the instance is renamed to the prefab's name, dropping
    /// Unity's "(Clone)" suffix, before the left arm takes it.
    /// </summary>
    public void HoldPrefabL(GameObject holdablePrefab) {
        Holdable holdable = Instantiate(holdablePrefab).GetComponent<Holdable>();
        holdable.gameObject.name = holdablePrefab.name;
        HoldObjectL(holdable);
    }

    public void HoldPrefabR(GameObject holdablePrefab) {
        Holdable holdable = Instantiate(holdablePrefab).GetComponent<Holdable>();
        holdable.gameObject.name = holdablePrefab.name;
        HoldObjectR(holdable);
    }

    public void HoldObjectL(Holdable holdable) {
        armL.SetHoldObject(holdable);
    }

    public void HoldObjectR(Holdable holdable) {
        armR.SetHoldObject(holdable);
    }

    /// <summary>
    /// Example: slow sets the bool "isMovingSlowly" and speed walkSlowlySpeed, while god keeps
    /// "isMoving" at 2.6 times runSpeed.
    /// </summary>
    public void SetMoveStyle(MoveStyle newMoveStyle) {
        currentMoveStyle = newMoveStyle;
        switch (currentMoveStyle) {
            case MoveStyle.normal:
                _moveParameter = "isMoving";
                _currentMoveSpeed = runSpeed;
                break;
            case MoveStyle.slow:
                _moveParameter = "isMovingSlowly";
                _currentMoveSpeed = walkSlowlySpeed;
                break;
            case MoveStyle.god:
                _moveParameter = "isMoving";
                _currentMoveSpeed = runSpeed * 2.6f;
                break;
        }
    }

    /// <summary>
    /// Casts the bump collider along the move and handles only the first hit. Moving away from or
    /// along the surface keeps the offset; otherwise the component into the normal is removed so
    /// the character slides, e.g. direction (1,0) against normal (-0.707,0.707) gives dot -0.707
    /// and slide direction (0.5,0.5). The slide is rechecked recursively while passes remain and
    /// AngularCheck passes.
    /// </summary>
    private Vector2 DetermineNextPosition(Vector2 futureDir, Vector2 currentDir) {
        // False, stopping recursion, when the angles differ by less than angularThreshold yet are
        // not equal within equalityThreshold; e.g. 0.05 and 0 stops, exactly equal angles or a 10
        // degree gap continue.
        bool AngularCheck(float current, float previous) {
            return !(Math.Abs(Mathf.DeltaAngle(current, previous)) < angularThreshold &&
                     !(Math.Abs(current - previous) < equalityThreshold));
        }


        Vector2 offset = futureDir;
        // Extended collision is skipped when disabled, or when a developer holds LeftShift.
        if (activateExtendedCollision == false ||
            DebugControls.isDeveloperOrEditor && Input.GetKey(KeyCode.LeftShift))
            return offset;

        if (recursiveCollisionPasses >= maxCollisionPasses) {
            recursiveCollisionPasses = 0;
        }

        var collisionLayer = new ContactFilter2D() {
            useLayerMask = true,
            layerMask = collisionMask,
            useTriggers = false,
        };

        var collisionResult = new RaycastHit2D[maxCollisions];

        // Cast length equals the offset's length, so only obstacles within this frame's move are
        // found.
        int hitCount = bumpIntoThingsCollider.Cast(currentDir, collisionLayer, collisionResult,
            offset.magnitude,
            true);

        for (int i = 0; i < hitCount; i++) {
            Vector2 normalDir = collisionResult[i].normal.normalized;
            float dot = Vector2.Dot(currentDir, normalDir);
            if (dot >= 0) return offset;

            Vector2 newDir = currentDir - normalDir * dot;
            newDir.y *= scaleDownY;
            offset = newDir * _currentMoveSpeed * Time.deltaTime;

            previousAngle = currentAngle;
            currentAngle = Vector2.Angle(transform.position, normalDir);

            recursiveCollisionPasses++;
            if (recursiveCollisionPasses < maxCollisionPasses &&
                AngularCheck(currentAngle, previousAngle)) {
                return DetermineNextPosition(offset, newDir * Time.deltaTime);
            }
            else {
                return offset;
            }
        }

        return offset;
    }
}
