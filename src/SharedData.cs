/*
 * Gathers static helpers called across the game: audio playback, resource loading and unloading
 * with error logs, instancing and pooled spawning, random picks, number and time formatting, NGUI
 * activation, tween and caret helpers, and a loading indicator. Audio placement and coroutines run
 * on Core.GameManager, which must exist first. Shared state sits in static fields: the loading
 * flag, the caret blink timer and text, and the Zero, One and Identity values.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using PathologicalGames;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// Shared Enumerations
///////////////////////////////////////////////////////////////////////////////////////////////////

public static class SharedData
{
	// Menu Audio Sounds
	public enum EMenuAudio
	{
		PURCHASE = 0,
		PURCHASEFAIL = 1,
		BACK = 2,
		ACCEPT = 3,
		OPEN = 4,
		TOAST = 5,
		SELECT = 6,
		HOME = 7,
		UNLOCK = 8
	}

	// Loading 
	static bool m_loading;

	// Shared Vectors
	public static Vector3 Zero = Vector3.zero;
	/// <summary>
	/// These are mutable statics, not readonly: writing one changes it for every later reader,
	/// including DataHolder defaults built from One.
	/// </summary>
	public static Vector3 One = Vector3.one;
	public static Quaternion Identity = Quaternion.identity;
	
	#region Audio methods

		public static void PlayMusic(string InName)
		{
			AudioController.PlayMusic(InName);
		}

		public static AudioObject PlayAudio(string InName)
		{
			// Sounds attach to Core.GameManager's transform, and the AudioObject is returned to
			// the caller.
			return AudioController.Play(InName, Core.GameManager.transform);
		}
		
		public static bool AudioIsPlaying(string InName)
		{
			return AudioController.IsPlaying(InName);
		}
		
		public static void StopAudio(string InName, float InFade = 0.25f)
		{
			// Stopping a name that is not playing does nothing; the fade defaults to 0.25 seconds.
			if (AudioIsPlaying(InName))
			{
				AudioController.Stop(InName, InFade);
			}
		}
		
	#endregion
		
		
	#region Decrypt

		public static string Decrypt(string InString)
		{
			// EncryptString returns its input unchanged, so the result equals InString.
			return EncryptString(InString);		
		}

	#endregion

	#region Coroutine

	public static Coroutine StartCoroutineStatic (IEnumerator InCoroutine)
	{
		// The coroutine belongs to Core.GameManager and stops if that object is deactivated or
		// destroyed.
		return Core.GameManager.StartCoroutine(InCoroutine);
	}
	
	#endregion

	#region Strings

	public static string EncryptString(string InString)
	{
		string ConvertedString = InString;

		return ConvertedString;
	}

	#endregion
	
	#region Load / Unloading

		public static void Unload()
		{
			Resources.UnloadUnusedAssets();
        }

        public static void Unload(UnityEngine.Object InObject)
        {
            // A null object is logged, yet still passed to Resources.UnloadAsset.
            if (InObject == null)
            {
                Debug.LogError("*** Attempting to unload NULL object");
            }

            Resources.UnloadAsset(InObject);
        }

        public static UnityEngine.Object Load(string InString)
        {
            UnityEngine.Object LoadedObject = Resources.Load(InString);

            // Resources.Load yields null for an unknown path; the null is logged and still
            // returned, so callers must check it.
            if (LoadedObject == null)
            {
                Debug.LogError("*** Resources is NULL: " + InString);
            }

            return LoadedObject;
        }
	
	#endregion

	#region Vectors

    /// <summary>
    /// Vector3 is a struct, so only the local copy of the first argument changes; the caller's
    /// vectors are untouched.
    /// </summary>
    public static Vector3 VectorAdd(Vector3 InVector3_1, Vector3 InVector3_2)
    {
      InVector3_1.x += InVector3_2.x;
      InVector3_1.y += InVector3_2.y;
      InVector3_1.z += InVector3_2.z;
      return InVector3_1;
    }

    public static Vector3 VectorSubtract(Vector3 InVector3_1, Vector3 InVector3_2)
    {
      InVector3_1.x -= InVector3_2.x;
      InVector3_1.y -= InVector3_2.y;
      InVector3_1.z -= InVector3_2.z;
      return InVector3_1;
    }

    /// <summary>
    /// Works component by component: (1,2,3) times (4,5,6) gives (4,10,18).
    /// </summary>
    public static Vector3 VectorMultiply(Vector3 InVector3_1, Vector3 InVector3_2)
    {
      InVector3_1.x *= InVector3_2.x;
      InVector3_1.y *= InVector3_2.y;
      InVector3_1.z *= InVector3_2.z;
      return InVector3_1;
    }

    #endregion

	#region GameObject

		public static void SetActive(Transform InTransform, bool InActive)
		{
			// Comparing activeSelf first skips the call when the state already matches; null is
			// ignored.
			if (InTransform != null && InTransform.gameObject.activeSelf != InActive)
			{
				SetActive(InTransform.gameObject, InActive);
			}
		}
	
		public static void SetActive(GameObject InGameObject, bool InActive)
		{
			if (InGameObject != null && InGameObject.activeSelf != InActive)
			{
				InGameObject.SetActive(InActive);
			}
		}
	
		/// <summary>
		/// Same guards, but the change goes through NGUITools.SetActive, as an extension on
		/// GameObject.
		/// </summary>
		public static void SetActiveUI(this GameObject InGameObject, bool InActive)
		{
			if (InGameObject != null && InGameObject.activeSelf != InActive)
			{
				NGUITools.SetActive(InGameObject, InActive);
			}
		}
	
  #endregion
	
	#region Misc

    /// <summary>
    /// Floors to whole minutes, then to whole seconds padded to two digits: 125.7 gives 2 and 5.7,
    /// floored to 5, so "2:05". Minutes never wrap, so 3700 gives "61:40".
    /// </summary>
    public static string FormatTime(float InSeconds)
    {
      float Seconds = InSeconds;
      int Minutes = Mathf.FloorToInt(Seconds / 60F);
      Seconds -= Minutes * 60;
      int RoundSeconds = Mathf.FloorToInt(Seconds);
      return Minutes + ":" + RoundSeconds.ToString("d2");
    }

    /// <summary>
    /// Zero and negatives give "0"; positives use N0 with the current culture's separators, so
    /// 1234567 shows "1,234,567" in English.
    /// </summary>
    public static string FormatNumber(int InValue)
    {
      string Value = "0";
      if (InValue > 0)
      {
        Value = InValue.ToString("N0");
      }
      return Value;
    }

    /// <summary>
    /// Floats follow the same rule; N0 rounds, so 0.4 gives "0".
    /// </summary>
    public static string FormatNumber(float InValue)
    {
      string Value = "0";
      if (InValue > 0)
      {
        Value = InValue.ToString("N0");
      }
      return Value;
    }

    public static int Randomize(int InMax)
    {
      return Randomize(0, InMax);
    }

    /// <summary>
    /// Equal bounds return directly. The int Random.Range excludes its upper bound, so Randomize(0,
    /// 4) gives 0 to 3 and the clamp leaves it unchanged.
    /// </summary>
    public static int Randomize(int InMin, int InMax)
    {
      if (InMin == InMax)
      {
        return InMin;
      }

      int RandomValue = UnityEngine.Random.Range(InMin, InMax);
      RandomValue = Mathf.Clamp(RandomValue, InMin, InMax);
      return RandomValue;
    }

    public static float Randomize(float InMax)
    {
      return Randomize(0.0f, InMax);
    }

    /// <summary>
    /// The float Random.Range can return either bound, so Randomize(1f, 2f) lies anywhere in [1,
    /// 2].
    /// </summary>
    public static float Randomize(float InMin, float InMax)
    {
      if (InMin == InMax)
      {
        return InMin;
      }

      float RandomValue = UnityEngine.Random.Range(InMin, InMax);
      RandomValue = Mathf.Clamp(RandomValue, InMin, InMax);
      return RandomValue;
    }

    /// <summary>
    /// Recursion reaches each child, so every descendant at any depth takes InGameObject's layer.
    /// </summary>
    public static void SetLayer(GameObject InGameObjectToChange, GameObject InGameObject)
    {
      InGameObjectToChange.layer = InGameObject.layer;
      for (int i = 0; i < InGameObjectToChange.transform.childCount; i++)
      {
        Transform ChildTransform = InGameObjectToChange.transform.GetChild(i);
        ChildTransform.gameObject.layer = InGameObject.layer;
        SetLayer(ChildTransform.gameObject, InGameObject);
      }
    }

    /// <summary>
    /// Walks depth-first, taking at most one Actor per object via GetComponent. The parent is
    /// included only on request, but each descendant always is, since the recursion passes true;
    /// Contains drops duplicates.
    /// </summary>
    public static List<Actor> GetAllChildActors(Transform inParent, bool IncludeParent)
    {
      List<Actor> Actors = new List<Actor>();

      if (IncludeParent)
      {
        Actor pActor = inParent.GetComponent<Actor>();

        if (pActor != null)
        {
          Actors.Add(pActor);
        }
      }

      foreach(Transform Child in inParent)
      {
        List<Actor> ChildActors = SharedData.GetAllChildActors(Child, true);
        
        foreach (Actor ChildActor in ChildActors)
        {
          if (!Actors.Contains(ChildActor))
          {
            Actors.Add(ChildActor);
          }
        }
      }
      
      return Actors;
    }

    public static string GetiPhoneDocumentsPath()
    {
      // Drops five trailing characters, cuts at the last slash and appends Documents:
      // "/a/b/App.app/Data" gives "/a/b/App.app", then "/a/b/Documents/".
      string Path = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
      Path = Path.Substring(0, Path.LastIndexOf('/'));
      return Path + "/Documents/";
    }
    
    public static UnityEngine.Object SpawnFX(FX InFX, GameObject InGameObject, float InLifeTime = 1.0f)
    {
      // The layer is set on InFX itself before copying; the copy takes InGameObject's position and
      // rotation.
      InFX.gameObject.transform.SetLayer(LayerMask.NameToLayer("Player"));
      return SharedData.Instance(InFX, InGameObject.transform.position, InGameObject.transform.rotation);
    }

    public static bool IntersectRect(this Rect InRect1, Rect InRect2)
    {
      // Overlap must be strict: spans 0 to 10 and 10 to 20 only touch, and since 0 + 10 <= 10, no
      // intersection is reported.
      if (InRect1.x >= InRect2.x + InRect2.width || 
          InRect1.x + InRect1.width <= InRect2.x || 
          InRect1.y >= InRect2.y + InRect2.height || 
          InRect1.y + InRect1.height <= InRect2.y)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// One entry returns directly; otherwise the index runs 0 to Length minus one. An empty array
    /// gives Randomize(0, 0) = 0, which is clamped to -1 and throws. The list versions below share
    /// this rule.
    /// </summary>
    public static string RandomString(string[] InStrings)
    {
      if (InStrings.Length == 1)
      {
        return InStrings[0];
      }
      int RandomValue = Randomize(0, InStrings.Length);
      RandomValue = Mathf.Clamp(RandomValue, 0, InStrings.Length - 1);
      return InStrings[RandomValue];
    }

    public static string RandomString(this List<string> InStrings)
    {
      if (InStrings.Count == 1)
      {
        return InStrings[0];
      }
      int RandomValue = Randomize(0, InStrings.Count);
      RandomValue = Mathf.Clamp(RandomValue, 0, InStrings.Count - 1);
      return InStrings[RandomValue];
    }

    public static Transform RandomTransform(List<Transform> InTransforms)
    {
      if (InTransforms.Count == 1)
      {
        return InTransforms[0];
      }
      int RandomValue = Randomize(0, InTransforms.Count);
      RandomValue = Mathf.Clamp(RandomValue, 0, InTransforms.Count - 1);
      return InTransforms[RandomValue];
    }

    public static GameObject RandomGameObject(List<GameObject> InGameObjects)
    {
      if (InGameObjects.Count == 1)
      {
        return InGameObjects[0];
      }
      int RandomValue = Randomize(0, InGameObjects.Count);
      RandomValue = Mathf.Clamp(RandomValue, 0, InGameObjects.Count - 1);
      return InGameObjects[RandomValue];
    }

    public static Wall RandomWall(List<Wall> InWalls)
    {
      if (InWalls.Count == 1)
      {
        return InWalls[0];
      }
      int RandomValue = Randomize(0, InWalls.Count);
      RandomValue = Mathf.Clamp(RandomValue, 0, InWalls.Count - 1);
      return InWalls[RandomValue];
    }

    public static int RandomInt(List<int> InInts)
    {
      if (InInts.Count == 1)
      {
        return InInts[0];
      }
      int RandomValue = Randomize(0, InInts.Count);
      RandomValue = Mathf.Clamp(RandomValue, 0, InInts.Count - 1);
      return InInts[RandomValue];
    }
    
    /// <summary>
    /// Each of the nine values has a case; any other value plays nothing.
    /// </summary>
    public static void PlayMenuAudio(EMenuAudio InMenuAudio)
    {
      switch (InMenuAudio)
      {
        case EMenuAudio.ACCEPT:
          SharedData.PlayAudio("Menu Accept");
          break;
          
        case EMenuAudio.BACK:
          SharedData.PlayAudio("Menu Back");
          break;
          
        case EMenuAudio.OPEN:
          SharedData.PlayAudio("Menu Open");
          break;
          
        case EMenuAudio.PURCHASE:
          SharedData.PlayAudio("Menu Purchase");
          break;
          
        case EMenuAudio.PURCHASEFAIL:
          SharedData.PlayAudio("Menu Purchase Fail");
          break;
          
        case EMenuAudio.TOAST:
          SharedData.PlayAudio("Menu Toast");
          break;
          
        case EMenuAudio.SELECT:
          SharedData.PlayAudio("Menu Select");
          break;
         
				case EMenuAudio.HOME:
          SharedData.PlayAudio("menuHutSelect");
          break;
					
				case EMenuAudio.UNLOCK:
          SharedData.PlayAudio("Items Unlocked");
          break;
      }
    }

    /// <summary>
    /// One static timer serves every caller: each call subtracts Time.deltaTime. At zero it toggles
    /// the caret at the end of the text and restarts at 0.25 s, about 15 calls at 60 fps. Two
    /// labels blinking in one frame advance it twice.
    /// </summary>
    public static void BlinkCarat(UILabel InLabel)
    {
      if (m_caratBlinkTimer > 0.0f)
      {
        m_caratBlinkTimer -= Time.deltaTime;
        if (m_caratBlinkTimer <= 0.0f)
        {
          if (m_currentCarat == m_carat)
          {
            if (InLabel.text.EndsWith(m_carat))
            {
              InLabel.text = InLabel.text.TrimEnd(m_carat.ToCharArray());
              m_currentCarat = string.Empty;
            }
          }
          else if (!InLabel.text.EndsWith(m_carat))
          {
            m_currentCarat = m_carat;
            InLabel.text += m_currentCarat;
          }
          m_caratBlinkTimer = m_caratBlinkTime;
        }
      }
    }

    /// <summary>
    /// Same timing, but toggles caratChar between the caret and empty and redraws with UpdateLabel
    /// instead of editing the text.
    /// </summary>
    public static void BlinkCarat(UIInput InInput)
    {
      if (m_caratBlinkTimer > 0.0f)
      {
        m_caratBlinkTimer -= Time.deltaTime;
        if (m_caratBlinkTimer <= 0.0f)
        {
          if (m_currentCarat == m_carat)
          {
            if (InInput.label.text.EndsWith(m_carat))
            {
              m_currentCarat = string.Empty;
              InInput.caratChar = m_currentCarat;
            }
          }
          else if (!InInput.label.text.EndsWith(m_carat))
          {
            m_currentCarat = m_carat;
            InInput.caratChar = m_currentCarat;
          }
          InInput.UpdateLabel();
          m_caratBlinkTimer = m_caratBlinkTime;
        }
      }
    }
    
    /// <summary>
    /// Shared by both BlinkCarat overloads, so all blinking labels and inputs keep one phase.
    /// </summary>
    private static string m_carat = "I";
    private static string m_currentCarat = "I";
    private static float m_caratBlinkTimer = 0.25f;
    private static float m_caratBlinkTime = 0.25f;
    
    /// <summary>
    /// Stores the target in Core.StatManager.Scene, then loads the "Loading" scene rather than
    /// InSceneName.
    /// </summary>
    public static void LoadLevel(string InSceneName)
    {
        Core.StatManager.Scene = InSceneName;
        Application.LoadLevel("Loading");
    }

    /// <summary>
    /// True at the first non-null renderer with isVisible; empty or all-null arrays give false.
    /// </summary>
    public static bool IsVisible(this Renderer[] InRenderers)
    {
      bool Result = false;
      for (int i = 0; i < InRenderers.Length; i++)
      {
        if (InRenderers[i] != null)
        {
          if (InRenderers[i].isVisible)
          {
            Result = true;
            break;
          }
        }
      }
      return Result;
    }

    #endregion

	#region TEMP Loading

		/// <summary>
		/// The m_loading flag stops a second start of the activity indicator and lets
		/// SetLoadComplete stop it only after a start.
		/// </summary>
		public static void SetLoading()
		{
			if (!m_loading)
			{
				Handheld.StartActivityIndicator();
				m_loading = true;
				Debug.Log("LOAD STARTED");
			}
		}
	
		public static void SetLoadComplete()
		{
			if (m_loading)
			{
				Handheld.StopActivityIndicator();
				m_loading = false;
				Debug.Log("LOAD COMPLETE");
			}
		}
	
	#endregion
	
	#region PoolManager

		public static Transform Spawn(Transform InTransform, Vector3 InPosition, Quaternion InRotation, string InPool)
		{
			// InPool must name a pool registered in PoolManager.Pools.
			return PoolManager.Pools[InPool].Spawn(InTransform, InPosition, InRotation);
		}
		
		public static void Despawn(Transform InTransform, string InPool)
		{
			// Transforms the pool does not report as spawned are ignored, so despawning twice does
			// nothing.
			if (PoolManager.Pools[InPool].IsSpawned(InTransform))
			{
				PoolManager.Pools[InPool].Despawn(InTransform);
			}
		}
		
	#endregion
	
	#region Instance

		public static UnityEngine.Object Instance(UnityEngine.Object InObject)
		{
			// Places the copy at the shared Zero position and Identity rotation.
			return Instance (InObject, Zero, Identity);
		}
	
		public static UnityEngine.Object Instance(this UnityEngine.Object InObject, Vector3 InPosition, Quaternion InRotation)
		{
			// A null source is only logged; Instantiate still runs and throws.
			if (InObject == null)
			{
				Debug.Log ("********* Trying to spawn null object!");
			}
			return UnityEngine.Object.Instantiate(InObject, InPosition, InRotation);	
		}
		
	#endregion

	#region Tweens
	
		public static void PlayTween(UITweener InTweener, float InDuration, bool InForward)
		{
			// Every tween helper here ignores null; this one sets the duration before playing, so
			// the new length applies to this run.
			if (InTweener != null)
			{
				InTweener.duration = InDuration;
				InTweener.Play(InForward);
			}
		}

		public static void PlayTween(UITweener InTweener, bool InReset, bool InForward)
		{
			if (InTweener != null)
			{
				if (InReset)
				{
					InTweener.Reset();
				}
				InTweener.Play(InForward);
			}
		}

		public static void PlayTween(UITweener InTweener, bool InForward = true)
		{
			if (InTweener != null)
			{
				InTweener.Play(InForward);
			}
		}
		
		public static void TweenReset(TweenPosition InUITweener)
		{
			if (InUITweener != null)
			{
				InUITweener.Reset();
			}
		}
		
		public static void TweenDuration(UITweener InUITweener, float InDuration)
		{
			if (InUITweener != null)
			{
				InUITweener.duration = InDuration;
			}
		}
		
	#endregion
}
