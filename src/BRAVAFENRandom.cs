/*
 * Derives repeatable random sources from one seed: a base generator seeds a second, the second
 * seeds a third, and each getter hands out a new System.Random seeded from its tier's next draw.
 * For a given base seed and call order, the sequence of handed-out generators is always the same,
 * and tile seeds are built from grid coordinates plus a fixed base value.
 */
using System;
using UnityEngine;

public class BRAVAFENRandom {
    public int BaseSeed;
    private readonly int _baseTileSeed;
    private System.Random tier1Randomizer;
    private System.Random tier2Randomizer;
    private System.Random tier3Randomizer;

    public BRAVAFENRandom(int baseSeed)
    {
        BaseSeed = baseSeed;

        tier1Randomizer = new System.Random(baseSeed);
        tier2Randomizer = new System.Random(tier1Randomizer.Next());
        tier3Randomizer = new System.Random(tier2Randomizer.Next());
        
        // Drawn after tier 2's seed, so moving this line would change every tile seed for the same
        // base seed.
        _baseTileSeed = tier1Randomizer.Next(1, 9999999);
    }


    public System.Random GetTier2Randomizer()
    {
        // Each call advances tier 2, so the nth call always yields the same generator for a given
        // base seed.
        return new System.Random(tier2Randomizer.Next());
    }

    public System.Random GetTier3Randomizer()
    {
        return new System.Random(tier3Randomizer.Next());
    }

    public int GetTileSeed(int gridX, int gridY)
    {
        if (gridY < 0)
        {
            // Traced: gridY -3 becomes 997, which keeps it apart from a positive 3.
            gridY = 1000 - Mathf.Abs(gridY); //quick hack to make all y negative numbers distinct  
        }
        // Example: gridX 12, gridY 5, base 4567890 gives "1254567890", 10 characters, which is cut
        // to the first 7, "1254567"; a string of exactly 8 is kept whole.
        string tileSeed = gridX.ToString() + Mathf.Abs(gridY) + _baseTileSeed;
        if (tileSeed.Length > 8)
            tileSeed = tileSeed.Remove(7, tileSeed.Length - 7);

        return Int32.Parse(tileSeed);
    }

    public static float RandomFloatRange(float min, float max, System.Random rand)
    {
        // NextDouble is in [0, 1), so with min 2, max 6 and a draw of 0.25 the result is 3.
        float randomPercentage = (float)rand.NextDouble();

        return Mathf.Lerp(min, max, randomPercentage);
    }
}
