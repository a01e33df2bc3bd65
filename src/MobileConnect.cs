/*
 * Sends game commands to an HTTP gateway as form posts and routes the replies back to callers.
 * SendData adds device, auth and login fields to the caller's Hashtable and serializes it as JSON
 * in field j, next to a query id and the command. WaitForRequest parses the key=value&... reply
 * and stores any returned auth token and user id for later requests. It then calls the matching
 * callback and maps server error numbers to TopBar messages. Success callbacks are keyed by query
 * id and failure callbacks by the WWW object, and init must run before any request so both tables
 * exist.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FensaRio;

public class MobileConnect : FENSANORMonoSingleton<MobileConnect>
{
	/// <summary>
	/// Incremented per request; the reply's qId field matches it back to its success callback.
	/// </summary>
	int queryId = 0;
	/// <summary>
	/// Query id of the latest ajAu request; cleared when that reply arrives.
	/// </summary>
	int loginQueryId = 0;

	/// <summary>
	/// Keys are boxed int query ids.
	/// </summary>
	Hashtable queryCallBack;
	Dictionary<WWW, delegateNetworkData> queryFailCallBack;

	public string username;
	public string password;

	public string authToken;
	public string userId;

	/// <summary>
	/// Chosen on every SendData from Core.DevMode, so switching DevMode affects the next request.
	/// </summary>
	string gatewayURL;

	string devGatewayURL = "http://203.0.113.38:80";
	public static string prodGatewayURL = "http://gateway.example";

	string clientVersion = "1.0";


	void Awake()
	{
	}

	void Start()
	{
	}

	public void init()
	{
		queryCallBack = new Hashtable();
		queryFailCallBack = new Dictionary<WWW, delegateNetworkData>();
		// Keeps this object, and the request coroutines it runs, alive across scene loads.
		DontDestroyOnLoad(this);
	}

	public void SendData(string command, Hashtable dataObj, delegateNetworkData callBack = null, delegateNetworkData failCallBack = null)
	{
		try
		{
			WWWForm form = new WWWForm();
			queryId++;

			if (command == "ajAu")
			{
				loginQueryId = queryId;
			}

			// Device id, auth token and user id each pass through ServerData.Process and are
			// URL-escaped; the token and id are only added once a reply has set them.
			dataObj["ajDev"] = WWW.EscapeURL(skCollisionDetectors.ServerData.Process(SystemInfo.deviceUniqueIdentifier)); //UDID
			
			if (!string.IsNullOrEmpty(authToken))
			{
				dataObj["ajAuTk"] = WWW.EscapeURL(skCollisionDetectors.ServerData.Process(authToken));
			}
			
			if (!string.IsNullOrEmpty(userId))
			{
				dataObj["ajUid"] = WWW.EscapeURL(skCollisionDetectors.ServerData.Process(userId));
			}

			if (!string.IsNullOrEmpty(username))
			{
				// The stored username and password are already processed and escaped by
				// FensaRioLogin, so they go in as they are; a non-empty value from the caller
				// wins.
				if (!dataObj.ContainsKey("ajUsr") || string.IsNullOrEmpty(dataObj["ajUsr"].ToString()))
				{
					Debug.LogWarning("Sending Username");
					dataObj["ajUsr"] = username;
				}
			}

			if (!string.IsNullOrEmpty(password))
			{
				if (!dataObj.ContainsKey("ajPss") || string.IsNullOrEmpty(dataObj["ajPss"].ToString()))
				{
					Debug.LogWarning("Sending Password");
					dataObj["ajPss"] = password;
				}
			}

			if(callBack != null)
			{
				// Requests without a success callback are still sent; their replies are only
				// scanned for tokens and error numbers.
				queryCallBack[queryId] = callBack;
			}

			dataObj["cCv"] = clientVersion;
			dataObj["dTy"] = 0; //iphone

			// The caller's Hashtable is modified in place and becomes the JSON body.
			form.AddField("j", MiniJSON.Json.Serialize(dataObj));
			form.AddField("qId", queryId);
			form.AddField("c", command);

            if (Core.DevMode)
            {
                gatewayURL = devGatewayURL;
            }
            else
            {
                gatewayURL = prodGatewayURL;
            }

			WWW www = new WWW(gatewayURL, form);

			if (failCallBack != null)
			{
				// Failure callbacks are keyed by this WWW object, because failed replies may carry
				// no qId to look up.
				queryFailCallBack[www] = failCallBack;
			}

			StartCoroutine(WaitForRequest(www));
		}
		catch (System.Exception e)
		{
			// The failure callback is not called on this path; only TopBar's timeout is shown.
			Core.GameManager.ObjectManager.TopBar.TimedOut();
			Debug.LogError(e);
		}
	}
	
	IEnumerator WaitForRequest(WWW www)
	{
		yield return www;
		
		
		if (www.error == null)
		{
			try 
			{
				Hashtable returnData = new Hashtable();
				
				// Reply format is pairs joined by '&'; for example "qId=5&j={...}" yields qId 5
				// and the JSON text. Any pair that doesn't split into exactly two parts aborts the
				// whole reply.
				string[] wwwReturn = www.text.Split(new char[]{'&'});

				foreach(string pair in wwwReturn)
				{     

				   	string[] splitPair = pair.Split(new char[]{'='});

					if (splitPair.Length != 2)
					{
						Debug.LogError("ERROR: Server response with invalid pair length: " + pair.Length);
						
						for (int splitIdx = 0; splitIdx < splitPair.Length; splitIdx++)
						{
							Debug.LogError("*** splitPair[" + splitIdx + "]=" + splitPair[splitIdx]);
						}

						if(queryFailCallBack.ContainsKey(www) && queryFailCallBack[www] != null)
						{
							// The failure callback gets null data and an empty binary string; the
							// coroutine then ends without calling the success callback.
							queryFailCallBack[www](null, string.Empty);
							queryFailCallBack.Remove(www);
						}

						yield break;
					}
					
					returnData[splitPair[0]] = splitPair[1];

					if (splitPair[0] == "qId")
					{
						// Converted to int so it matches the boxed int keys stored in
						// queryCallBack.
						returnData[splitPair[0]] = int.Parse(returnData[splitPair[0]] as string);
					}
				}
		
				object dataObj = null;
				
				// With a j field the data is the deserialized JSON; otherwise the raw pairs become
				// a Dictionary<string, object>.
				if (returnData["j"] != null)
				{
					dataObj = MiniJSON.Json.Deserialize((string)returnData["j"]);
				}
				else
				{
					dataObj = returnData.Cast<DictionaryEntry>().ToDictionary(entry => (string)entry.Key, entry => entry.Value);
				}

				string binaryStr = string.Empty;

				if(returnData["b"] != null)
				{
					binaryStr = returnData["b"] as string;
				}

                // int.Parse throws when the reply has no qId, which lands in the catch below and
                // calls the failure callback.
                if (loginQueryId > 0 && loginQueryId == int.Parse(returnData["qId"].ToString()))
				{
					loginQueryId = 0;
				}

				// The cast throws if the JSON root isn't an object, also ending in the catch
				// below.
				Dictionary<string, object> getAuthToken = (Dictionary<string, object>)dataObj;
				
				// A reply with both keys updates the stored token and id, which SendData adds to
				// every later request. Each value is unescaped and then DeProcessed, the reverse
				// of SendData's order.
				if (getAuthToken != null && getAuthToken.ContainsKey("ajAuTk") && getAuthToken.ContainsKey("ajUid"))
				{
					if(!string.IsNullOrEmpty(getAuthToken["ajAuTk"].ToString()))
					{
						Debug.LogWarning("Fixed FENSARIO_AUTHTOKEN");
						MobileConnect.instance.authToken = skCollisionDetectors.ServerData.DeProcess(WWW.UnEscapeURL(getAuthToken["ajAuTk"].ToString()));
					}
					if (!string.IsNullOrEmpty(getAuthToken["ajUid"].ToString()))
					{
						MobileConnect.instance.userId = skCollisionDetectors.ServerData.DeProcess(WWW.UnEscapeURL(getAuthToken["ajUid"].ToString()));
					}

					Debug.LogWarning(" " + MobileConnect.instance.userId);
				}

				// The Hashtable indexer gives null for a missing key, so replies with no
				// registered callback skip this. The failure callback is dropped only after a
				// success callback ran.
				if (queryCallBack[returnData["qId"]] != null)
				{
					(queryCallBack[returnData["qId"]] as delegateNetworkData)(dataObj, binaryStr);
					queryCallBack.Remove(returnData["qId"]);

					if(queryFailCallBack.ContainsKey(www) && queryFailCallBack[www] != null)
					{
						queryFailCallBack.Remove(www);
					}
				}

				// Error handling runs after the callback, so the callback sees the data before any
				// TopBar message appears.
				Dictionary<string, object> dataDic = (Dictionary<string, object>)dataObj;

				if (dataDic.ContainsKey("eN"))
				{
					string errorNumber = dataDic["eN"].ToString();

					Debug.LogWarning("ErrorNumber: " + errorNumber);

					// Error 2 is reported whether or not the player is logged in.
					if (errorNumber == "2")
					{
						Debug.Log("ErrorVersionControl");
						Core.GameManager.ObjectManager.TopBar.ErrorVersionControl();
					}

					if (Core.FensaRioManager.IsLoggedIn)
					{
						if (errorNumber == "403")
						{
							Debug.Log("ErrorSecurity");
							// 403 shows the message, sends the player to the CREDENTIALS screen
							// and logs out of FensaRio.
							Core.GameManager.ObjectManager.TopBar.Error("FensaRio.com credentials changed. You have been logged out.", "Error " + errorNumber.ToString());
							Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.CREDENTIALS;
							Core.FensaRioManager.Logout();
						}
						else if (errorNumber != "1" && errorNumber != "2") // Going to have a special Error Message
						{
							// Any number other than 1, 2 and 403 shows a generic server error, and
							// only while logged in.
							Core.GameManager.ObjectManager.TopBar.Error("FensaRio.com server error", "Error " + errorNumber.ToString());
						}
					}
				}
			}
			catch(System.Exception e)
			{
				// Catches every parse or callback exception from the success path.
				string logError = "SERVER ERROR!!!!! most likely a 500 : " + e.Message;
				
				Debug.LogError(logError);

				if(queryFailCallBack.ContainsKey(www) && queryFailCallBack[www] != null)
				{
					queryFailCallBack[www](null, string.Empty);
					queryFailCallBack.Remove(www);
				}
			}
		}
		else
		{
			if(www != null)
			{
				if(Core.FensaRioManager.IsLoggedIn)
				{
					// Transport errors only show a message while logged in; the failure callback
					// below runs either way.
					Core.GameManager.ObjectManager.TopBar.Error( "Unable to connect to FensaRio.com servers", "error" );
				}
				
				if(www.error != null)
				{
					Debug.LogWarning("URL: " + www.url);
					Debug.LogError(www.error);
				}
			}

			if(queryFailCallBack.ContainsKey(www) && queryFailCallBack[www] != null)
			{
				queryFailCallBack[www](null, string.Empty);
				queryFailCallBack.Remove(www);
			}
		}
	}
	
	public bool QueryMobileFlags(int bits, MobileGameFlags bitIdx)
	{
		// True when the flag and bits share a set bit; for example, bits 6 with flag 4 gives 6 & 4
		// = 4, so true.
		return (bits & (int)bitIdx) > 0 ? true : false; 
	}

	public void SendIAPTransactionReceipt(
		string productIdentifier,
		string transactionIdentifier,
		string base64EncodedTransactionReceipt,
		delegateNetworkData callBack = null
		)
	{
		Hashtable dataObj = new Hashtable();
		dataObj["iapPd"] = productIdentifier;
		dataObj["iapTid"] = transactionIdentifier;
		dataObj["iapR"] = base64EncodedTransactionReceipt;
		dataObj["iapS"] = true;

		// Takes no failure callback, so a failed receipt upload calls nothing back.
		SendData("ajCr", dataObj, callBack);
	}

	public void FensaRioLogin(string _username, string _password, delegateNetworkData callBack = null, delegateNetworkData failCallBack = null)
	{
		// Stored already processed and escaped; while set, SendData inserts them into every later
		// request.
		username = WWW.EscapeURL(skCollisionDetectors.ServerData.Process(_username));
		password = WWW.EscapeURL(skCollisionDetectors.ServerData.Process(_password));

		Hashtable dataObj = new Hashtable();

		dataObj["ajUsr"] = username;
		dataObj["ajPss"] = password;
		
		// The ajAu command marks this query as the login in SendData.
		SendData("ajAu", dataObj, callBack, failCallBack);
	}
	
	public void FensaRioLogout()
	{
		// With these cleared, SendData stops adding credential, token and user id fields.
		username = string.Empty;
		password = string.Empty;
		authToken = string.Empty;
		userId = string.Empty;
	}

	//--------------------------------
	//-- Basic Interactions
	//--------------------------------

	public void GetBuddies(delegateNetworkData callBack = null, delegateNetworkData failCallBack = null)
	{
		Hashtable dataObj = new Hashtable();
		
		SendData("ajGb", dataObj, callBack, failCallBack);
	}
	
	public void GrantGems(int gems, delegateNetworkData callBack = null, delegateNetworkData failCallBack = null)
	{
		Hashtable dataObj = new Hashtable();

		// The count is multiplied by 3 before processing; for example, 10 gems sends "30".
		dataObj["ajgA"] = WWW.EscapeURL(skCollisionDetectors.ServerData.Process( (gems * 3).ToString()) );

		SendData("ajGm", dataObj, callBack, failCallBack);
	}

	public void SetHighScore(int score, Dictionary<string, int> scoreMetaData, delegateNetworkData callBack = null, delegateNetworkData failCallBack = null)
	{
		Hashtable dataObj = new Hashtable();
		// The score is multiplied by 5 before processing; for example, 200 sends "1000".
		dataObj["ajHs"] = WWW.EscapeURL( skCollisionDetectors.ServerData.Process( (score * 5).ToString() ) );
		
		Hashtable scoreMetaHashTable = new Hashtable();

		foreach (KeyValuePair<string, int> entry in scoreMetaData)
		{
			// Each key is appended to "3." and parsed as a number, so keys must be digit strings;
			// for example, key "7" with value 2 sends 2 × 3.7 = 7.4.
			string miniKey = "3." + entry.Key;
			float miniValue = ( entry.Value * float.Parse(miniKey, System.Globalization.CultureInfo.InvariantCulture) );
			scoreMetaHashTable[entry.Key] = WWW.EscapeURL( skCollisionDetectors.ServerData.Process( miniValue.ToString(System.Globalization.CultureInfo.InvariantCulture) ) );
		}
		
		// The nested Hashtable is serialized as a JSON object inside j.
		dataObj["ajHsMd"] = scoreMetaHashTable;
		
		SendData("ajHs", dataObj, callBack, failCallBack);
	}

	public void GetLeaderboard(delegateNetworkData callBack = null, delegateNetworkData failCallBack = null)
	{
		Hashtable dataObj = new Hashtable();
		SendData("ajGlb", dataObj, callBack, failCallBack);
	}

	public void Ping(delegateNetworkData callBack = null, delegateNetworkData failCallBack = null)
	{
		Hashtable dataObj = new Hashtable();
		dataObj["xsx"] = "PING_SECRET_PLACEHOLDER";
		
		// Like the other wrappers, this only sets the command and payload; all transport goes
		// through SendData.
		SendData("pi", dataObj, callBack, failCallBack);
	}

	//! -----------------------
	//! Joey (Jams Pack)
	//! -----------------------

	public void GrantJoey(delegateNetworkData callBack = null, delegateNetworkData failCallBack = null)
	{
		Hashtable dataObj = new Hashtable();
		SendData("ajJo", dataObj, callBack, failCallBack);
	}

	public void GetJoeyUnlockedStatus(delegateNetworkData callBack = null, delegateNetworkData failCallBack = null)
	{
		Hashtable dataObj = new Hashtable();
		SendData("ajGju", dataObj, callBack, failCallBack);
	}
}
