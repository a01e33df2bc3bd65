/*
 * Staggers the entrance of four grid slots each time this UI is enabled. Each slot slides and
 * rotates in a fixed delay after the one before it, and the play and back buttons come in with the
 * first slot.
 */
using UnityEngine;
using System.Collections;



public class UI_GridAnimate : UI 
{
	public float delay;
	public float duration;

	public TweenPosition slot1;
	public TweenPosition slot2;
	public TweenPosition slot3;
	public TweenPosition slot4;
	public TweenRotation slot1_r;
	public TweenRotation slot2_r;
	public TweenRotation slot3_r;
	public TweenRotation slot4_r;
	public TweenPosition btn_play;
	public TweenPosition btn_back;

	public override void Initialize()
	{
		base.Initialize();

		// Rewinds the two button tweens once at setup, before any OnEnable plays them.
		SharedData.TweenReset(btn_play);
		SharedData.TweenReset(btn_back);
	}
	
	public override void OnEnable()
	{
		base.OnEnable();

		StartCoroutine(buttonsIn());
	}
	
	/// <summary>
	/// Runs as a coroutine so the waits do not block the frame. With a delay of 0.2 the slots start
	/// at 0, 0.2, 0.4 and 0.6 seconds, and the sound plays with slot 2. Each slot's duration is set
	/// just before it plays.
	/// </summary>
	IEnumerator buttonsIn()
	{
		SharedData.TweenDuration(slot1,duration);
		SharedData.PlayTween(slot1,true);
		SharedData.PlayTween(btn_play,true);
		SharedData.PlayTween(btn_back,true);
		SharedData.PlayTween(slot1_r,true,true);
		yield return new WaitForSeconds(delay);
		SharedData.PlayAudio("menuSquaresIn");
		SharedData.TweenDuration(slot2,duration);
		SharedData.PlayTween(slot2,true);
		SharedData.PlayTween(slot2_r,true,true);
		yield return new WaitForSeconds(delay);
		SharedData.TweenDuration(slot3,duration);
		SharedData.PlayTween(slot3,true);
		SharedData.PlayTween(slot3_r,true,true);
		yield return new WaitForSeconds(delay);
		SharedData.TweenDuration(slot4,duration);
		SharedData.PlayTween(slot4,true);
		SharedData.PlayTween(slot4_r,true,true);
	}
}
