/*
 * Opens in one of two modes. The parameterless Open shows the all-game-modes offer, and the other
 * overload shows a single-product suggestion with its own price and callback. Close saves the
 * don't-show flag if chosen, plays the close animation and deactivates the object 1.3 s later.
 */
using UnityEngine;
using System.Collections;

public class PurchasePrompt : MonoBehaviour
{
    public GameObject PromptPanel, SuggestionPanel;
    bool _dontShowAgain;

    /// <summary>
    /// Set only by the product overload of Open; PurchaseOnlyOne hands them to the store wrapper.
    /// </summary>
    BRAVAFENStoreWrapper.ProductPurchasedEventDelegate _onlyOneCallback;
    BRAVAFENProduct _onlyOneProduct;
    public PriceTag OtherPrice;

    public void SetDontShowAgain(bool dontShowAgain)
    {
        _dontShowAgain = dontShowAgain;
    }

    public void Open()
    {
        PromptPanel.SetActive(true);
        SuggestionPanel.SetActive(false);

        gameObject.SetActive(true);
    }

    public void Open(BRAVAFENProduct product, BRAVAFENStoreWrapper.ProductPurchasedEventDelegate onComplete)
    {
        PromptPanel.SetActive(false);
        SuggestionPanel.SetActive(true);
        _onlyOneProduct = product;
        _onlyOneCallback = onComplete;
        OtherPrice.Product = product;
        OtherPrice.Set();
        gameObject.SetActive(true);
    }

    public void PurchaseOnlyOne()
    {
		BRAVAFENStoreWrapper.PurchaseItem(_onlyOneProduct, _onlyOneCallback);
		Close();
    }

    public void Purchase()
    {
		BRAVAFENStoreWrapper.PurchaseItem(BRAVAFENProduct.ALL_GAME_MODES, OnPurchaseComplete);
    }

    /// <summary>
    /// Only a successful purchase closes the prompt and stops it from being shown again. In
    /// MainMenu it refreshes the mode cube and hides the ads button; elsewhere it restarts the demo
    /// panel.
    /// </summary>
    void OnPurchaseComplete( BRAVAFENProduct product, bool success )
    {
        if (success)
        {
            Close();
            if (Application.loadedLevelName == "MainMenu")
            {
                FindObjectOfType<ModeSelectCube>().SetPurchaseInfo();
                FindObjectOfType<MenuStateMachine>().TurnOffAdsButton.SetActive( false );
            }
            else
            {
                FindObjectOfType<DemoPanel>().RestartAfterPurchase();
            }
            PlayerPrefs.SetInt("dontShowPurchasePromptAgain", 1);
        }
    }

    public void Close()
    {
        if (_dontShowAgain)
            PlayerPrefs.SetInt("dontShowPurchasePromptAgain", 1);

        GetComponent<Animator>().SetTrigger("Close");
        StartCoroutine(WaitForRemove());
    }

    IEnumerator WaitForRemove()
    {
        yield return new WaitForSeconds(1.3f);
        gameObject.SetActive(false);
    }
}
