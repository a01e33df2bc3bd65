using UnityEngine;
using System.Collections.Generic;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// Transform Extensions
///////////////////////////////////////////////////////////////////////////////////////////////////

/// <summary>
/// Hierarchy helpers. Searches go depth first through every descendant, inactive ones included,
/// and never match the transform they start from.
/// </summary>
public static class TransExtensions
{
	/// <summary>
	/// The first descendant with exactly this name, or null. With inLogIfMissing a miss is logged;
	/// callers that report the miss themselves, or can do without the child, pass false.
	/// </summary>
	public static Transform FindChildByName(this Transform inTrans, string inName, bool inLogIfMissing)
	{
		Transform found = FindInChildren(inTrans, inName);

		if (found == null && inLogIfMissing)
		{
			Debug.LogError("Missing child " + inName + " on Object " + inTrans.gameObject.name, inTrans.gameObject);
		}

		return found;
	}

	/// <summary>
	/// Every descendant whose name is one of inNames, in hierarchy order. The list is empty, never
	/// null, when nothing matches.
	/// </summary>
	public static List<Transform> FindChildrenByName(this Transform inTrans, string[] inNames)
	{
		List<Transform> found = new List<Transform>();
		CollectChildren(inTrans, inNames, found);
		return found;
	}

	/// <summary>
	/// Puts the transform's object and every object below it on the layer.
	/// </summary>
	public static void SetLayer(this Transform inTrans, int inLayer)
	{
		inTrans.gameObject.layer = inLayer;

		for (int i = 0; i < inTrans.childCount; i++)
		{
			inTrans.GetChild(i).SetLayer(inLayer);
		}
	}

	/// <summary>
	/// Sets the named shader colour on every material of the renderers on this object and below.
	/// Renderers on inactive objects are only reached with inIncludeInactive.
	/// </summary>
	public static void SetAllChildColors(this Transform inTrans, string inColorName, Color inColor, bool inIncludeInactive)
	{
		if (!inIncludeInactive && !inTrans.gameObject.activeSelf)
		{
			return;
		}

		Renderer renderer = inTrans.GetComponent<Renderer>();
		if (renderer != null)
		{
			Material[] materials = renderer.materials;
			for (int i = 0; i < materials.Length; i++)
			{
				materials[i].SetColor(inColorName, inColor);
			}
		}

		for (int i = 0; i < inTrans.childCount; i++)
		{
			inTrans.GetChild(i).SetAllChildColors(inColorName, inColor, inIncludeInactive);
		}
	}

	private static Transform FindInChildren(Transform inTrans, string inName)
	{
		for (int i = 0; i < inTrans.childCount; i++)
		{
			Transform child = inTrans.GetChild(i);
			if (child.name == inName)
			{
				return child;
			}

			Transform found = FindInChildren(child, inName);
			if (found != null)
			{
				return found;
			}
		}

		return null;
	}

	private static void CollectChildren(Transform inTrans, string[] inNames, List<Transform> inFound)
	{
		for (int i = 0; i < inTrans.childCount; i++)
		{
			Transform child = inTrans.GetChild(i);
			if (System.Array.IndexOf(inNames, child.name) >= 0)
			{
				inFound.Add(child);
			}

			CollectChildren(child, inNames, inFound);
		}
	}
}
