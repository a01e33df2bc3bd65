using System;
using System.Collections.Generic;

using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// Animal Species
///////////////////////////////////////////////////////////////////////////////////////////////////

/// <summary>
/// A species the avatar can be: its body and the patterns and eyes it can wear. Pattern and eye
/// indices are positions in these lists, the m_index of the pattern and eye shop entries.
/// </summary>
[Serializable]
public class AnimalSpeciesDef
{
	public string defID;
	public AnimalSpeciesBodyResource bodyResource;
	public List<AnimalSpeciesPatternResource> patternResources = new List<AnimalSpeciesPatternResource>();
	public List<AnimalSpeciesEyeResource> eyeResources = new List<AnimalSpeciesEyeResource>();
}

/// <summary>
/// The body model. Accessories and eyes go on its attach points, children named like
/// "Head_Attach" and "Eye_L_Attach".
/// </summary>
[Serializable]
public class AnimalSpeciesBodyResource
{
	public GameObject prefab;
}

/// <summary>
/// A body pattern, the texture the body materials take as "_PatternTex".
/// </summary>
[Serializable]
public class AnimalSpeciesPatternResource
{
	public Texture texture;
}

/// <summary>
/// An eye model, worn on both the "Eye_L" and "Eye_R" attach points.
/// </summary>
[Serializable]
public class AnimalSpeciesEyeResource
{
	public GameObject prefab;
}
