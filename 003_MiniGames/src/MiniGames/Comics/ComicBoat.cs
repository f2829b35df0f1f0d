/*
 * Rocks the object about z between mid - amplitude and mid + amplitude degrees, with a period of
 * 2π/frequency seconds.
 */
using UnityEngine;

namespace MiniGames.Comics
{
    public class ComicBoat : MonoBehaviour
    {
        public float mid;
        
        public float amplitude = 3;
        public float frequency = 1;
        
        private void Update()
        {
            transform.localEulerAngles = new Vector3(0, 0, mid + Mathf.Sin(frequency * Time.time) * amplitude);
        }
    }
}
