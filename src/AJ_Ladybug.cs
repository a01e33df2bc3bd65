/*
 * Drives a tappable ladybug sprite through idle, walk and flight animations built from UITweener
 * components, moving it among fixed positions. Heartbeat counts down m_timer and, when it runs
 * out, rolls to walk to m_pos1 or m_pos2; the walk's main position tween calls Idle when it ends.
 * A first tap plays a one-shot reaction and a two-second timer tween that returns to Idle. The
 * next tap flies the bug to m_flyToPosition, Wait keeps it hidden for m_offScreenTimer, FlyBack
 * brings it to m_flyBackPosition and SetOnScreen resumes idling. Animation sets are chosen by the
 * shared tweenGroup field, which must be set before SetPingPong, SetOnce, SetTweenDuration or Play
 * read it.
 */
using System.Collections.Generic;
using UnityEngine;

public class AJ_Ladybug : Actor
{
	public TweenPosition m_mainBody;
    public TweenPosition m_feet1;
    public TweenPosition m_feet2;
    public TweenPosition m_feet3;
    public TweenPosition m_feet4;
    public TweenPosition m_mainTranslate;
    public TweenPosition m_tapTimer;
	
    public TweenScale m_mainBody_sqst;
    public TweenScale m_blinkOnce;
    
    public TweenRotation m_antenna;
    public TweenRotation m_coloredWings;
    public TweenRotation m_innerWings;

    public UISprite m_ladyBugColorObject;

    public float m_idleLoopTime;
    public float m_walkLoopTime;
    public float m_moveToTime;
    public float m_flyAwayDuration;
    public float m_flyLoopTime;
    public float m_offScreenTimer;
    public float m_globalTweenDuration;

    public int tweenGroup;
    
    public int m_touchCount;
	private int m_randomColor;
	
    public string m_offScreen;
	
    public enum EFlyDir { RIGHT, LEFT };
    public EFlyDir m_flyAwayDir;
	private EFlyDir m_currentDirection;
    public EFlyDir m_pos1Dir;
    public EFlyDir m_pos2Dir;

    public GameObject m_ladybug;
    public GameObject m_mainTranslateGO;
    public GameObject m_flyToPosition;
    public GameObject m_flyBackPosition;
    public GameObject m_innerWingsGO;
    public GameObject m_coloredWingsGO;
    public GameObject m_leg1;
    public GameObject m_leg2;
    public GameObject m_leg3;
    public GameObject m_leg4;
    public GameObject m_ladyVis;
    public GameObject m_eyesGO;

    public BoxCollider m_ladybugCollider;

    /// <summary>
    /// Each entry stands for every UITweener on its GameObject; the helpers below act on all
    /// tweeners there whose tweenGroup matches the current one.
    /// </summary>
    public List<TweenPosition> m_allPosTweens = new List<TweenPosition>();
    public List<TweenScale> m_allScaleTweens = new List<TweenScale>();
    public List<TweenRotation> m_allRotTweens = new List<TweenRotation>();

    public List<Color> m_ladybugColors = new List<Color>();

    public float m_rightDir = -1;
    public float m_leftDir = 1;

    /// <summary>
    /// Seconds until Heartbeat next rolls for a walk. It counts down only while positive, so each
    /// branch reached at zero sets a new value.
    /// </summary>
    public float m_timer = 10;

    public Vector3 m_currentPosition;
    public Vector3 m_pos1;
    public Vector3 m_pos2;
    public Vector3 m_pos3;

    /// <summary>
    /// A negative x scale mirrors the sprite; SetDirection uses this for RIGHT and m_flyLeft for
    /// every other value.
    /// </summary>
    private Vector3 m_flyRight = new Vector3(-1, 1, 1);
    private Vector3 m_flyLeft = new Vector3(1, 1, 1);
    /// <summary>
    /// Z angles that the inner wings flap between during flight.
    /// </summary>
    private Vector3 m_innerWingsFrom = new Vector3(0, 0, 125);
    private Vector3 m_innerWingsTo = new Vector3(0, 0, 16);
    /// <summary>
    /// Squashes the eyes to half height for the angry look after a tap.
    /// </summary>
    private Vector3 m_madEyes = new Vector3(1, 0.5f, 1);
    private Vector3 m_normalEyes = new Vector3(1, 1, 1);
    
    private Quaternion m_flyUpRot = Quaternion.Euler(0, 0, -12);
    private Quaternion m_flyDwnRot = Quaternion.Euler(0, 0, 12);
    private Quaternion m_coloredWingsFlyRotation = Quaternion.Euler(0, 0, 23);
    
    /// <summary>
    /// Called from Actor.Start. The bug starts idling with a random colour and counts as on screen;
    /// m_pos1 is recorded as its current position without moving it there.
    /// </summary>
    public override void Initialize()
	{
		base.Initialize();
		m_touchCount = 0;
        RandomColor();
		m_currentPosition = m_pos1;
        m_offScreen = "no";
        Idle();
	}

	void RandomColor()
	{	
		// The index comes from SharedData.Randomize between 0 and the last index of
		// m_ladybugColors.
		var max = m_ladybugColors.Count -1;
		m_randomColor = SharedData.Randomize (0, max);
		m_ladyBugColorObject.color = m_ladybugColors [m_randomColor];
	}
	
	public override void Heartbeat ()
	{
		base.Heartbeat();

		// Example: m_timer at 0.02 with a 0.03 s frame drops to -0.01. A roll of 25 walks to
		// m_pos1 unless the bug is already there, and a roll of 70 walks to m_pos2 unless already
		// there. A roll of exactly 40, or a roll toward the spot already occupied, falls through
		// to a 5 s retry.
		if (m_timer > 0)
		{
			m_timer -= Time.deltaTime;
			if(m_timer <= 0)
			{
				float roll = SharedData.Randomize(100f);
				// Unity's Vector3 == compares within a small tolerance.
				if(roll < 40 && m_mainTranslateGO.transform.localPosition != m_pos1)
				{
					MoveToPos1();
				}
				else if (roll > 40 && m_mainTranslateGO.transform.localPosition != m_pos2)
				{
					MoveToPos2();
				}
				else
				{
					m_timer = 5;
				}
			}
		}
	}
	
	/// <summary>
	/// Only the first tap since the bug last returned is a warning. FlyBack clears m_touchCount, so
	/// until then every later tap launches the flight from wherever the bug stands.
	/// </summary>
	public void Tap()
	{
        if (m_touchCount <= 0)
        {
            FirstTap();
        }
        else if (m_touchCount >= 1)
        {
            SetTweenFrom();
            m_mainTranslate.to = m_flyToPosition.transform.localPosition;
            FlyAway();
        }
    }
	
	public void FirstTap()
	{	
        SetMadEyes();
        // Stop runs before tweenGroup changes, so it halts the idle or walk set that is playing
        // rather than the reaction set.
        Stop();
        tweenGroup = 4;
        SetOnce();
        m_coloredWings.Reset();
        m_coloredWings.Play(true);
        // Disabling the main position tween freezes a walk in progress where it is.
        m_mainTranslate.enabled = false;
        // m_tapTimer serves only as a two-second clock. When it finishes it calls Idle, which
        // switches back to group 1.
        m_tapTimer.Reset();
        m_tapTimer.duration = 2.0f;
        m_tapTimer.Play(true);
        m_tapTimer.callWhenFinished = "Idle";
        // Delays Heartbeat's next walk roll by 5 s.
        m_timer = 5;
        Play();
        m_touchCount++;
    }

	/// <summary>
	/// Called when the fly-away tween finishes. Giving from and to the same point turns the main
	/// tween into a delay of m_offScreenTimer seconds that ends by calling FlyBack; the bug stays
	/// hidden and still meanwhile.
	/// </summary>
	public void Wait()
	{
        m_ladyVis.SetActive(false);
        m_offScreen = "yes";
        m_mainTranslate.enabled = false;
        m_mainTranslate.from = m_flyToPosition.transform.localPosition;
        m_mainTranslate.to = m_flyToPosition.transform.localPosition;
        m_mainTranslate.duration = m_offScreenTimer;
        m_mainTranslate.callWhenFinished = "FlyBack";
        m_mainTranslate.Reset();
        m_mainTranslate.Play(true);
    }
	
	public void Idle()
	{
		SetNormalEyes();
        // Cleared so the main position tween calls nothing if it is replayed before a new callback
        // is set.
        m_mainTranslate.callWhenFinished = null;
        ResetLegsAndWing();
        SetDirection();
        tweenGroup = 1;
        SetPingPong();
        m_globalTweenDuration = m_idleLoopTime;
        SetTweenDuration();
        // Set after SetTweenDuration, which would give the antenna the shared loop time if it is
        // in this group. The antenna then runs 0.4 s longer and drifts out of step with the body.
        m_antenna.duration = m_globalTweenDuration + 0.4f;
        Play();
    }
	
	public void MoveToPos1()
	{
        ResetLegsAndWing();
        Walk();
        // The next wander roll comes 20 s after the walk starts, unless a branch below shortens
        // it.
        m_timer = 20;
        m_currentDirection = m_pos1Dir;
        SetDirection();
        m_mainTranslate.duration = m_moveToTime;
        m_mainTranslate.callWhenFinished = "Idle";
		m_currentPosition = m_pos1;
		// The first and last branches both tween from the current spot to m_pos1. Only a bug
		// already at m_pos1 skips the move and rolls again in 5 s, while the walk cycle started
		// above keeps playing.
		if(m_mainTranslateGO.transform.localPosition == m_pos2)
		{
			SetTweenFrom();
        	m_mainTranslate.to = m_pos1;
        	m_mainTranslate.Play(true);
		}
		else if (m_mainTranslateGO.transform.localPosition == m_pos1)
		{
			m_timer = 5;
		}
		else if (m_mainTranslateGO.transform.localPosition != m_pos1 && m_mainTranslateGO.transform.localPosition != m_pos2)
		{
            SetTweenFrom();
            m_mainTranslate.to = m_pos1;
            m_mainTranslate.Play(true);
		}
	}

    /// <summary>
    /// Replays the blink and wing tweens from their start and zeroes leg and wing rotations, so
    /// poses left by walking or flying don't carry into the next state. The flapping inner wings
    /// stay hidden until Fly shows them.
    /// </summary>
    public void ResetLegsAndWing()
    {
        m_blinkOnce.Reset();
        m_blinkOnce.Play(true);
        m_coloredWings.Reset();
        m_coloredWings.Play(true);
        m_innerWingsGO.SetActive(false);
        m_leg1.transform.localRotation = SharedData.Identity;
        m_leg2.transform.localRotation = SharedData.Identity;
        m_leg3.transform.localRotation = SharedData.Identity;
        m_leg4.transform.localRotation = SharedData.Identity;
        m_coloredWingsGO.transform.localRotation = SharedData.Identity;
    }
	
	public void MoveToPos2()
	{
		Walk ();
		m_timer = 20;
        m_currentDirection = m_pos2Dir;
        SetDirection();
		m_mainTranslate.duration = m_moveToTime;
		m_mainTranslate.callWhenFinished = "Idle";
        // SetDirection has already applied m_pos2Dir. The stored LEFT is what the next
        // SetDirection call will show, such as Idle's when the walk ends.
        m_currentDirection = EFlyDir.LEFT;
        m_currentPosition = m_pos2;
		if(m_mainTranslateGO.transform.localPosition == m_pos2)
		{
			m_timer = 5;
		}
		else if (m_mainTranslateGO.transform.localPosition == m_pos1)
		{
			SetTweenFrom();
        	m_mainTranslate.to = m_pos2;
        	m_mainTranslate.Play(true);
		}
		else if (m_mainTranslateGO.transform.localPosition != m_pos1 && m_mainTranslateGO.transform.localPosition != m_pos2)
		{
            SetTweenFrom();
            m_mainTranslate.to = m_pos2;
            m_mainTranslate.Play(true);
		}
    }

    public void Walk ()
    {
        tweenGroup = 2;
        SetPingPong();
        m_globalTweenDuration = m_walkLoopTime;
        m_antenna.duration = m_globalTweenDuration + 0.4f;
        SetTweenDuration();
        Play();
    }
	
	/// <summary>
	/// Starting from the current local position lets a walk or flight begin smoothly even when
	/// another move was cut short. Reset rewinds the tween before the caller sets to and plays it.
	/// </summary>
	public void SetTweenFrom()
	{
        m_mainTranslate.from = m_mainTranslateGO.transform.localPosition;
        m_mainTranslate.Reset();
    }
	
	public void SetMadEyes()
	{
        m_eyesGO.transform.localScale = m_madEyes;
    }
	
	public void SetNormalEyes()
	{
        m_eyesGO.transform.localScale = m_normalEyes;
	}
	
    /// <summary>
    /// SetPlay expands each list entry to every tweener on its object in the current tweenGroup and
    /// restarts them from the beginning.
    /// </summary>
    public void Play()
    {
        foreach (TweenPosition T in m_allPosTweens)
        {
            SetPlay(T, true);
        }
        foreach (TweenScale T in m_allScaleTweens)
        {
            SetPlay(T, true);
        }
        foreach (TweenRotation T in m_allRotTweens)
        {
            SetPlay(T, true);
        }
    }
	
    public void Stop()
    {
        foreach (TweenPosition T in m_allPosTweens)
        {
            SetPlay(T, false);
        }
        foreach (TweenScale T in m_allScaleTweens)
        {
            SetPlay(T, false);
        }
        foreach (TweenRotation T in m_allRotTweens)
        {
            SetPlay(T, false);
        }
    }
	
	public void Fly()
	{
        tweenGroup = 3;
        SetPingPong();
        m_globalTweenDuration = m_flyLoopTime;
        SetTweenDuration();
        m_innerWingsGO.SetActive(true);
        m_innerWings.style = UITweener.Style.PingPong;
        // A 0.05 s ping-pong between 125 and 16 degrees gives a fast flap, independent of the
        // group's m_flyLoopTime.
        m_innerWings.duration = 0.05f;
        m_innerWings.from = m_innerWingsFrom;
        m_innerWings.to = m_innerWingsTo;
        m_innerWings.Reset();
        m_innerWings.Play(true);
        m_coloredWings.enabled = true;
        // Held at a fixed 23 degree tilt; ResetLegsAndWing returns it to identity.
        m_coloredWingsGO.transform.localRotation = m_coloredWingsFlyRotation;
        Play();
    }
	
    public void FlyAway()
    {
        SetMadEyes();
        m_eyesGO.transform.localScale = m_madEyes;
        // With the collider off, no tap can arrive until SetOnScreen turns it back on.
        m_ladybugCollider.enabled = false;
        // RIGHT tilts the body by -12 degrees and mirrors it; LEFT tilts it by 12 degrees without
        // mirroring.
        if (m_flyAwayDir == EFlyDir.RIGHT)
        {
            m_currentDirection = EFlyDir.RIGHT;
            m_ladybug.transform.localRotation = m_flyUpRot;
        }
        else if (m_flyAwayDir == EFlyDir.LEFT)
        {
            m_currentDirection = EFlyDir.LEFT;
            m_ladybug.transform.localRotation = m_flyDwnRot;
        }

        SetDirection();

        // Stop must run while tweenGroup still names the set playing now; Fly switches it to 3
        // afterwards.
        Stop();
        // The first tap's timer would call Idle mid-flight, clearing the Wait callback.
        m_tapTimer.enabled = false;
        Fly();
        // Keeps Heartbeat from starting a walk for 40 s while the bug is away; SetOnScreen later
        // cuts this to 5.
        m_timer = 40;
        // Tap sets this tween's from and to before calling FlyAway, so only duration and callback
        // are set here.
        m_mainTranslate.duration = m_flyAwayDuration;
        m_mainTranslate.callWhenFinished = "Wait";
        m_mainTranslate.Play(true);
        SharedData.PlayAudio("Bug Leave");
    }
	
    /// <summary>
    /// Called by Wait's delay tween. The return flight goes from m_flyToPosition to
    /// m_flyBackPosition, facing opposite to m_flyAwayDir. m_touchCount goes back to 0, so the next
    /// tap is again a warning.
    /// </summary>
    public void FlyBack()
    {
        RandomColor();
        SetNormalEyes();
        m_eyesGO.transform.localScale = m_normalEyes;
        
        m_mainTranslate.from = m_flyToPosition.transform.localPosition;
        m_mainTranslate.to = m_flyBackPosition.transform.localPosition;
        
        m_ladyVis.SetActive(true);
        m_mainTranslate.enabled = false;

        if (m_flyAwayDir == EFlyDir.RIGHT)
        {
            m_currentDirection = EFlyDir.LEFT;
            m_ladybug.transform.localRotation = m_flyDwnRot;
        }
        else if (m_flyAwayDir == EFlyDir.LEFT)
        {
            m_currentDirection = EFlyDir.RIGHT;
            m_ladybug.transform.localRotation = m_flyUpRot;
        }

        m_ladyVis.SetActive(true);
        SetDirection();
        Fly();
        m_mainTranslate.duration = m_flyAwayDuration;
        m_mainTranslate.callWhenFinished = "SetOnScreen";
        m_mainTranslate.Reset();
        m_mainTranslate.Play(true);
        m_touchCount = 0;
        SharedData.PlayAudio("Bug Return");
    }
	
	/// <summary>
	/// Landing leaves the bug at m_flyBackPosition, which matches neither walk point, so the next
	/// walk roll moves it from there.
	/// </summary>
	public void SetOnScreen()
	{
        m_ladybug.transform.localRotation = SharedData.Identity;
        m_ladybugCollider.enabled = true;
        m_offScreen = "no";
        Idle();
        m_timer = 5;
    }
	
    public void SetDirection()
    {
        if (m_currentDirection == EFlyDir.RIGHT)
        {
            m_ladybug.transform.localScale = m_flyRight;
        }
        else
        {
            m_ladybug.transform.localScale = m_flyLeft;
        }
    }

    public void SetLoop()
    {
        foreach (TweenPosition T in m_allPosTweens)
        {
            SetTweens(T, UITweener.Style.Loop);
        }
        foreach (TweenScale T in m_allScaleTweens)
        {
            SetTweens(T, UITweener.Style.Loop);
        }
        foreach (TweenRotation T in m_allRotTweens)
        {
            SetTweens(T, UITweener.Style.Loop);
        }
    }
    public void SetOnce()
    {
        foreach (TweenPosition T in m_allPosTweens)
        {
            SetTweens(T, UITweener.Style.Once);
        }
        foreach (TweenScale T in m_allScaleTweens)
        {
            SetTweens(T, UITweener.Style.Once);
        }
        foreach (TweenRotation T in m_allRotTweens)
        {
            SetTweens(T, UITweener.Style.Once);
        }
    }
    public void SetPingPong()
    {
        foreach (TweenPosition T in m_allPosTweens)
        {
            SetTweens(T, UITweener.Style.PingPong);
        }
        foreach (TweenScale T in m_allScaleTweens)
        {
            SetTweens(T, UITweener.Style.PingPong);
        }
        foreach (TweenRotation T in m_allRotTweens)
        {
            SetTweens(T, UITweener.Style.PingPong);
        }
    }

    public void SetTweenDuration()
    {
        foreach (TweenPosition T in m_allPosTweens)
        {
            SetDuration(T, m_globalTweenDuration);
        }
        foreach (TweenRotation T in m_allRotTweens)
        {
            SetDuration(T, m_globalTweenDuration);
        }
        foreach (TweenScale T in m_allScaleTweens)
        {
            SetDuration(T, m_globalTweenDuration);
        }
    }
	
    /// <summary>
    /// GetComponents returns every UITweener on the object, so one list entry controls all groups
    /// there; the tweenGroup check picks out the current one.
    /// </summary>
    void SetPlay(UITweener InTween, bool InForward)
    {
        UITweener[] Tweeners = InTween.gameObject.GetComponents<UITweener>();
        int i;
        for (i = 0; i < Tweeners.Length; i++)
        {
            if (Tweeners[i].tweenGroup == tweenGroup)
            {
                Tweeners[i].Reset();
                Tweeners[i].Play(InForward);
                // Stop halts the group at its start instead of leaving it running backwards.
                Tweeners[i].enabled = InForward;
            }
        }
    }
    /// <summary>
    /// Besides setting the duration, this disables every tweener on the object outside the current
    /// group. Switching groups stops the previous set's motion this way.
    /// </summary>
    void SetDuration(UITweener InTween, float InDuration)
    {
        UITweener[] Tweeners = InTween.gameObject.GetComponents<UITweener>();
        int i;
        for (i = 0; i < Tweeners.Length; i++)
        {
            if (Tweeners[i].tweenGroup == tweenGroup)
            {
                Tweeners[i].duration = InDuration;
            }
            else
            {
                Tweeners[i].enabled = false;
            }
        }
    }
	
    /// <summary>
    /// Restyles only the current tweenGroup's tweeners on the object; other groups keep their
    /// style.
    /// </summary>
    void SetTweens(UITweener InTween, UITweener.Style InStyle)
    {
        UITweener[] Tweeners = InTween.gameObject.GetComponents<UITweener>();
        int i;
        for (i = 0; i < Tweeners.Length; i++)
        {
            if(Tweeners[i].tweenGroup == tweenGroup)
            {
                Tweeners[i].style = InStyle;
            }
        }
    }
}
