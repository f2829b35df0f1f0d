/*
 * Undoes any horizontal flip the options container inherits from a parent, so it never appears
 * mirrored.
 */
using UnityEngine;

namespace Elk
{
    public class OptionsContainer : MonoBehaviour
    {
        void Update()
        {
            // fix when parent container gets flipped
            if( transform.lossyScale.x < 0f )
            {
                // Also resets the y and z scale to 1.
                transform.localScale = new Vector3( -transform.localScale.x, 1f, 1f );
            }
        }
    }
}
