/*
 * Repositions a limb around its character each LateUpdate and sets its draw order and IK bend from
 * the facing. The side the limb sits on decides whether the same-direction or opposite-direction
 * table applies.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class MoveAroundCharacter : MonoBehaviour
{
    public float[] xPositionsSameDir;

    public float[] xPositionsOppDir;

    public LineRenderer lineRenderer;

    public IKElk ik;

    public SortingGroup sortingGroup;

    /// <summary>
    /// If true "up" dir does invert.  If false then left/right dir invert.
    /// </summary>
    public bool doInvert;

    public int baseSortingOrder;

    public int distanceSortingMultiplier;

    /// <summary>
    /// The inspector bend is captured once in Awake, because the IK invert flag is overwritten
    /// every frame.
    /// </summary>
    private bool _defaultBend;

    private Character _character;

    private void Awake()
    {
        _defaultBend = ik.invert;
        _character = GetComponentInParent<Character>();
    }

    void LateUpdate()
    {
        Vector2 dir = _character.direction.normalized;
        int intDir = _character.intDirection;
        // The sign of the first same-direction entry marks the limb's side. If it is positive and
        // the character faces right, the same-direction table is used; facing left, or x of zero,
        // picks the opposite table.
        if (xPositionsSameDir[0] * dir.x > 0)
        {
            transform.localPosition = new Vector2(xPositionsSameDir[intDir], transform.localPosition.y);
            
            // Direction index values outside 0..3 leave the draw order and bend as they were.
            switch (intDir)
            {
                default:
                    break;
                case 0:
                    // Adding or subtracting the multiplier from the base order draws the limb in
                    // front of or behind the body.
                    sortingGroup.sortingOrder = distanceSortingMultiplier + baseSortingOrder;
                    ik.invert = _defaultBend;
                    break;
                case 1:
                    sortingGroup.sortingOrder = (-1) * distanceSortingMultiplier + baseSortingOrder;
                    // This is doInvert == _defaultBend: with doInvert false the sideways bend
                    // flips from default, and with doInvert true it stays default.
                    ik.invert = doInvert != !_defaultBend;
                    break;
                case 2:
                    sortingGroup.sortingOrder = distanceSortingMultiplier + baseSortingOrder;
                    ik.invert = doInvert != !_defaultBend;
                    break;
                case 3:
                    sortingGroup.sortingOrder = (-1) * distanceSortingMultiplier + baseSortingOrder; 
                    ik.invert = _defaultBend;
                    break;
            }
        }
        else
        {
            transform.localPosition = new Vector2(xPositionsOppDir[intDir], transform.localPosition.y);
            
            switch (intDir)
            {
                default:
                    break;
                case 0:
                    // On the far side, index 1 draws in front and index 2 behind, the reverse of
                    // the same-side case.
                    sortingGroup.sortingOrder = distanceSortingMultiplier + baseSortingOrder;
                    ik.invert = _defaultBend;
                    break;
                case 1:
                    sortingGroup.sortingOrder = distanceSortingMultiplier + baseSortingOrder;
                    // This flips the bend exactly when doInvert is true, the opposite of the
                    // same-side sideways case.
                    ik.invert = doInvert != _defaultBend;
                    break;
                case 2:
                    sortingGroup.sortingOrder = (-1) * distanceSortingMultiplier + baseSortingOrder;
                    ik.invert = doInvert != _defaultBend;
                    break;
                case 3:
                    sortingGroup.sortingOrder = (-1) * distanceSortingMultiplier + baseSortingOrder; 
                    ik.invert = _defaultBend;
                    break;
            }
        }
    }
}
