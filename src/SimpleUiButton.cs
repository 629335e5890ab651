using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Makes an object a button: a tap calls onBtUp with the id it was given.
/// </summary>
public class SimpleUiButton : MonoBehaviour
{
    public System.Action<object> onBtUp;
    public object id;

    public static SimpleUiButton CreateComponent(GameObject go, object id, Selectable.Transition transition)
    {
        SimpleUiButton bt = go.AddComponent<SimpleUiButton>();
        bt.id = id;
        Button button = go.GetComponent<Button>() ?? go.AddComponent<Button>();
        button.transition = transition;
        button.onClick.AddListener(() => { if (bt.onBtUp != null) bt.onBtUp(bt.id); });
        return bt;
    }
}
