/*
 * Drives the menu's suit and rocket pickers and stores the player's choice. The static GetSuit and
 * GetRocket factories build a fresh skin definition on each call. Start appends one skin per enum
 * value to the two lists, and their counts then bound the scroll indices. Each scroll, and each
 * successful purchase, calls SetSuit or SetRocket, which load the mesh and materials from
 * Resources, set the name label and show the purchase button for an unowned paid skin. Save copies
 * the browsed indices into the static selections and PlayerPrefs, but only for skins that are free
 * or owned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkinHandler : MonoBehaviour
{
    /// <summary>
    /// Static, so the chosen skins outlive this menu object and are shared by every instance; Save
    /// is the only place in this class that writes them.
    /// </summary>
    public static SkinHandler.Suit SelectedSuit;
    public static SkinHandler.Rocket SelectedRocket;
    public Material VisorMaterial;
    public List<SuitSkin> SuitSkins = new List<SuitSkin>();
    public List<RocketSkin> RocketSkins = new List<RocketSkin>();
    public MeshFilter MenuSuitMesh;
    public MeshFilter MenuRocketMesh;
    public Text SuitName;
    public Text RocketName;
    public GameObject PurchaseButtonSuit;
    public GameObject PurchaseButtonRocket;
    private int selectedRocket;
    private int selectedSuit;

    public enum Rocket
    {
        Standard,
        Apollo,
        Scuba
    }

    public enum Suit
    {
        Standard,
        NASA,
        Diver
    }

    /// <summary>
    /// Every call returns a new RocketSkin, so callers may change the result freely. Unknown values
    /// fall through to Standard, whose ProductId stays at the enum's zero default and so counts as
    /// free.
    /// </summary>
    public static RocketSkin GetRocket(SkinHandler.Rocket rocket)
    {
        switch (rocket)
        {
            case SkinHandler.Rocket.Apollo:
                return new RocketSkin { Name = "Old School", Mesh = "rocket_apollo", Material = "rocket_apollo", NormalMapMaterial = "rocket_apollo_nrm", ProductId = BRAVAFENProduct.R_ONE };

            case SkinHandler.Rocket.Scuba:
                // Scuba sets no NormalMapMaterial, so SetRocket loads
                // "skins/materials/rocket_scuba_material" directly.
                return new RocketSkin { Name = "Scuba-rocket", Mesh = "rocket_scuba", Material = "rocket_scuba_material", ProductId = BRAVAFENProduct.R_TWO, IgnoreJumpDir = true };

            default:
                return new RocketSkin { Name = "Standard", Mesh = "rocket_standard", Material = "rocket_standard", NormalMapMaterial = "rocket_standard_nrm" };
        }
    }

    public static SuitSkin GetSuit(SkinHandler.Suit suit)
    {
        switch (suit)
        {
            case SkinHandler.Suit.NASA:
                return new SuitSkin { Name = "Old School", Mesh = "skin_NASA", Material = "NASA_material", NormalMapMaterial = "NASA_material_nrm", LookWeight = 0.1f, ProductId = BRAVAFENProduct.S_ONE };

            case SkinHandler.Suit.Diver:
                // An empty VisorMaterial makes SetSuit fall back to the normal-map material, so
                // the diver's visor slot reuses diver_material_nrm.
                return new SuitSkin { Name = "Deep Sea Diver", Mesh = "skin_diver", Material = "diver_material", NormalMapMaterial = "diver_material_nrm", VisorMaterial = string.Empty, LookWeight = 0.1f, ProductId = BRAVAFENProduct.S_TWO };

            default:
                return new SuitSkin { Name = "Standard", Mesh = "skin_astronaut", Material = "astronaut", NormalMapMaterial = "astronaut_nrm" };
        }
    }

    /// <summary>
    /// The lists must be filled before the wrap helpers run, because they use the list counts as
    /// the index range.
    /// </summary>
    private void Start()
    {
        foreach (SkinHandler.Suit type in (SkinHandler.Suit[])Enum.GetValues(typeof(SkinHandler.Suit)))
        {
            var suit = SkinHandler.GetSuit(type);
            SuitSkins.Add(suit);
        }

        foreach (SkinHandler.Rocket type in (SkinHandler.Rocket[])Enum.GetValues(typeof(SkinHandler.Rocket)))
        {
            var rocket = SkinHandler.GetRocket(type);
            RocketSkins.Add(rocket);
        }

        // SetSuit and SetRocket read these indices, so the saved selection must be copied in
        // before they run. This makes the picker open on the saved skin.
        selectedRocket = (int)SelectedRocket;
        selectedSuit = (int)SelectedSuit;
        SetSuit();
        SetRocket();
    }

    public void Save()
    {
        var suit = GetSuit((Suit)selectedSuit);
        var rocket = GetRocket((Rocket)selectedRocket);
        // A product value below 100 counts as free. A paid rocket that is not owned is left
        // unsaved, and the previous selection stays in effect.
        if ((int)rocket.ProductId < 100 || BRAVAFENStoreWrapper.OwnsProduct(rocket.ProductId))
        {
            SelectedRocket = (SkinHandler.Rocket)selectedRocket;
            PlayerPrefs.SetInt("sSelectedRocket", selectedRocket);
        }
        if ((int)suit.ProductId < 100 || BRAVAFENStoreWrapper.OwnsProduct(suit.ProductId))
        {
            SelectedSuit = (SkinHandler.Suit)selectedSuit;
            PlayerPrefs.SetInt("sSelectedSuit", selectedSuit);
        }
    }

    public void SuitScrollLeft()
    {
        // wrapSuitIndex turns -1 into the last index, so scrolling left from the first suit
        // reaches the last one.
        selectedSuit = wrapSuitIndex(selectedSuit - 1);
        SetSuit();
    }

    public void SuitScrollRight()
    {
        selectedSuit = wrapSuitIndex(selectedSuit + 1);
        SetSuit();
    }

    private void SetSuit()
    {
        var currentSkin = GetSuit((SkinHandler.Suit)selectedSuit);
        MenuSuitMesh.mesh = Resources.Load<Mesh>("skins/meshes/" + currentSkin.Mesh);

        var materials = new Material[2];
        // Slot 0 of the renderer gets the body material, taken from NormalMapMaterial when it is
        // set and from Material otherwise.
        Material suitMaterial = Resources.Load<Material>(!string.IsNullOrEmpty(currentSkin.NormalMapMaterial) ? "skins/materials/" + currentSkin.NormalMapMaterial : "skins/materials/" + currentSkin.Material);
        materials[0] = suitMaterial;
        // Slot 1 gets the visor. Standard and NASA keep the "standard_visor" default, while
        // Diver's empty value falls back to its normal-map material.
        Material visorMaterial = Resources.Load<Material>(!string.IsNullOrEmpty(currentSkin.VisorMaterial) ? "skins/materials/" + currentSkin.VisorMaterial : "skins/materials/" + currentSkin.NormalMapMaterial);
        Debug.Log(visorMaterial.name);
        materials[1] = visorMaterial;

        MenuSuitMesh.renderer.materials = materials;
        SuitName.text = currentSkin.Name;
        // The button shows only for a product above 100 that the store reports as not owned. Free
        // skins, with value 0, never show it.
        PurchaseButtonSuit.SetActive(((int)currentSkin.ProductId > 100) && !BRAVAFENStoreWrapper.OwnsProduct(currentSkin.ProductId));
    }

    public void RocketScrollLeft()
    {
        selectedRocket = wrapRocketIndex(selectedRocket - 1);
        SetRocket();
    }

    public void RocketScrollRight()
    {
        selectedRocket = wrapRocketIndex(selectedRocket + 1);
        SetRocket();
    }

    private void SetRocket()
    {
        var currentSkin = GetRocket((Rocket)selectedRocket);
        MenuRocketMesh.mesh = Resources.Load<Mesh>("skins/meshes/" + currentSkin.Mesh);
        // The rocket renderer takes a single material and uses the same normal-map-first rule as
        // the suit body.
        var material = Resources.Load<Material>(!string.IsNullOrEmpty(currentSkin.NormalMapMaterial) ? "skins/materials/" + currentSkin.NormalMapMaterial : "skins/materials/" + currentSkin.Material);
        MenuRocketMesh.renderer.material = material;

        RocketName.text = currentSkin.Name;
        PurchaseButtonRocket.SetActive(((int)currentSkin.ProductId > 100) && !BRAVAFENStoreWrapper.OwnsProduct(currentSkin.ProductId));
    }

    public void PurchaseSuit()
    {
        var currentSkin = GetSuit((Suit)selectedSuit);
        this.Purchase(currentSkin.ProductId);
    }

    public void PurchaseRocket()
    {
        var currentSkin = GetRocket((Rocket)selectedRocket);
        this.Purchase(currentSkin.ProductId);
    }

    /// <summary>
    /// Both purchase buttons end here. A free or already owned product returns without contacting
    /// the store.
    /// </summary>
    private void Purchase(BRAVAFENProduct p)
    {

    	if((int)p < 100 || BRAVAFENStoreWrapper.OwnsProduct(p)) 
	    	return;

		// The store reports the result later through OnPurchaseComplete.
		BRAVAFENStoreWrapper.PurchaseItem(p,OnPurchaseComplete);
    }

    /// <summary>
    /// A failed purchase changes nothing. A successful one logs a counter event and refreshes both
    /// pickers, so the purchase button hides for the newly owned skin.
    /// </summary>
    public void OnPurchaseComplete(BRAVAFENProduct product, bool success)
    {
        if (!success)
        {
            return;
        }
        RealTimeTcpLogger.TrySend("bravafen." + Settings.LoggingVersion + ".productPurchased." + product + ":1|c", true);
        this.SetRocket();
        this.SetSuit();
    }

    /// <summary>
    /// Wraps one step past either end. With a Count of 3, an index of 3 becomes 0 and -1 becomes 2.
    /// Indices further out are not clamped, but the scroll methods move by only one step.
    /// </summary>
    private int wrapSuitIndex(int ind)
    {
        if (ind >= this.SuitSkins.Count)
        {
            return 0;
        }
        if (ind < 0)
        {
            return this.SuitSkins.Count - 1;
        }
        return ind;
    }

    private int wrapRocketIndex(int ind)
    {
        if (ind >= this.RocketSkins.Count)
        {
            return 0;
        }
        if (ind < 0)
        {
            return this.RocketSkins.Count - 1;
        }
        return ind;
    }
}
