/*
 * Plays one reveal animation per entry in the HUD's UnlockedItems list, then leaves the screen in
 * its summary state. OnEnable resets the index and calls Play. Play fills the label, sprite and
 * color from the current entry and runs the scale tween. That tween's finish callback is picked by
 * name: TweenOut for every item but the last, PosTweenEnd directly for the last. PosTweenEnd
 * advances the index and either plays the next item or calls ShowAllUnlockedItems.
 */
using UnityEngine;

// ---------------------------------------------------------------------------------------------------------------------

public class UI_Unlocked : UI
{
	public GameObject			m_navigation;
	public GameObject			m_itemLabelGO;
	public GameObject			m_skipButton;
	public GameObject			m_unlockedItemGO;
	public GameObject			m_titleLabelGO;
	public GameObject			m_FX;
	
	public UILocalize           m_itemLabel;
    public UILocalize           m_titleLabel;

	public UISprite				m_itemSprite;
	public TweenPosition		m_posTween;
	public TweenScale			m_scaleTween;

	private int					m_currentUnlockIdx;
	private DataHolder_Shop.ShopData	m_currentData;

	// ---------------------------------------------------------------------------------------------------------------------

	public override void OnEnable()
	{
		base.OnEnable();

        m_titleLabel.key = "youunlockeditems";
        m_titleLabel.Localize();

		// UnlockedItems must hold at least one entry when enabled, since index 0 is read right
		// away.
		m_currentUnlockIdx = 0;
		GetNextData();
		Play();
	}

	//----------------------------------------------------------------------------------------------

	private void GetNextData()
	{
		// m_currentUnlockIdx must be below UnlockedItems.Count here.
		m_currentData = Core.GameManager.ObjectManager.HUD.UnlockedItems[m_currentUnlockIdx];
	}

	//----------------------------------------------------------------------------------------------

	public void ShowAllUnlockedItems()
	{
        m_titleLabel.key = "unlocked";
        m_titleLabel.Localize();

        // Ends with the title and navigation active and the item sprite and label hidden.
        SharedData.SetActive(m_unlockedItemGO, false);
        SharedData.SetActive(m_itemLabelGO, false);
        SharedData.SetActive(m_titleLabelGO, false);

        SharedData.SetActive(m_titleLabelGO, true);
        SharedData.SetActive(m_navigation, true);
	}
	
	//----------------------------------------------------------------------------------------------

	public void Play()
	{
		SharedData.SetActive(m_FX, true);

		GetNextData();
		
		ShowLabel();
		
		m_itemLabel.key = m_currentData.m_locName;
		m_itemLabel.Localize();
		m_itemSprite.spriteName = m_currentData.m_spriteName;		
		m_itemSprite.MakePixelPerfect();

		Color itemColor = Color.white;

		if (m_currentData.m_type == DataHolder_Shop.EType.POWERUP)
		{
			// Only POWERUP items are tinted, by their m_index into the boost colors; other types
			// stay white.
			itemColor = Core.GameManager.ObjectManager.DataHolderColor.m_boostColors[m_currentData.m_index];
		}
		
		m_itemSprite.color = itemColor;

		// The last item skips the position tween. For example, with 3 items, indices 0 and 1 go
		// through TweenOut and index 2 goes straight to PosTweenEnd.
		if (m_currentUnlockIdx == Core.GameManager.ObjectManager.HUD.UnlockedItems.Count - 1)
		{
			// Last item set different callback
			m_scaleTween.callWhenFinished = "PosTweenEnd";
		}
		else
		{
			m_scaleTween.callWhenFinished = "TweenOut";
		}

		SharedData.PlayAudio("Items Unlocked");
		m_scaleTween.Play(true);
	}
	
	//----------------------------------------------------------------------------------------------

	public void ShowLabel()
	{
		SharedData.SetActive(m_itemLabelGO, true);
	}

	//----------------------------------------------------------------------------------------------

	public void HideLabel()
	{
		SharedData.SetActive(m_itemLabelGO, false);
	}

	//----------------------------------------------------------------------------------------------

	public void TweenOut()
	{
		m_posTween.Reset();
		m_posTween.Play(true);
		
		// When the position tween finishes, PosTweenEnd advances to the next item.
		m_posTween.callWhenFinished = "PosTweenEnd";
	}

	//----------------------------------------------------------------------------------------------

	public void PosTweenEnd()
	{
		if (m_currentUnlockIdx == Core.GameManager.ObjectManager.HUD.UnlockedItems.Count - 1)
		{
			// FX stays on after the last item; between items it is switched off, and Play turns it
			// back on.
			SharedData.SetActive(m_FX, true);
		}
		else
		{
			SharedData.SetActive(m_FX, false);
		}

		HideLabel();

		// Rewinds both tweens so the next Play starts them from the beginning.
		ResetTweens();

		m_currentUnlockIdx++;
		
		if (m_currentUnlockIdx < Core.GameManager.ObjectManager.HUD.UnlockedItems.Count)
		{
			Play();
		}
		else
		{
			// Reached once the index passes the last entry.
			ShowAllUnlockedItems();
		}
	}

	//----------------------------------------------------------------------------------------------

	public void ResetTweens()
	{
		m_posTween.Reset();
		m_scaleTween.Reset();
	}

	//----------------------------------------------------------------------------------------------
}
