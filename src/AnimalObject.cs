using System.Collections.Generic;

using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// Animal Object
///////////////////////////////////////////////////////////////////////////////////////////////////

/// <summary>
/// The dressable avatar: one species body under offsetBase with its body colours, pattern, eyes
/// and the accessories worn on its attach points. A new species gets a new body without the old
/// eyes and accessories, so the look is applied after the species is set.
/// </summary>
public class AnimalObject : MonoBehaviour
{
	/// <summary>
	/// Turned to face the way the player moves. The body is built under it.
	/// </summary>
	public Transform offsetBase;

	/// <summary>
	/// The species SetSpeciesWithID picks from by defID. Until one is set, the first is worn.
	/// </summary>
	public List<AnimalSpeciesDef> m_speciesDefs = new List<AnimalSpeciesDef>();

	// Body colour slots, indexed like StatManager.EColors MAIN, SECONDARY and PATTERN.
	private static string[] m_bodyColorNames = { "_RedColor", "_GreenColor", "_BlueColor" };
	private static string m_patternTextureName = "_PatternTex";
	private static string m_eyeColorName = "_RedColor";

	private AnimalSpeciesDef m_speciesDef;
	private AnimalMeshItem m_meshItem;
	private List<Material> m_bodyMaterials = new List<Material>();
	private Animation m_animation;
	private Color m_eyeColor = Color.white;
	private List<AnimalAttachedAccessory> m_accessories = new List<AnimalAttachedAccessory>();

	void Awake()
	{
		EnsureBody();
	}

	/// <summary>
	/// The Animation sits on this object, so it stays the same when the species changes. Every
	/// clip named in DataHolder_Animation that it lacks is added under that name.
	/// </summary>
	public Animation GetAnimation()
	{
		EnsureBody();

		DataHolder_Animation dH = Core.GameManager.ObjectManager.DataHolderAnimation;

		List<string> clipNames = new List<string>();
		clipNames.AddRange(dH.m_shopIdles);
		clipNames.AddRange(dH.m_shopHead);
		clipNames.AddRange(dH.m_shopArms);
		clipNames.AddRange(dH.m_shopBack);
		clipNames.AddRange(dH.m_shopShoes);
		clipNames.AddRange(dH.m_shopTouches);
		clipNames.AddRange(dH.m_jump);
		clipNames.AddRange(new string[] { dH.m_shopMoveIn, dH.m_shopMove, dH.m_shopMoveOut, dH.m_hitReact,
			dH.m_jumpSpring, dH.m_jumpFan, dH.m_jumpTrampoline, dH.m_jumpCannon, dH.m_jumpRocket, dH.m_jetpack,
			dH.m_fall, dH.m_deathFall, dH.m_start, dH.m_startIdle, dH.m_reviveIdle });

		for (int i = 0; i < clipNames.Count; i++)
		{
			if (!string.IsNullOrEmpty(clipNames[i]) && m_animation.GetClip(clipNames[i]) == null)
			{
				m_animation.AddClip(new AnimationClip(), clipNames[i]);
			}
		}

		return m_animation;
	}

	/// <summary>
	/// Setting the species worn already changes nothing. An unknown ID is logged and ignored.
	/// </summary>
	public void SetSpeciesWithID(string inDefID)
	{
		EnsureBody();

		for (int i = 0; i < m_speciesDefs.Count; i++)
		{
			if (m_speciesDefs[i] != null && m_speciesDefs[i].defID == inDefID)
			{
				if (m_speciesDefs[i] != m_speciesDef)
				{
					BuildBody(m_speciesDefs[i]);
				}
				return;
			}
		}

		Debug.LogError("Unable to find species " + inDefID);
	}

	/// <summary>
	/// Slot 0 is the main colour, 1 the secondary and 2 the pattern colour; other slots are logged
	/// and ignored. Only the body takes it, not the eyes or accessories on it.
	/// </summary>
	public void SetBodyColor(int inSlot, Color inColor)
	{
		if (inSlot < 0 || inSlot >= m_bodyColorNames.Length)
		{
			Debug.LogError("Unable to modify body color slot " + inSlot);
			return;
		}

		EnsureBody();

		for (int i = 0; i < m_bodyMaterials.Count; i++)
		{
			m_bodyMaterials[i].SetColor(m_bodyColorNames[inSlot], inColor);
		}
	}

	/// <summary>
	/// The index is a position in the species' pattern list; one outside it is logged and ignored.
	/// </summary>
	public void SetPatternWithIndex(int inIndex)
	{
		EnsureBody();

		AnimalSpeciesPatternResource pattern = null;
		if (m_speciesDef != null && inIndex >= 0 && inIndex < m_speciesDef.patternResources.Count)
		{
			pattern = m_speciesDef.patternResources[inIndex];
		}

		if (pattern == null)
		{
			Debug.LogError("Unable to find pattern " + inIndex + " on species " + SpeciesName());
			return;
		}

		m_meshItem.pattern = pattern.texture;
		for (int i = 0; i < m_bodyMaterials.Count; i++)
		{
			m_bodyMaterials[i].SetTexture(m_patternTextureName, pattern.texture);
		}
	}

	/// <summary>
	/// Replaces both eyes with the species' eye at that index, in the current eye colour. An index
	/// outside the list is logged and the eyes stay as they are.
	/// </summary>
	public void SetEyeWithIndex(int inIndex)
	{
		EnsureBody();

		AnimalSpeciesEyeResource eye = null;
		if (m_speciesDef != null && inIndex >= 0 && inIndex < m_speciesDef.eyeResources.Count)
		{
			eye = m_speciesDef.eyeResources[inIndex];
		}

		if (eye == null)
		{
			Debug.LogError("Unable to find eye " + inIndex + " on species " + SpeciesName());
			return;
		}

		DestroyPiece(m_meshItem.leftEyeObj);
		DestroyPiece(m_meshItem.rightEyeObj);

		m_meshItem.leftEyeObj = SpawnPiece(eye.prefab, "Eye_L", FindAttachPoint("Eye_L"));
		m_meshItem.rightEyeObj = SpawnPiece(eye.prefab, "Eye_R", FindAttachPoint("Eye_R"));

		ApplyEyeColor();
	}

	/// <summary>
	/// Kept, so eyes set later get it too.
	/// </summary>
	public void SetEyeColor(Color inColor)
	{
		EnsureBody();

		m_eyeColor = inColor;
		ApplyEyeColor();
	}

	/// <summary>
	/// Wears the clothing shop entry's accessory with that defID, in place of the one on its attach
	/// point. Its pieces start in the resource's first colour set, if it has one. An unknown ID is
	/// logged and nothing changes.
	/// </summary>
	public void AttachAccessoryWithID(string inDefID)
	{
		EnsureBody();

		AnimalAccessoryDef accDef = FindAccessoryDef(inDefID);
		if (accDef == null)
		{
			Debug.LogError("Unable to find accessory " + inDefID);
			return;
		}

		ClearAccessories(accDef.attachPoint);

		AnimalAttachedAccessory attached = new AnimalAttachedAccessory();
		attached.accDef = accDef;
		attached.accResource = accDef.resource;

		AnimalAccessoryResource resource = accDef.resource;
		string attachPointName = accDef.attachPoint.ToString();

		attached.accObjCentered = SpawnPiece(resource != null ? resource.prefabCentered : null, accDef.defName, FindAttachPoint(attachPointName));
		attached.accTransCentered = attached.accObjCentered.transform;

		if (resource != null && resource.prefabLeft != null)
		{
			attached.accObjLeft = SpawnPiece(resource.prefabLeft, accDef.defName + "_L", FindAttachPoint(attachPointName + "_L"));
			attached.accTransLeft = attached.accObjLeft.transform;
		}

		if (resource != null && resource.prefabRight != null)
		{
			attached.accObjRight = SpawnPiece(resource.prefabRight, accDef.defName + "_R", FindAttachPoint(attachPointName + "_R"));
			attached.accTransRight = attached.accObjRight.transform;
		}

		if (resource != null && resource.colorSets.Count > 0)
		{
			attached.accColorSetIndex = 0;
			attached.accColorSet = resource.colorSets[0];
			attached.SetColor(0, attached.accColorSet.colorRed);
			attached.SetColor(1, attached.accColorSet.colorGreen);
			attached.SetColor(2, attached.accColorSet.colorBlue);
		}

		m_accessories.Add(attached);
	}

	/// <summary>
	/// The accessory worn on that point, or null.
	/// </summary>
	public AnimalAttachedAccessory GetAttachedAccessoryOnAttachPoint(AnimalAccessoryAttachPoint inAttachPoint)
	{
		for (int i = 0; i < m_accessories.Count; i++)
		{
			if (m_accessories[i].accDef.attachPoint == inAttachPoint)
			{
				return m_accessories[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Takes off the accessory on that point, or every accessory for All. A record still held
	/// elsewhere keeps its colours, but its pieces are gone.
	/// </summary>
	public void ClearAccessories(AnimalAccessoryAttachPoint inAttachPoint)
	{
		for (int i = m_accessories.Count - 1; i >= 0; i--)
		{
			AnimalAttachedAccessory attached = m_accessories[i];

			if (inAttachPoint != AnimalAccessoryAttachPoint.All && attached.accDef.attachPoint != inAttachPoint)
			{
				continue;
			}

			DestroyPiece(attached.accObjCentered);
			DestroyPiece(attached.accObjLeft);
			DestroyPiece(attached.accObjRight);

			attached.accObjCentered = null;
			attached.accObjLeft = null;
			attached.accObjRight = null;
			attached.accTransCentered = null;
			attached.accTransLeft = null;
			attached.accTransRight = null;

			m_accessories.RemoveAt(i);
		}
	}

	/// <summary>
	/// Makes offsetBase, the Animation and a body of the first species when they are missing, so
	/// the avatar can be used before a species is set.
	/// </summary>
	private void EnsureBody()
	{
		if (offsetBase == null)
		{
			GameObject offsetObj = new GameObject();
			offsetObj.name = "offsetBase";
			offsetObj.transform.parent = gameObject.transform;
			offsetObj.transform.localPosition = SharedData.Zero;
			offsetObj.transform.localRotation = SharedData.Identity;
			offsetObj.transform.localScale = SharedData.One;
			offsetBase = offsetObj.transform;
		}

		if (m_animation == null)
		{
			m_animation = gameObject.GetComponent<Animation>();
			if (m_animation == null)
			{
				m_animation = gameObject.AddComponent<Animation>();
			}
		}

		if (m_meshItem == null)
		{
			BuildBody(m_speciesDefs.Count > 0 ? m_speciesDefs[0] : null);
		}
	}

	/// <summary>
	/// The old body goes, with the eyes and accessories on it. A species without a body model gets
	/// an empty body.
	/// </summary>
	private void BuildBody(AnimalSpeciesDef inSpeciesDef)
	{
		ClearAccessories(AnimalAccessoryAttachPoint.All);

		if (m_meshItem != null)
		{
			DestroyPiece(m_meshItem.character);
		}

		AnimalSpeciesBodyResource bodyResource = inSpeciesDef != null ? inSpeciesDef.bodyResource : null;

		m_speciesDef = inSpeciesDef;
		m_meshItem = new AnimalMeshItem();
		m_meshItem.resource = bodyResource;
		m_meshItem.prefab = bodyResource != null ? bodyResource.prefab : null;
		m_meshItem.animatedCharacter = m_animation;
		m_meshItem.character = SpawnPiece(m_meshItem.prefab, "Body_" + SpeciesName(), offsetBase);

		// Taken before anything is attached, so body colours and patterns reach the body alone.
		m_bodyMaterials.Clear();
		Renderer[] renderers = m_meshItem.character.GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			m_bodyMaterials.AddRange(renderers[i].materials);
		}
	}

	/// <summary>
	/// A missing attach point is logged by the mesh item, and the piece then sits at the body's
	/// origin.
	/// </summary>
	private Transform FindAttachPoint(string inAttachPointName)
	{
		Transform attachPoint = m_meshItem.FindAttachPointTransformOnMesh(inAttachPointName);

		if (attachPoint == null)
		{
			return m_meshItem.character.transform;
		}

		return attachPoint;
	}

	/// <summary>
	/// A copy of the prefab, or an empty object without one, placed at the parent's origin on this
	/// object's layer.
	/// </summary>
	private GameObject SpawnPiece(GameObject inPrefab, string inName, Transform inParent)
	{
		GameObject piece = null;
		if (inPrefab != null)
		{
			piece = SharedData.Instance(inPrefab) as GameObject;
		}
		else
		{
			piece = new GameObject();
		}

		piece.name = inName;
		piece.transform.parent = inParent;
		piece.transform.localPosition = SharedData.Zero;
		piece.transform.localRotation = SharedData.Identity;
		piece.transform.localScale = SharedData.One;
		piece.transform.SetLayer(gameObject.layer);

		return piece;
	}

	/// <summary>
	/// Detached at once, since the destroy itself waits for the end of the frame and attach points
	/// are searched by name.
	/// </summary>
	private void DestroyPiece(GameObject inPiece)
	{
		if (inPiece != null)
		{
			inPiece.transform.parent = null;
			Destroy(inPiece);
		}
	}

	private void ApplyEyeColor()
	{
		if (m_meshItem.leftEyeObj != null)
		{
			m_meshItem.leftEyeObj.transform.SetAllChildColors(m_eyeColorName, m_eyeColor, true);
		}

		if (m_meshItem.rightEyeObj != null)
		{
			m_meshItem.rightEyeObj.transform.SetAllChildColors(m_eyeColorName, m_eyeColor, true);
		}
	}

	/// <summary>
	/// Looked up among the clothing shop entries, so the worn def is the shop's own object.
	/// </summary>
	private AnimalAccessoryDef FindAccessoryDef(string inDefID)
	{
		List<DataHolder_Shop.ShopData> shopData = Core.GameManager.ObjectManager.DataHolderShop.m_shopData;

		for (int i = 0; i < shopData.Count; i++)
		{
			AnimalAccessoryDef accDef = shopData[i].m_animalAccessoryDef;
			if (shopData[i].m_type == DataHolder_Shop.EType.CLOTHING && accDef != null && accDef.defID == inDefID)
			{
				return accDef;
			}
		}

		return null;
	}

	private string SpeciesName()
	{
		return m_speciesDef != null ? m_speciesDef.defID : "none";
	}
}
