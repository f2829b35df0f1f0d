/*
 * Per-stage data that the game loop copies into the player. The hole sets stageCompleted, and the
 * loop polls it.
 */
using UnityEngine;

namespace MiniGames.What
{
    public class WhatStage : MonoBehaviour
    {
        public WhatHole hole;
        public WhatGolfable golfable;
        public WhatCamera stageCamera;

        public bool shooterStage;
        public Transform shooterPosition;
        public GameObject shooterObject;
        public WhatShooterGhost shooterGhost;

        public bool stageCompleted;

        public string dialogueNode;
        /// <summary>
        /// When set, the loop advances the dialogue one line after the first shot.
        /// </summary>
        public bool twoLinesOfDialogue;
    }
}
