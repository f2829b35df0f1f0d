/*
 * Holds a ThingSwitchInterface reference and has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using Rewired;

namespace MiniGames.DecorationGame
{
    public class ManyThingsChooser : MonoBehaviour
    {
        public ThingSwitchInterface thingSwitcherInterface;
    }
}
