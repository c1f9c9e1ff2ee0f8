/*
 * Shows the store wrapper's formatted price for Product; Start sets it once, and callers can call
 * Set again after changing Product.
 */
using UnityEngine;
using UnityEngine.UI;

public class PriceTag : MonoBehaviour
{
    public BRAVAFENProduct Product;
    public Text Text;

    public void Set()
    {
        Text.text = BRAVAFENStoreWrapper.GetFormattedPrice(Product);
    }

    private void Start()
    {
        Set();
    }
}
