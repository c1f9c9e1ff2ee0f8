/*
 * Plain data record for one rocket skin: display name, resource names, store product and jump
 * flag.
 */
using UnityEngine;

public class RocketSkin
{
    public string Name;

    public string Mesh;

    public string Material;

    public string NormalMapMaterial;

    public string GhostMaterial = "base_ghost";

    public BRAVAFENProduct ProductId;

    public bool IgnoreJumpDir;
}
