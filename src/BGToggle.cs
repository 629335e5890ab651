/*
 * Radio-style toggle built on two child images, imgON and imgOFF, whose visibility mirrors isOn.
 * CreateComponent attaches the component and puts the only Button on imgOFF, so clicks arrive only
 * while the toggle shows off. A click turns it on, clears every same-group toggle under the same
 * parent, plays a sound and fires clicButton. The static kill and activeGroup switch the
 * interactable flag for a whole hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;

public class BGToggle : MonoBehaviour
{
    public delegate void ClicButton(bool isOn, GameObject tgl);
    public bool isOn;
    public ClicButton clicButton;
    public GameObject imgON;
    public GameObject imgOFF;
    public string groupe;
    public bool interactable = true;

    public static BGToggle CreateComponent(GameObject myToggle, bool _isOn, string _groupe = "default")
    {
        BGToggle gTgl;
        gTgl = myToggle.AddComponent<BGToggle>();
        gTgl.isOn = _isOn;
        gTgl.groupe = _groupe;
        // Both children must exist under these exact names, or Find yields null and this line
        // throws.
        gTgl.imgON = myToggle.transform.Find("imgON").gameObject;
        gTgl.imgOFF = myToggle.transform.Find("imgOFF").gameObject;

        if (gTgl.isOn)
        {
            gTgl.imgOFF.SetActive(false);
            gTgl.imgON.SetActive(true);
        }
        else
        {
            gTgl.unActiveMe();
        }

        // The button sits on imgOFF alone, so once on, the toggle stays on until a sibling turns
        // it off.
        Button btn = gTgl.imgOFF.AddComponent<Button>();
        btn.onClick.AddListener(gTgl.toggleMe);
        btn.transition = Selectable.Transition.None;
        return gTgl;
    }

    public void toggleMe()
    {
        if (!interactable)
        {
            return;
        }
        isOn = !isOn;
        if (isOn)
        {
            activeMe(true);
            // The callback fires only when turning on, never on the off branch.
            if (clicButton != null) clicButton(true, gameObject);
        }
        else
        {
            unActiveMe();
        }
    }

    public void activeMe(bool clic = false)
    {
        if (clic)
        {
            ClipSon.create("Bouton", "sfx", 1f, false);
        }
        // This must run before the images are set. It also reaches this toggle, so isOn is set
        // again after it.
        unActiveOthers();
        isOn = true;
        imgOFF.SetActive(false);
        imgON.SetActive(true);
    }

    public void unActiveMe()
    {
        isOn = false;
        // Also re-enables toggles disabled by kill, so activating a group member makes its whole
        // group clickable again.
        interactable = true;
        imgOFF.SetActive(true);
        imgON.SetActive(false);
    }

    public void unActiveOthers()
    {
        BGToggle[] brotherToggles;
        // Searches from the parent, so this toggle is included, and nested toggles deeper down
        // count too.
        brotherToggles = transform.parent.GetComponentsInChildren<BGToggle>();
        foreach (BGToggle tgl in brotherToggles)
        {
            if (tgl.groupe == groupe)
            {
                tgl.unActiveMe();
            }
        }
    }

    public static void kill(GameObject go, string grou = "")
    {
        BGToggle[] brotherToggles;
        brotherToggles = go.transform.GetComponentsInChildren<BGToggle>();
        foreach (BGToggle tgl in brotherToggles)
        {
            // An empty group name matches every toggle under go.
            if (grou == string.Empty || tgl.groupe == grou)
            {
                tgl.interactable = false;
            }
        }
    }

    public static void activeGroup(GameObject go, string grou = "")
    {
        BGToggle[] brotherToggles;
        brotherToggles = go.transform.GetComponentsInChildren<BGToggle>();
        foreach (BGToggle tgl in brotherToggles)
        {
            if (grou == string.Empty || tgl.groupe == grou)
            {
                tgl.interactable = true;
            }
        }
    }

}
