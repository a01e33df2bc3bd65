/*
 * Holds one accessory attached to an animal: its definition and resource, the objects and
 * transforms at up to three attach points, a color set, and three stored colors. SetColor stores a
 * color by index, then calls UpdateColors if any transform exists. UpdateColors passes only the
 * red and green colors to SetAllChildColors on each non-null transform.
 */
using System;

using UnityEngine;

[Serializable]
public class AnimalAttachedAccessory
{
    public AnimalAccessoryDef       accDef;
    public AnimalAccessoryResource  accResource;

    // Multiple objects because we might have 3 different attach points...
    public GameObject accObjCentered;
    public GameObject accObjLeft;
    public GameObject accObjRight;

    public Transform accTransCentered;
    public Transform accTransLeft;
    public Transform accTransRight;

    public int accColorSetIndex;
    public AnimalAccessoryColorSet accColorSet;

    public Color colorRed;
    public Color colorGreen;
    public Color colorBlue;
    
    public void SetColor(int inID, Color inColor)
    {
        // Only IDs 0 to 2 map to a color. Any other ID, such as 3, is logged with the def's name
        // and changes nothing.
        if (inID > 2 || inID < 0)
        {
            Debug.LogError("Unable to modify color ID " + inID + " on Accessory " + accDef.defName);
            return;
        }

        switch (inID)
        {
            case 0:
                colorRed = inColor;
                break;
            case 1:
                colorGreen = inColor;
                break;
            case 2:
                colorBlue = inColor;
                break;
        }

        // With no transforms yet, the color is only stored, and a later UpdateColors call can
        // apply it.
        if (accTransCentered != null || accTransLeft != null || accTransRight != null)
        {
            UpdateColors();
        }
    }

    public void UpdateColors()
    {
        if (accTransCentered != null)
        {
            accTransCentered.SetAllChildColors("_RedColor", colorRed, true);
            accTransCentered.SetAllChildColors("_GreenColor", colorGreen, true);
        }
        if (accTransLeft != null)
        {
            accTransLeft.SetAllChildColors("_RedColor", colorRed, true);
            accTransLeft.SetAllChildColors("_GreenColor", colorGreen, true);
        }
        if (accTransRight != null)
        {
            accTransRight.SetAllChildColors("_RedColor", colorRed, true);
            accTransRight.SetAllChildColors("_GreenColor", colorGreen, true);
        }
    }
}
