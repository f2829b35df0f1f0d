/*
 * Each LateUpdate, slides the face horizontally under the parent character: centred for index 0,
 * otherwise offset by its direction and horizontal facing.
 */
using UnityEngine;

public class MoveFaceAroundCharacter : MonoBehaviour
{
    public float extremeX;
    public float midX;

    private Character _character;

    private void Awake()
    {
        _character = GetComponentInParent<Character>();
    }

    // Update is called once per frame
    void LateUpdate()
    {
        int dir = _character.intDirection;
        if (dir == 0) //down
        {
            transform.localPosition = new Vector2(midX, transform.localPosition.y);
        }
        else
        {
            // Example: extremeX 0.2 with index 2 facing left gives -0.4. Mathf.Sign treats an x of
            // zero as positive.
            transform.localPosition = new Vector2(extremeX * dir * Mathf.Sign(_character.direction.x), transform.localPosition.y);
        }
    }
}
