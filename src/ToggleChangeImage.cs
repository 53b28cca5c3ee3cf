/*
 * Keeps two image objects in step with the Toggle on this object, showing exactly one of them for
 * each toggle state.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleChangeImage : MonoBehaviour
{
    public GameObject ImageOn;
    public GameObject ImageOff;
    private Toggle _toggle;

    private void Awake()
    {
        _toggle = GetComponent<Toggle>();
    }

    private void OnEnable()
    {
        _toggle.onValueChanged.AddListener(OnToggleValueChanged);
        // Applies the current state at once, because changes made while disabled fire no callback
        // once the listener is removed.
        OnToggleValueChanged(_toggle.isOn);
    }

    private void OnDisable()
    {
        _toggle.onValueChanged.RemoveListener(OnToggleValueChanged);
    }

    private void OnToggleValueChanged(bool isOn)
    {
        ImageOn.SetActive(!isOn);
        ImageOff.SetActive(isOn);
    }
}
