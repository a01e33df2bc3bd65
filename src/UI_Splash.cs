/*
 * Shows a splash screen until the first mouse press, then loads the "Game" scene asynchronously
 * and keeps this object alive across the load. When loading completes it waits one second, fades
 * every listed texture and sprite and the label toward transparent white, and destroys itself once
 * the first sprite is nearly invisible.
 */
using UnityEngine;

using System.Collections.Generic;

public class UI_Splash : UI
{
    // Instance

    private AsyncOperation m_async;

    public List<UITexture> m_textures;
    public List<UISprite> m_sprites;

    public UILocalize m_label;
    public UILabel m_labelText;

    private bool m_loading;
    private bool m_isFadingOut;
    private float m_fadeStartTimer;

    Color m_fadeOut = new Color(1f, 1f, 1f, 0f);


    // Methods

    public override void Initialize()
    {
        base.Initialize();
        Core.GameManager.ObjectManager.Splash = this;
        // This keeps the splash object alive through the level load, so it can cover the
        // transition and then fade out.
        DontDestroyOnLoad(this);
        SharedData.PlayMusic( "Music Summary" );
    }

    public override void Heartbeat()
    {
        base.Heartbeat();

        // Check if the async has finished, then load the level
        if( m_async != null )
        {
            if( m_async.isDone && m_loading )
            {
                SharedData.SetLoadComplete();
                m_loading = false;
                // Sets a one-second delay between the end of loading and the start of the fade.
                m_fadeStartTimer = 1f;
            }
        }
        // Else wait for player input
        else
        {
            // m_loading blocks a second load while the button stays held before m_async is
            // assigned.
            if( Input.GetMouseButton( 0 ) && !m_loading )
            {
                m_label.key = "loading";
                m_label.Localize();
                SharedData.SetLoading();
                LoadLevel();
                m_loading = true;
            }
        }

        if (m_fadeStartTimer > 0f)
        {
            m_fadeStartTimer -= Time.deltaTime;
            if (m_fadeStartTimer <= 0f)
            {
                m_isFadingOut = true;
            }
        }
            

        if (m_isFadingOut)
        {
            // Each frame moves 10 × deltaTime of the remaining distance toward transparent. At 60
            // fps that is about a sixth of the remaining distance per frame.
            float fadeRate = 10f;

            for(int i=0; i < m_textures.Count; i++)
            {
                m_textures[i].color = Color.Lerp(m_textures[i].color, m_fadeOut, fadeRate * Time.deltaTime);
            }

            for(int i=0; i < m_sprites.Count; i++)
            {
                m_sprites[i].color = Color.Lerp(m_sprites[i].color, m_fadeOut, fadeRate * Time.deltaTime);
            }

            m_labelText.color = Color.Lerp(m_labelText.color, m_fadeOut, fadeRate * Time.deltaTime);

            // m_sprites needs at least one entry, because its first sprite decides when the object
            // is destroyed.
            if (m_sprites[0].alpha <= 0.01f)
                Destroy(gameObject);
        }
    }
    //loadlevel async

    private void LoadLevel()
    {
        m_async = Application.LoadLevelAsync( "Game" );
    }
}
