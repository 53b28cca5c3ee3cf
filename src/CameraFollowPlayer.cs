/*
 * Each frame, eases the camera toward the player's position plus a fixed offset, clamped by the
 * CameraLimitMovements component on the same object. The speed starts from Config and can be
 * overridden; the first override stores the Config value so the no-argument overload can restore
 * it.
 */
using UnityEngine;

public class CameraFollowPlayer : SingletonNotPersistent<CameraFollowPlayer> {

    public GameObject PlayerGo;
    public float OffsetX;
    public float OffsetY;

    Transform _playerTransform;
    Vector3 _velocity = Vector3.zero;
    float? _defaultFollowSpeed;
    float _followSpeed;
    CameraLimitMovements _cameraLimitMovements;

    void Awake() {
        _playerTransform = PlayerGo.transform;
        _followSpeed = Config.CameraFollowSpeed;
        _cameraLimitMovements = GetComponent<CameraLimitMovements>();
    }

    void Start () {

	}

    void Update() {
        // Lerp closes a fraction of the remaining gap each frame, e.g. speed 5 at 0.02 s covers
        // 10%, so the camera slows as it nears the target.
        transform.position = Vector3.Lerp(transform.position, GetLookPos(), Time.deltaTime * _followSpeed);
    }

    public void ChangeFollowSpeed(float value) {
        if (_defaultFollowSpeed == null) {
            _defaultFollowSpeed = Config.CameraFollowSpeed;
        }
        _followSpeed = value;
    }

    public void ChangeFollowSpeed() {
        // Restores nothing if no override was ever made.
        if (_defaultFollowSpeed != null) {
            _followSpeed = (float)_defaultFollowSpeed;
        }
        
    }

    Vector3 GetLookPos() {
        float x, y;
        x = _playerTransform.position.x + OffsetX;
        y = _playerTransform.position.y + OffsetY;
        // The camera's own z is kept so only x and y follow the player.
        return _cameraLimitMovements.Check(new Vector3(x, y, transform.position.z));
    }
}
