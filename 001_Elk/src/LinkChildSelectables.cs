/*
 * Sets up menu navigation for the direct children that are active and hold a Selectable, linking
 * each one's up and down to its neighbours and wrapping at both ends. Without a parent SubMenu
 * this runs once in Awake; otherwise it reruns whenever that SubMenu raises onTurnOnLate while
 * this component is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Put this in the parent of all Selectables in the menu to mark where they should link to.
/// </summary>
public class LinkChildSelectables : MonoBehaviour
{
	/// <summary>
	/// Rebuilt from scratch on each call, so children that were hidden since the last call drop
	/// out.
	/// </summary>
	List<Selectable> selectables = new List<Selectable>();
	private SubMenu _parentSubMenu;

	void Awake()
	{
		_parentSubMenu = GetComponentInParent<SubMenu>();
		if (!_parentSubMenu)
		{
			this.HandleOpenMenu();
		}
	}

    private void OnEnable()
    {
        if (this._parentSubMenu)
        {
			_parentSubMenu.onTurnOnLate += this.HandleOpenMenu;
		}
	}

    private void OnDisable()
	{
		if (this._parentSubMenu)
		{
			_parentSubMenu.onTurnOnLate -= this.HandleOpenMenu;
		}
	}

    private void HandleOpenMenu()
	{
		selectables.Clear();

		// Iterates direct children only, in hierarchy order; activeSelf ignores inactive parents.
		foreach (Transform subTransform in transform)
		{
			if (subTransform.gameObject.activeSelf)
			{
				var selectableComponent = subTransform.GetComponent<Selectable>();

				if (selectableComponent)
				{
					selectables.Add(selectableComponent);
				}
			}
		}

		for (int i = 0; i < selectables.Count; i++)
		{
			var navigation = selectables[i].navigation;
			navigation.mode = Navigation.Mode.Explicit;
			// Example with 3 entries: index 2 links down to (2+1)%3 = 0, and index 0 links up to
			// 2. A single entry links to itself; with none the loop never runs.
			navigation.selectOnDown = selectables[(i + 1) % selectables.Count];
			if (i == 0)
			{
				navigation.selectOnUp = selectables[selectables.Count - 1];
			}
			else
			{
				navigation.selectOnUp = selectables[i - 1];
			}
			// Navigation is a struct, so the edited copy must be assigned back.
			selectables[i].navigation = navigation;
		}
	}
}
