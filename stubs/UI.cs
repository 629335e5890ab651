// Stand-in for Unity's UI, EventSystems and SceneManagement modules, written for running the
// game's scripts without Unity. The host (the example) plays the event system: it calls the
// pointer handlers and Button.onClick. Scenes are loaded additively through SceneManager.builders,
// which the host fills: a scene's builder runs at the start of the next frame, and the root
// objects it makes are that scene's roots.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite, overrideSprite;
        public Color color = Color.white;
    }

    public class Selectable : Behaviour
    {
        public enum Transition { None, ColorTint }
        public bool interactable = true;
        public Transition transition = Transition.ColorTint;
    }

    public struct SpriteState
    {
        public Sprite pressedSprite;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) => listeners.Add(call);
            public void Invoke() => listeners.ToList().ForEach(call => call());
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public SpriteState spriteState;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public class Scene
    {
        internal string sceneName;
        internal bool loaded, unloaded;
        public string name => sceneName;
        public bool isLoaded => loaded && !unloaded;
        public bool IsValid() => sceneName != null && !unloaded;

        public GameObject[] GetRootGameObjects() =>
            Engine.objects.Where(o => o.transform.parent == null && ReferenceEquals(o.ownScene, this)).ToArray();
    }

    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Scene s = new Scene { sceneName = sceneName };
            Engine.scenes.Add(s);
            Engine.pendingLoads.Add(s);
        }

        public static Scene GetSceneByName(string name) => Engine.scenes.LastOrDefault(s => s.name == name) ?? new Scene();

        public static void UnloadSceneAsync(string sceneName)
        {
            Scene s = GetSceneByName(sceneName);
            foreach (GameObject root in s.GetRootGameObjects()) Object.Destroy(root);
            s.unloaded = true;
            Engine.scenes.Remove(s);
        }
    }
}
