/*
 * Sends buffered analytics data every 120 seconds, and forwards single events as URI paths to the
 * AnalyticsControl singleton. Heartbeat counts the timer down and, on expiry, sends only when the
 * internet is connected and the singleton exists. AnalyticsEvent maps each EURI value to a path
 * before tracking.
 */
using UnityEngine;

public class AnalyticsManager
{
	private float m_analyticsSendTime = 120.0f;
	private float m_analyticsSendTimer = 120.0f;

	public AnalyticsManager()
	{
		Initialize();
	}

	void Initialize()
	{
		m_analyticsSendTimer = m_analyticsSendTime;
	}

	public void Heartbeat()
	{
		if (m_analyticsSendTimer > 0.0f )
		{
			// Subtracting Time.deltaTime makes this a countdown in seconds, provided Heartbeat
			// runs once per frame.
			m_analyticsSendTimer -= Time.deltaTime;

			if (m_analyticsSendTimer <= 0.0f)
			{
				if (Core.FensaRioManager.InternetConnected && (FENSANORMonoSingleton<AnalyticsControl>.instance != null))
				{
					Debug.LogWarning("Send Analytics Data");

					FENSANORMonoSingleton<AnalyticsControl>.instance.SendData();
				}
				
				// The timer resets even when sending was skipped, so an offline expiry waits a
				// full 120 seconds instead of retrying every frame.
				m_analyticsSendTimer = m_analyticsSendTime;
			}
		}
	}


	// All Possible Events
	public enum EURI
	{
		GAME_POWERUP,
		SHOP_KANGAROO,
		SHOP_CLOTHING,
		SHOP_PURCHASE,
		SHOP_POWERUPS,
		LEADERBOARD,
		SETTINGS,
		PORTRAIT,
		DEATH,
		APP
	};


	public void AnalyticsEvent(EURI InURI, string InParam)
	{
		// An integer cast to EURI that matches no case leaves this value unchanged, and it is
		// still tracked.
		string eventURI = string.Empty;
		
		switch(InURI)
		{
		case EURI.APP:
			eventURI = "/app/";
			break;

		case EURI.DEATH:
			eventURI = "/death/";
			break;

		case EURI.GAME_POWERUP:
			eventURI = "/game/powerup/";
			break;

		case EURI.LEADERBOARD:
			eventURI = "/leaderboard/";
			break;

		case EURI.PORTRAIT:
			eventURI = "/portrait/";
			break;

		case EURI.SETTINGS:
			eventURI = "/settings/";
			break;

		case EURI.SHOP_CLOTHING:
			eventURI = "/shop/clothing/";
			break;

		case EURI.SHOP_KANGAROO:
			eventURI = "/shop/kangaroo/";
			break;

		case EURI.SHOP_POWERUPS:
			eventURI = "/shop/powerups/";
			break;

		case EURI.SHOP_PURCHASE:
			eventURI = "/shop/purchase/";
			break;
		}
		
		if (FENSANORMonoSingleton<AnalyticsControl>.instance != null)
		{
			FENSANORMonoSingleton<AnalyticsControl>.instance.TrackEvent(eventURI, InParam);
		}
	}

}
