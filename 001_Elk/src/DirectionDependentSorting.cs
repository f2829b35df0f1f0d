/*
 * Each late frame, sets a sorting group's order from the parent Character's turn index, so
 * layering follows facing. sortingOrder needs an entry for every index the character uses.
 */
using UnityEngine;

public class DirectionDependentSorting : MonoBehaviour
{
    public UnityEngine.Rendering.SortingGroup sortingGroup;

    public int[] sortingOrder;

    Character _character;

    void Awake()
    {
        _character = GetComponentInParent<Character>();
    }

    void LateUpdate()
    {
        sortingGroup.sortingOrder = sortingOrder[_character.intDirection];
    }
}
