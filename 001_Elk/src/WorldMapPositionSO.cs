/*
 * Asset that stores one 2D position. GotoManager uses it as a goto, and the world-map marker
 * scales it into map coordinates.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "WorldMapPosition", menuName = "ScriptableObjects/WorldMapPosition")]
public class WorldMapPositionSO : ScriptableObject
{
    public Vector2 position;
}
