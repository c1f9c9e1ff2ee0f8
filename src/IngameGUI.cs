/*
 * Button handler that returns to the menu by fading out and loading the "MainMenu" scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class IngameGUI : MonoBehaviour
{
    public void BackToMenu()
    {
        Game.FadeOutAndLoad("MainMenu");
    }
}
