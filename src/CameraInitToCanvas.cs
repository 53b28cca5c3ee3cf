/*
 * Sets the UIMain Canvas world camera to this object's Camera, cached in Awake, on each enable.
 */
using UnityEngine;

public class CameraInitToCanvas : MonoBehaviour {

    Camera _camera;

    void OnEnable() {
        UIMain.Instance.gameObject.GetComponent<Canvas>().worldCamera = _camera;
    }

    void Awake() {
        _camera = gameObject.GetComponent<Camera>();
    }
}
