/*
 * Each frame, places a UI marker on the world map by scaling a position into anchored map
 * coordinates. The position is either the current player character's world position or the current
 * goto position.
 */
using UnityEngine;

public class WorldMapFollowTarget : MonoBehaviour
{
    public enum FollowType { playerCharacter, gotoPosition }

    public float positionScale;
    public FollowType followType;
    RectTransform _rectTransform;
    WorldMapPositionSO _worldMapPosition;
    Transform _target;

    void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
    }

    void Update()
    {
        switch (followType)
        {
            case FollowType.playerCharacter:

                // The player transform is looked up only while no target is held. Once found, it
                // is reused until destroyed. The marker does not move on a frame spent looking up.
                if (!_target)
                {
                    UpdateTarget();
                }
                else
                {
                    // Assigning to the Vector2 anchoredPosition drops z. For example, world
                    // position (10, 3, 5) with scale 2 gives (20, 6).
                    _rectTransform.anchoredPosition = positionScale * _target.position;
                }
                break;
            case FollowType.gotoPosition:
                // The goto is read again every frame, so a new goto set through GotoManager shows
                // at once.
                UpdateTarget();
                if (!_worldMapPosition)
                {
                    // With no goto, the marker sits at (-200, -200) times positionScale. For
                    // example, scale 0.5 gives (-100, -100).
                    _rectTransform.anchoredPosition = positionScale * Vector2.one * -200;
                }
                else
                {
                    _rectTransform.anchoredPosition = positionScale * _worldMapPosition.position;
                }

                break;
        }
    }

    /// <summary>
    /// Updates the target to the Player Character transform if it exists, and whatever the current Gotopoint is if it exists.
    /// </summary>
    void UpdateTarget()
    {
        switch (followType)
        {
            case FollowType.playerCharacter:
                // If no player character exists yet, _target stays empty and Update tries again
                // next frame.
                if (PlayerCharacterManager.instance && PlayerCharacterManager.instance.currentPlayerCharacter)
                {
                    _target = PlayerCharacterManager.instance.currentPlayerCharacter.transform;
                }

                break;
            case FollowType.gotoPosition:

                if (GotoManager.instance && GotoManager.instance.currentGoto)
                {
                    _worldMapPosition = GotoManager.instance.currentGoto;
                }
                else
                {
                    _worldMapPosition = null;
                }

                break;
        }
    }
}
