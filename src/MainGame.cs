using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The main scene's game: the backdrop colours of the pages, the way back to the scanner and the
/// reload of the current activity.
/// </summary>
public class MainGame : MonoBehaviour
{
    public static MainGame instance;

    public GameObject bgPage;
    public Color fondCouvColor = new Color(0.98f, 0.85f, 0.35f);
    public Dictionary<string, Color> bgColors = new Dictionary<string, Color>();

    void Awake()
    {
        instance = this;
        bgColors.Add("page2", new Color(0.62f, 0.84f, 0.45f));
        bgColors.Add("page3", new Color(0.36f, 0.62f, 0.36f));
        bgColors.Add("page4", new Color(1f, 1f, 1f));
        bgColors.Add("page5", new Color(0.25f, 0.3f, 0.55f));
        bgColors.Add("page6", new Color(0.55f, 0.78f, 0.92f));
        bgColors.Add("page7", new Color(0.95f, 0.6f, 0.4f));
        bgColors.Add("page8", new Color(0.8f, 0.65f, 0.9f));
        bgColors.Add("page9", new Color(0.45f, 0.75f, 0.8f));
        bgColors.Add("page10", new Color(0.98f, 0.7f, 0.75f));
    }

    public void backHome()
    {
        interfGame.instance.activeNavActivite(false);
        SceneLoader.currentSceneLoader.destroyChilds();
        SceneLoader.currentSceneLoader.destroyBgPage();
        // The scanner may launch an activity again.
        SceneLoader.markerFoundLaunchingActivity = false;
    }

    public void reloadGame()
    {
        SceneBase.instance.reloadGame();
    }
}
