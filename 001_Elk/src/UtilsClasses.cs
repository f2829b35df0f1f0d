/*
 * A Graphic subclass that builds no mesh, and GrabBag, which returns 0 to count-1 in random order
 * without repeats, then refills.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;


public class NonDrawingGraphic : Graphic
{
	/// <summary>
	/// Empty overrides skip rebuild requests, since the mesh is always empty.
	/// </summary>
	public override void SetMaterialDirty() { }
	public override void SetVerticesDirty() { }

	protected override void OnPopulateMesh(VertexHelper vh)
	{
		vh.Clear();
		return;
	}
}

public class GrabBag
{
	int memberCount;
	List<int> members;

	public GrabBag(int count)
	{
		memberCount = count;
		members = new List<int>();
		PopulateBag();
	}

	void PopulateBag()
	{
		for (int i = 0; i < memberCount; i++)
		{
			members.Add(i);
		}
	}

	//call this to grab an intger from the bag you created
	public int Grab()
	{
		// The int overload excludes the upper bound, so index stays within the list.
		int index = Random.Range(0, members.Count);
		int member = members[index];
		members.RemoveAt(index);
		if (members.Count == 0)
		{
			// Refills after the last draw, so the next Grab starts a fresh cycle.
			PopulateBag();
		}
		return member;
	}
}
