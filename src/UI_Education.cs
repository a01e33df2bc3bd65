/*
 * Shows education pages as a two-page book. Initialize registers the screen, loads pages 0 and 1
 * into two materials and starts the music. Heartbeat counts down the intro delay, fades loaded
 * page materials to opaque, reads horizontal swipes and updates the arrows and movie button. Next
 * and prior turns shift both page indexes and play the turn clip forward or backward. On the last
 * spread, the movie button plays the last page's video full screen when the internet is connected.
 */
using UnityEngine;
using System.Collections;

public class UI_Education : UI
{
	public DataHolder_Education DataHolder_Education;
	
	public GameObject m_root;
	
	public GameObject m_book;
	public GameObject m_movieButton;
	public GameObject m_arrowNext;
	public GameObject m_arrowPrior;
	
	public AnimationClip m_animTurnPage;
	
	/// <summary>
	/// True after a forward turn. A turn in the same direction as the last one reloads page
	/// textures; a reversal only replays the animation.
	/// </summary>
	bool m_next;
	
	int m_page1;
	int m_page2;
	int m_moviePage;
	
	enum EPageProgress
	{
		NONE = 0,
		NEXT,
		PRIOR
	}
	
	public Material m_page1_mat;
	public Material m_page2_mat;
	
	/// <summary>
	/// Lerp factor per second. At 60 fps each frame closes about 5% of the gap to opaque (3 ×
	/// 1/60).
	/// </summary>
	float m_alphaMultiplier = 3;
	Color m_white = new Color(1,1,1,1);
	Color m_whiteAlpha = new Color(1,1,1,0);
	
	/// <summary>
	/// Counted down in Heartbeat; the Intro clip starts on the frame it reaches zero or below, and
	/// a non-positive start skips it.
	/// </summary>
	public float m_bookOpenDelay;
	float m_fingerDownTimer;

	private Vector2 m_fingerPos1;
	private Vector2 m_fingerPos2;

	public override void Initialize()
	{
		base.Initialize();
		
		Core.GameManager.ObjectManager.Education = this;
		
		m_page1 = 0;
		m_page2 = 1;
		
		StartCoroutine(UpdatePages(EPageProgress.NONE));
		
		SharedData.SetLoadComplete();
		
		Core.GameManager.ObjectManager.TopBar.HideTopBar();
		
		SharedData.PlayMusic("Music Summary");
	}
	
	public override void Heartbeat ()
	{
		base.Heartbeat();
		
		if(m_bookOpenDelay>0){
			m_bookOpenDelay -= Time.deltaTime;
			if(m_bookOpenDelay <= 0){
				m_book.animation.Play("Intro");
			}
		}
		
		// A page whose texture is still loading stays fully transparent, then fades in once its
		// texture is set.
		if(m_page1_mat.mainTexture != null)
		{	
			m_page1_mat.color = Color.Lerp(m_page1_mat.color,  m_white, Time.deltaTime * m_alphaMultiplier);
		}
		else
		{
			m_page1_mat.color = m_whiteAlpha;
		}
		
		if(m_page2_mat.mainTexture != null)
		{	
			m_page2_mat.color = Color.Lerp(m_page2_mat.color,  m_white, Time.deltaTime * m_alphaMultiplier);
		}
		else
		{
			m_page2_mat.color = m_whiteAlpha;
		}
		
		// Swipes are read only while at least one arrow is visible.
		if(m_arrowNext.activeInHierarchy || m_arrowPrior.activeInHierarchy)
		{
			if(Input.GetMouseButtonDown(0))
			{
				m_fingerPos1 = Input.mousePosition;
				m_fingerPos2 = Input.mousePosition;
				m_fingerDownTimer = 0;
			}
			
			if(Input.GetMouseButton(0))
			{
				m_fingerPos2 = Input.mousePosition;
				
				m_fingerDownTimer += Time.deltaTime;
			}
			
			Vector2 direction = m_fingerPos2 - m_fingerPos1;
			
			// A full swipe is 15% of the screen width. On a 1080-pixel-wide screen that is 162
			// pixels, which gives value 1.
			float width = Screen.width * 0.15f;
			
			float value = direction.magnitude / width;
			
			value = Mathf.Clamp01(value);
			
			// Example with 4 pages: from spread 2-3, next is still allowed and leads to 3-4, where
			// next stops and the movie button appears.
			bool next = m_page2 < DataHolder_Education.m_educationPages.Count;
			
			bool prior = m_page1 > 0;
			
			SharedData.SetActiveUI(m_arrowNext, next);
			SharedData.SetActiveUI(m_arrowPrior, prior);
			
			// A swipe turns the page only if it covers the full width and the press has lasted
			// under half a second. Leftward means next, rightward means prior. The timer restarts
			// afterwards, and AnimPlaying blocks further turns while the clip runs.
			if(value >= 1 && m_fingerDownTimer >0 && m_fingerDownTimer < 0.5f)
			{
				if(direction.x < 0)
				{
					if(next)
					{
						BtnClicked_NextPage();
					}
				}
				else if(direction.x > 0)
				{
					if(prior)
					{
						BtnClicked_PriorPage();
					}
				}
			
				m_fingerDownTimer = 0;
			}
			
			SharedData.SetActiveUI(m_movieButton, m_page2 == DataHolder_Education.m_educationPages.Count);
		}
	}
	
	bool AnimPlaying()
	{
		// Page turns are refused while either the turn clip or the intro is playing.
		return m_book.animation.IsPlaying(m_animTurnPage.name) || m_book.animation.IsPlaying("Intro");
	}
	
	public void BtnClicked_PriorPage()
	{
		if(AnimPlaying())
		{
			return;
		}
		
		m_page1--;
		m_page2--;
		
		if(m_next == false)
		{
			StartCoroutine(UpdatePages(EPageProgress.PRIOR));
		}
		
		m_next = false;
		
		// Plays the turn clip backward from its end at 4x speed, so prior turns run twice as fast
		// as next turns at 2x.
		m_book.animation[m_animTurnPage.name].wrapMode = WrapMode.Once;
		m_book.animation[m_animTurnPage.name].time = m_book.animation[m_animTurnPage.name].length;
		m_book.animation[m_animTurnPage.name].speed = -4;
		m_book.animation.Play(m_animTurnPage.name);
		
		SharedData.Unload();
		SharedData.PlayMenuAudio(SharedData.EMenuAudio.BACK);
	}
	
	public void BtnClicked_NextPage()
	{
		if(AnimPlaying())
		{
			return;	
		}
		
		m_page1++;
		m_page2++;
		
		if(m_next)
		{
			StartCoroutine(UpdatePages(EPageProgress.NEXT));
		}
		
		m_next = true;
		
		m_book.animation[m_animTurnPage.name].wrapMode = WrapMode.Once;
		m_book.animation[m_animTurnPage.name].time = 0;
		m_book.animation[m_animTurnPage.name].speed = 2;
		m_book.animation.Play(m_animTurnPage.name);
		
		SharedData.Unload();
		SharedData.PlayMenuAudio(SharedData.EMenuAudio.ACCEPT);
	}
	
	public void BtnClicked_PlayMovie()
	{
		// Only the last spread, where the right page index equals the page count, can start the
		// movie.
		bool lastSpread = m_page2 == DataHolder_Education.m_educationPages.Count;
		
		if(lastSpread == false)
		{
			return;
		}
		if(InternetError())
		{
			return;
		}
		
		PlayMovie();
	}
	
	IEnumerator UpdatePages(EPageProgress InProgress)
	{	
		// NEXT copies the right texture to the left material, then loads page m_page1 into the
		// right. PRIOR copies left to right and reloads m_page1 into the left. NONE loads both
		// pages in order.
		if(InProgress == EPageProgress.NEXT)
		{
			m_page1_mat.mainTexture = m_page2_mat.mainTexture;
			yield return StartCoroutine(LoadPage(m_page1, m_page2_mat));
		}
		else if(InProgress == EPageProgress.PRIOR)
		{
			m_page2_mat.mainTexture = m_page1_mat.mainTexture;
			yield return StartCoroutine(LoadPage(m_page1, m_page1_mat));
		}
		else
		{
			yield return StartCoroutine(LoadPage(m_page1, m_page1_mat));
			yield return StartCoroutine(LoadPage(m_page2, m_page2_mat));
		}
	}
	
	public void BtnClicked_Back()
	{
		SharedData.LoadLevel("Game");
	}
	
	public void Show()
	{	
		SharedData.SetActiveUI(m_root, true);
	}
	
	public void Hide()
	{
		SharedData.SetActiveUI(m_root, false);
	}
	
	
	IEnumerator LoadPage(int InIndex, Material InMaterial)
	{
		// The material is cleared to transparent and textureless first, so Heartbeat keeps it
		// hidden until the texture arrives and then fades it in.
		string resource = DataHolder_Education.m_educationPages[InIndex].m_pageResource;
		
		InMaterial.color = m_whiteAlpha;
		
		InMaterial.mainTexture = null;
		
		Texture2D texture = SharedData.Load(resource) as Texture2D;
		
		// Yielding a plain object resumes on the next frame.
		yield return texture;
		
		InMaterial.mainTexture = texture;
		
		SharedData.Unload();
	}
	
	void PlayMovie()
	{
		// The video URL always comes from the last page entry.
		int index = DataHolder_Education.m_educationPages.Count - 1;
		
		string url = DataHolder_Education.m_educationPages[index].m_videoURL;
		
		StartCoroutine(PlayMovie(url));

	}
	
	IEnumerator PlayMovie(string InURL)
	{
		Core.GameManager.ObjectManager.TopBar.m_talkingState = UI_TopBar.ETalking.LOADINGVIDEO;
		Core.GameManager.ObjectManager.TopBar.LoadingVideo = true;
		
		// Landscape auto-rotation is allowed only while the movie plays.
		SetLandscape(true);
		
		bool wait = Handheld.PlayFullScreenMovie(InURL,Color.black,FullScreenMovieControlMode.CancelOnInput);
		
		Debug.Log("Play Movie");
		
		yield return wait;
		
		Debug.Log("Movie Over");
		
		SetLandscape(false);
		
		// Portrait is forced for about two frames before auto-rotation returns, bringing the
		// screen back upright after the landscape movie.
		Screen.orientation = ScreenOrientation.Portrait;
		Debug.Log("Set Portrait");
		
		yield return new WaitForSeconds(Time.deltaTime * 2);
		
		Screen.orientation = ScreenOrientation.AutoRotation;
		Debug.Log("Set AutoRotation");
		
		Core.GameManager.ObjectManager.TopBar.LoadingVideo = false;
	}

	void SetLandscape(bool InEnable)
	{
		Screen.autorotateToLandscapeLeft = InEnable;
		Screen.autorotateToLandscapeRight = InEnable;
		Debug.Log("Landscape: " + InEnable);
	}
	
	bool InternetError()
	{
		// When offline, shows the internet error in the top bar and returns true.
		bool error = false;
		
		if(Core.FensaRioManager.InternetConnected == false)
		{
			Core.GameManager.ObjectManager.TopBar.Error("errorinternet","error");
			error = true;
		}	
		
		return error;
	}

}
