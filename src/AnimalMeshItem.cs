/*
 * Groups the parts of one animal body instance: its resource, plain or animated character, mesh,
 * prefab, pattern, eye objects and attach points. FindAttachPointTransformOnMesh searches for a
 * named attach point under one of the two characters and logs which object lacked it.
 */
using System;

using UnityEngine;

[Serializable]
public class AnimalMeshItem
{
    public AnimalSpeciesBodyResource resource;

    public Animation animatedCharacter;

    public GameObject character;

    public GameObject mesh;

    public GameObject prefab;

    public Texture pattern;

    public GameObject leftEyeObj;
    public GameObject rightEyeObj;

    public Transform[] attachPoints;

    public Transform FindAttachPointTransformOnMesh(string inAttachPointName)
    {
        // The name gets a suffix before searching, so "Head" is looked up as "Head_Attach".
        string attachPointName = inAttachPointName + "_Attach";

        Transform transAttachPoint = null;
        // The animated character takes priority, and the plain character is searched only when
        // there is no animated one.
        if (animatedCharacter != null)
        {
            transAttachPoint = animatedCharacter.transform.FindChildByName(attachPointName, false);
        }
        else if (character != null)
        {
            transAttachPoint = character.transform.FindChildByName(attachPointName, false);
        }

        if (transAttachPoint != null)
        {
            return transAttachPoint;
        }

        if (animatedCharacter != null)
        {
            Debug.LogError("Missing attach point " + attachPointName + " on Object " + animatedCharacter.gameObject.name, animatedCharacter.gameObject);
        }
        else if (character != null)
        {
            Debug.LogError("Missing attach point " + attachPointName + " on Object " + character.gameObject.name, character.gameObject);
        }
        else
        {
            // Neither character is set, so there was nothing to search.
            Debug.LogError("Missing mesh");
        }

        // Callers must handle null here.
        return null;
    }
}
