using UnityEngine;

/// <summary>
/// Two-segment limb from start to end (shoulder to hand, hip to foot) drawn on a LineRenderer.
/// The joint bends out to one side of the start-end line so that both halves keep half of the
/// limb's length; invert bends it to the other side. A limb stretched beyond its length is drawn
/// straight. start defaults to this transform.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class IKElk : MonoBehaviour
{
    public Transform start;
    public Transform end;
    public float length = 1;
    public bool invert;

    LineRenderer _lineRenderer;
    readonly Vector3[] _positions = new Vector3[3];

    void Awake()
    {
        if (!start) start = transform;
        _lineRenderer = GetComponent<LineRenderer>();
        _lineRenderer.positionCount = _positions.Length;
    }

    void LateUpdate()
    {
        Vector2 a = start.position;
        Vector2 b = end.position;
        Vector2 ab = b - a;
        float reach = ab.magnitude;
        float half = length / 2;

        // Height of the joint above the middle of the start-end line (Pythagoras on each half).
        float height = reach < length ? Mathf.Sqrt(half * half - reach * reach / 4) : 0;
        Vector2 side = reach > 0 ? new Vector2(-ab.y, ab.x) / reach : Vector2.up;
        if (invert) side = -side;

        _positions[0] = a;
        _positions[1] = a + ab / 2 + side * height;
        _positions[2] = b;
        _lineRenderer.SetPositions(_positions);
    }
}
