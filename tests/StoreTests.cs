/*
 * Checks how BRAVAFENStoreWrapper decides which modes are owned from the per-product "_purchased"
 * PlayerPrefs flags. Own sets those flags directly, without going through the store.
 */
using System;
using UnityEngine;
using Xunit;

public class StoreTests
{
    static void Own(params BRAVAFENProduct[] products)
    {
        // Every product's flag is deleted first, so each call leaves only the listed products
        // owned.
        foreach (BRAVAFENProduct product in Enum.GetValues(typeof(BRAVAFENProduct)))
        {
            PlayerPrefs.DeleteKey(product + "_purchased");
        }
        foreach (var product in products)
        {
            PlayerPrefs.SetInt(product + "_purchased", 1);
        }
    }

    [Fact]
    public void FreeModesAreOwnedAndOthersNeedTheirProduct()
    {
        Own();
        // With nothing owned, Easy, Stress and SecretA are still available, but Nightmare is not.
        Assert.True(BRAVAFENStoreWrapper.OwnsGameMode(GameMode.Easy));
        Assert.True(BRAVAFENStoreWrapper.OwnsGameMode(GameMode.Stress));
        Assert.True(BRAVAFENStoreWrapper.OwnsGameMode(GameMode.SecretA));
        Assert.False(BRAVAFENStoreWrapper.OwnsGameMode(GameMode.Nightmare));

        Own(BRAVAFENProduct.GM_NIGHTMARE);
        Assert.True(BRAVAFENStoreWrapper.OwnsGameMode(GameMode.Nightmare));
        Assert.False(BRAVAFENStoreWrapper.OwnsGameMode(GameMode.Doom));
    }

    [Fact]
    public void TheBundleOrMoreThanSixModesOwnEveryMode()
    {
        Own(BRAVAFENProduct.ALL_GAME_MODES);
        Assert.True(BRAVAFENStoreWrapper.OwnsGameMode(GameMode.Zen));

        Own(BRAVAFENProduct.GM_NIGHTMARE, BRAVAFENProduct.GM_DOOM, BRAVAFENProduct.GM_FEVERDREAM,
            BRAVAFENProduct.GM_BOULDERCADE, BRAVAFENProduct.GM_NOFLIP, BRAVAFENProduct.GM_LEAPOFFAITH);
        // Six single-mode products give a count of 6, which does not unlock Zen. Adding Labyrinth
        // below makes 7, which does.
        Assert.Equal(6, BRAVAFENStoreWrapper.OwnedGameModes());
        Assert.False(BRAVAFENStoreWrapper.OwnsGameMode(GameMode.Zen));

        Own(BRAVAFENProduct.GM_NIGHTMARE, BRAVAFENProduct.GM_DOOM, BRAVAFENProduct.GM_FEVERDREAM,
            BRAVAFENProduct.GM_BOULDERCADE, BRAVAFENProduct.GM_NOFLIP, BRAVAFENProduct.GM_LEAPOFFAITH,
            BRAVAFENProduct.GM_LABYRINTH);
        Assert.True(BRAVAFENStoreWrapper.OwnsGameMode(GameMode.Zen));
    }
}
