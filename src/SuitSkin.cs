/*
 * Plain data record for one suit skin; SkinHandler's factory overrides the visor, look weight and
 * product defaults per suit.
 */
using UnityEngine;

public class SuitSkin
{
    public string Name;

    public string Mesh;

    public string Material;

    public string NormalMapMaterial;

    public float LookWeight = 1f;

    public string VisorMaterial = "standard_visor";

    public string GhostMaterial = "base_ghost";

    public BRAVAFENProduct ProductId;
}
