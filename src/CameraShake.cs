/*
 * Shakes the camera briefly on request. Shake resets the timer and enables the component, and
 * Update jitters the local position within shakeAmount of the rest position until the timer runs
 * out, then restores that position and disables itself.
 */
using UnityEngine;
public class CameraShake : MonoBehaviour {
    Transform camTransform;
    Vector3 originalPos;

    float shakeDuration = 0.04f;
    float shakeAmount = 0.07f;
    float decreaseFactor = 1f;

    float defaultShakeDuration;

    AndroidJavaClass unityPlayer;
    AndroidJavaObject currentActivity;
    AndroidJavaObject vibrator;

    void Awake() {
        camTransform = transform;
        originalPos = camTransform.localPosition;
        defaultShakeDuration = shakeDuration;
        enabled = false;
    }

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
        if (shakeDuration > 0) {
            camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
            // With decreaseFactor 1, the default 0.04 s shake lasts about two or three frames at
            // 60 fps.
            shakeDuration -= Time.deltaTime * decreaseFactor;
        } else {
            shakeDuration = 0f;
            camTransform.localPosition = originalPos;
            enabled = false;
        }
    }

    public void Shake() {
        shakeDuration = defaultShakeDuration;
        enabled = true;

    }
}
