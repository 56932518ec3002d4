/*
 * Binds the Toggle on the same GameObject so that turning it on shows Menu and hides Panel, and
 * turning it off does the reverse.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchPanels : MonoBehaviour {

    public GameObject Menu;
    public GameObject Panel;

    void Awake()
    {
        Toggle toggle = GetComponent<Toggle>();
        toggle.onValueChanged.AddListener(OnToggleClick);
    }

    public void OnToggleClick(bool isActive)
    {
        Menu.SetActive(isActive);
        Panel.SetActive(!isActive);
    }


}
