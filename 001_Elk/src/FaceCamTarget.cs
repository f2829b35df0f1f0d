/*
 * Keeps each enabled instance in a shared static list, so a character's head can be found by name
 * and made the face-camera subject. SetAsTarget moves the whole hierarchy onto the "Head" layer
 * and turns the character. It remembers the prior facing so a later release can restore it.
 */
using System.Collections.Generic;
using UnityEngine;

public class FaceCamTarget : MonoBehaviour
{
    public static List<FaceCamTarget> faceCamTargets = new List<FaceCamTarget>();

    public Transform target { get; private set; }

    Character _character;

    bool _isCurrentTarget;
    Vector2 _myDirectionBefore;

    void Awake()
    {
        _character = GetComponentInParent<Character>();
        // The first child is the camera target, so the object needs at least one child.
        target = transform.GetChild(0);
    }

    void OnEnable()
    {
        faceCamTargets.Add(this);
    }

    void OnDisable()
    {
        faceCamTargets.Remove(this);
    }

    public void SetAsTarget(bool doIt, string turnDirection)
    {
        LayerMask headLayer = LayerMask.NameToLayer("Head");
        LayerMask otherLayer = 0;

        // Includes this object and inactive children. On release they all go to layer 0, not to
        // the layers they had before.
        foreach (Transform t in GetComponentsInChildren<Transform>(true))
        {
            t.gameObject.layer = (doIt ? headLayer : otherLayer);
        }

        if (doIt)
        {
            // Facing is saved only on the first activation, so repeated calls while already
            // targeted keep the original direction to restore.
            if (!_isCurrentTarget)
            {
                _myDirectionBefore = _character.direction;
            }

            _character.Turn(turnDirection);
        }
        else
        {
            _character.Turn(_myDirectionBefore);
        }

        _isCurrentTarget = doIt;
    }

    public static FaceCamTarget GetFaceCamTarget(string characterName)
    {
        foreach (var target in faceCamTargets)
        {
            // The first registered match wins, and case is ignored under the current culture;
            // returns null when no enabled instance matches.
            if (target._character.name.Equals(characterName, System.StringComparison.CurrentCultureIgnoreCase))
            {
                return target;
            }
        }

        return null;
    }
}
