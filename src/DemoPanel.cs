/*
 * Shows a purchase panel only while GhostPlayer.ViewMode is on, offering the current game mode.
 * Awake destroys it outside view mode, hides the button when the mode is owned, and otherwise logs
 * a demo-view counter. A successful purchase through PurchasePopup logs a purchase counter and
 * reloads the level.
 */
using UnityEngine;

public class DemoPanel : MonoBehaviour {

	public GameObject PurchaseButton;
	public PurchasePrompt PurchasePopup;

	void Awake()
	{
		if (!GhostPlayer.ViewMode)
		{
			Destroy(gameObject);
		}
		else
		{
			if (BRAVAFENStoreWrapper.OwnsGameMode(GameSettings.CurrentMode))
			{
				PurchaseButton.SetActive(false);
			}
			else
			{
                RealTimeTcpLogger.TrySend( string.Format ("bravafen.{0}.viewedDemos.{1}:1|c", Settings.LoggingVersion, GameSettings.CurrentMode), autoStart:true );
			}
		}
	}

	public void OnBtnPurchase()
	{
		var product = BRAVAFENStoreWrapper.GameModeToProduct(GameSettings.CurrentMode);
		Debug.Log(product);

		PurchasePopup.Open( product, OnPurchaseComplete );
	}

	public void OnPurchaseComplete(BRAVAFENProduct product, bool success)
	{
		if (!success)
		{
			Debug.Log("ERROR");
			return;
		}
        RealTimeTcpLogger.TrySend( string.Format ("bravafen.{0}.modesPurchasedDemo.{1}:1|c", Settings.LoggingVersion, BRAVAFENStoreWrapper.ProductToGameMode(product)), autoStart:true );
		RestartAfterPurchase();
	}

	public void RestartAfterPurchase()
	{
		// Clearing ViewMode first means a DemoPanel in the reloaded level destroys itself in
		// Awake.
		GhostPlayer.ViewMode = false;
		Game.Seed = Random.Range(0, 31415926);
		Game.FadeOutAndLoad(Application.loadedLevelName);
	}
}
