using UnityEngine;

namespace MiniGames.Beer
{
	public class AnalogIndicator : MonoBehaviour
	{
		// Start is called before the first frame update
		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{
			// This keeps the indicator upright in world space whatever the parent's rotation.
			transform.up = Vector2.up;
		}
	}
}
