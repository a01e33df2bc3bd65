 /*
  * Queues toast notifications and shows them one at a time. AddToast appends a toast unless one
  * with the same localisation key is already queued. Heartbeat shows the head of the queue
  * whenever nothing is on screen. The tween's finish callbacks then call ToastReverse and
  * ToastReset in turn, and ToastReset removes the head so the next toast can show.
  */
 using System.Collections.Generic;

using UnityEngine;

public class UI_Toast : UI
{
	// Instance

	public GameObject m_toastGO;
	public TweenPosition m_tween;
	public UISprite m_spriteL;
	public UISprite m_spriteR;
	public UILocalize m_locKey;
	private bool m_showingToast;
	public List<Toast> m_toasts = new List<Toast>();


	// Structs

	public class Toast
	{
		public string m_spriteL = string.Empty;
		public string m_spriteR = string.Empty;
		public string m_locKey  = string.Empty;
		/// <summary>
		/// Seconds the tween takes to slide in and to slide out.
		/// </summary>
		public float  m_timerIn = 1.5f;
		public float  m_timerOut = 1.5f;
		public SharedData.EMenuAudio m_audioUnlock;
	}


	// Methods

	public void AddToast( Toast InToast, bool IsItemUnlock = false )
	{
        // Toasts are de-duplicated by localisation key. "queued" becomes true when the key is already
        // queued, and the new toast is then dropped.
        bool queued = false;
        foreach(Toast currentToast in m_toasts)
        {
            if(currentToast.m_locKey == InToast.m_locKey)
            {
                queued = true;
                break;
            }
        }

        if(!queued)
        {
		    if( IsItemUnlock )
			{
				// The sound is chosen when the toast is queued and played when it appears.
				InToast.m_audioUnlock = SharedData.EMenuAudio.UNLOCK;
			}
			else
			{
				InToast.m_audioUnlock = SharedData.EMenuAudio.TOAST;
			}
            m_toasts.Add( InToast );
        }
	}

	public override void Initialize()
	{
		base.Initialize();

		Core.GameManager.ObjectManager.Toast = this;
	}

	public override void Heartbeat()
	{
		base.Heartbeat();
		if( !m_showingToast && m_toasts.Count > 0 )
		{
			ShowToast( true );
			SharedData.PlayMenuAudio( m_toasts[0].m_audioUnlock );
		}
	}

	public void ClearToasts()
	{
		// A toast on screen stays at the head until ToastReset removes it.
		int keep = m_showingToast ? 1 : 0;
		// For example, with three toasts queued and one showing, the showing one is kept and the
		// other two are removed.
		m_toasts.RemoveRange( keep, m_toasts.Count - keep );
	}


	// Private

	private void ShowToast( bool InShow )
	{
		m_showingToast = InShow;
		m_tween.gameObject.SetActiveUI( m_showingToast );
		if( m_showingToast )
		{
			SetToast();
			m_tween.Play( true );
			if( m_toasts.Count > 0 )
			{
				// The slide-in time is taken from the toast currently at the head of the queue.
				m_tween.duration = m_toasts[0].m_timerIn;
			}
			// When the slide-in finishes, the tween calls ToastReverse by name to start the
			// slide-out.
			m_tween.callWhenFinished = "ToastReverse";
		}
	}

	public void ToastReverse()
	{
		m_tween.Play( false );
		if( m_toasts.Count > 0 )
		{
			m_tween.duration = m_toasts[0].m_timerOut;
		}
		// The receiver is set to this object so ToastReset is called here.
		m_tween.eventReceiver = gameObject;
		m_tween.callWhenFinished = "ToastReset";
	}

	public void ToastReset()
	{
		m_tween.callWhenFinished = string.Empty;
		if( m_toasts.Count > 0 )
		{
			// Removing the head here lets the next Heartbeat show the next queued toast.
			m_toasts.RemoveAt( 0 );
		}
		ShowToast( false );
	}

	private void SetToast()
	{
		// An empty string hides its element. The same check applies to both sprites below.
		bool show = m_toasts[0].m_locKey.Length > 0;
		if( show )
		{
			m_locKey.key = m_toasts[0].m_locKey;
			m_locKey.Localize();
		}
		m_locKey.gameObject.SetActiveUI( show );

		show = m_toasts[0].m_spriteL.Length > 0;
		if( show )
		{
			m_spriteL.spriteName = m_toasts[0].m_spriteL;
			m_spriteL.MakePixelPerfect();
		}
		m_spriteL.gameObject.SetActiveUI( show );

		show = m_toasts[0].m_spriteR.Length > 0;
		if( show )
		{
			m_spriteR.spriteName = m_toasts[0].m_spriteR;
			m_spriteR.MakePixelPerfect();
		}
		m_spriteR.gameObject.SetActiveUI( show );


	}
}
