using System;
using System.Collections.Generic;

using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// Animal Accessories
///////////////////////////////////////////////////////////////////////////////////////////////////

/// <summary>
/// Where an accessory is worn. The name is also the save key of the accessory worn there, and All
/// stands for every point at once.
/// </summary>
public enum AnimalAccessoryAttachPoint
{
	Head,
	Back,
	Feet,
	Hands,
	All
}

/// <summary>
/// One accessory of the shop. Each clothing entry of DataHolder_Shop holds its own def, and the
/// avatar wears that same object, so defs compare by reference. A blank def is named "-1".
/// </summary>
[Serializable]
public class AnimalAccessoryDef
{
	public string defName = "-1";
	public string defID;
	public AnimalAccessoryAttachPoint attachPoint;
	public AnimalAccessoryResource resource;
}

/// <summary>
/// The pieces of an accessory. The centred piece goes on the attach point itself ("Head" uses
/// "Head_Attach"); the left and right pieces, when there are any, on its "_L" and "_R" points
/// ("Feet_L_Attach", "Feet_R_Attach"). The first colour set is the accessory's starting colour.
/// </summary>
[Serializable]
public class AnimalAccessoryResource
{
	public GameObject prefabCentered;
	public GameObject prefabLeft;
	public GameObject prefabRight;
	public List<AnimalAccessoryColorSet> colorSets = new List<AnimalAccessoryColorSet>();
}

/// <summary>
/// The red, green and blue slot colours of an accessory, as AnimalAttachedAccessory keeps them.
/// </summary>
[Serializable]
public class AnimalAccessoryColorSet
{
	public Color colorRed = Color.white;
	public Color colorGreen = Color.white;
	public Color colorBlue = Color.white;
}
