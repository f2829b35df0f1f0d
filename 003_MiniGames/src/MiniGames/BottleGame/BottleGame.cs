/*
 * Ends the bottle scene: PublicEnd raises OnSceneEnd and unloads this scene, then starts endNode
 * if the dialogue runner has that node.
 */
using UnityEngine;

namespace MiniGames.BottleGame
{
	public class BottleGame : SceneRunner
	{
		public string endNode = "AfterBottles";

		public void PublicEnd()
		{
			EndScene();
			
			if (DialogueElk.instance.dialogueRunner.NodeExists(endNode))
			{
				DialogueElk.instance.dialogueRunner.StartDialogue(endNode);
			}
		}
		
		protected override void EndScene()
		{
			OnSceneEnd?.Invoke();
			MySceneManager.instance.UnloadScene(gameObject.scene.name, true);
		}
	}
}
