/*
 * Shakes the reel camera. While shake is positive, Update offsets the camera's local position by a
 * random point inside a sphere of radius shakeAmount, and lowers shake by elapsed time times
 * decreaseFactor. Once shake reaches zero, the camera returns to the position recorded in Start.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {
    Transform camTransformSymbols;
    public float shake = 0f;
    public float shakeAmount = 0.7f;
    public float decreaseFactor = 1.0f;
    Vector3 originalPosOfReel_Bg;
    Vector3 originalPosOfSymbols;

    void Start()
    {
        camTransformSymbols = GameObject.Find("ReelCamera").transform;
        if (camTransformSymbols == null)
        {
            camTransformSymbols = transform;

        }
        // The rest position is recorded only once, so if the camera is moved after Start it snaps
        // back to the old position.
        originalPosOfSymbols = camTransformSymbols.localPosition;

    }

    void OnEnable()
    {
    }

    void Update()
    {

        if (shake > 0)
        {
            camTransformSymbols.localPosition = originalPosOfSymbols + Random.insideUnitSphere * shakeAmount;
            // For example, a shake of 2 with decreaseFactor 0.8 runs out after 2 / 0.8 = 2.5
            // seconds.
            shake -= Time.deltaTime * decreaseFactor;

        }
        else
        {
            shake = 0f;
            camTransformSymbols.localPosition = originalPosOfSymbols;
        }
    }
}
