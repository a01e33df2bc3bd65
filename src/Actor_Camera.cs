/*
 * Camera actor holding an iPhone5FOV value; its Initialize adds nothing to the base.
 */
using UnityEngine;

public class Actor_Camera : Actor
{

	public float iPhone5FOV = 70.0f;

	public override void Initialize()
	{
		base.Initialize();
	}
}
