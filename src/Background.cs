/*
 * Sets scene lighting and shading textures on Awake and publishes itself as Instance. When
 * Settings.UseLights is off, the lights are destroyed and the base light is doubled. The chosen
 * shading, and the player shading if set, are copied into the "shading" and "Player" textures
 * loaded from Resources.
 */
using UnityEngine;

public class Background : MonoBehaviour
{
    public float BaseLight = Color.gray.r;
    public UnityEngine.Light[] Lights;
    public Texture2D Shading;
    public Color BGGradientColor;
    public Texture2D PlayerShading;

    public Color SideRayColor = Color.white;

    public static Background Instance;

    void Awake()
    {
        Instance = this;
        if (!Settings.UseLights)
        {
            foreach (var item in Lights)
            {
                Destroy(item);
            }
            // Makes up for the removed lights: gray's 0.5 becomes 1.0, full white ambient.
            BaseLight *= 2f;
        }
        RenderSettings.ambientLight = Color.white * BaseLight;
        SetShading(Shading);

        if (PlayerShading != null)
        {
            Texture2D player = (Texture2D)Resources.Load("Player");
            player.SetPixels(PlayerShading.GetPixels());
            player.Apply();
        }
    }

    /// <summary>
    /// Overwrites the pixels of the loaded "shading" texture in place, so whatever uses that
    /// texture shows the new shading after Apply.
    /// </summary>
    public static void SetShading(Texture2D shading)
    {
        Texture2D texture = (Texture2D)Resources.Load("shading");
        Color[] pixels = shading.GetPixels();
        texture.SetPixels(pixels);
        texture.Apply();
    }
}
