/*
 * Singleton that hands sound requests to ClipSon: Awake stores the instance, voices get a new
 * GameObject carrying a returned ClipSon, effects use the "sfx" category.
 */
using UnityEngine;

public class BGSounds : MonoBehaviour
{
    /// <summary>
    /// Holds whichever instance ran Awake last; null before any has.
    /// </summary>
    public static BGSounds instance;

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
    }

    public ClipSon playVoice(string soundName)
    {
        // Each call makes a new object, which the caller receives through the returned component.
        GameObject go = new GameObject("goVoice");
        ClipSon cSon = go.AddComponent<ClipSon>();
        cSon.playVoice(soundName);
        return cSon;
    }

    public void playSFX(string soundName)
    {
        ClipSon.create(soundName, "sfx");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
