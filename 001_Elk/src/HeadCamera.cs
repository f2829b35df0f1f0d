/*
 * Follows a character's face-camera target. SetCharacter releases the previous target and claims
 * the one found by the new character's name, using the same turn direction for both. LateUpdate
 * then moves this camera to that target's x and y.
 */
using UnityEngine;

public class HeadCamera : MonoBehaviour
{
    public static HeadCamera instance;

    private Character _character;

    private FaceCamTarget _faceCamTarget;

    private void Awake ()
    {
        instance = this;
    }

    public void SetCharacter( Character newCharacter, string turnDirection )
    {
        if( _faceCamTarget )
        {
            _faceCamTarget.SetAsTarget( false, turnDirection );
        }

        _character = newCharacter;

        _faceCamTarget = FaceCamTarget.GetFaceCamTarget( _character.name );
        if( _faceCamTarget )
        {
            _faceCamTarget.SetAsTarget( true, turnDirection );
        }
    }

    void LateUpdate()
    {
        if( _faceCamTarget )
        {
            // Runs after Update, so it includes the target's movement this frame; z stays fixed at
            // -10.
            transform.position = new Vector3(
                _faceCamTarget.target.position.x,
                _faceCamTarget.target.position.y,
                -10.0f );
        }
    }
}
