/*
 * Keeps the camera beside the Player-tagged ball and shakes a second transform on request. Update
 * sets x to the ball's x plus the offset, takes y from CalculateYPosition, and uses the offset's z
 * alone. A CAMERA_SHAKE message only raises a flag; the next Update clears it and starts Shake on
 * backCamera.
 */
using UnityEngine;
using System.Collections;

public class CameraMovement : MonoBehaviour
{
    public Vector3 CameraOffset = new Vector3(100, 60, -10);
    public float CameraMaxVisibleY = 160;
    private BallMovement BallObject;
    public float shakeDuration;
    public float shakeMagnitude;
    public Transform backCamera;
    bool applyCameraShake;

    void Start()
    {
        BallObject = GameObject.FindGameObjectWithTag("Player").GetComponent<BallMovement>();
        transform.position = BallObject.transform.position + CameraOffset;
        Messenger.AddListener("CAMERA_SHAKE", shakeCamera);
    }

    void Update()
    {
        transform.position = new Vector3(BallObject.transform.position.x + CameraOffset.x,
            CalculateYPosition(),
            CameraOffset.z);
        if (applyCameraShake)
        {
            applyCameraShake = false;
            StartCoroutine(Shake());
        }
    }

    private float CalculateYPosition()
    {
        // The camera holds at CameraOffset.y until the ball climbs past CameraMaxVisibleY, then
        // follows it up to a ceiling set by MaxBallHeight. With the defaults 60 and 160, a ball at
        // y 100 gives 0, which is clamped to 60, and a ball at y 300 gives 200.
        return Mathf.Clamp(CameraOffset.y + BallObject.transform.position.y - CameraMaxVisibleY,
            CameraOffset.y,
            CameraOffset.y + BallObject.BallParameters.MaxBallHeight - CameraMaxVisibleY);
    }

    void shakeCamera()
    {
        applyCameraShake = true;
    }

    IEnumerator Shake()
    {
        float elapsed = 0.0f;

        Vector3 originalBackCamPos = backCamera.position;
        while (elapsed < shakeDuration)
        {
            elapsed += Time.deltaTime;
            float percentComplete = elapsed / shakeDuration;
            // The shake keeps full strength for the first three quarters, then fades linearly to
            // zero; at 87.5 percent the damper is 1 - (3.5 - 3) = 0.5.
            float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);
            // map value to [-1, 1]
            float x = Random.value * 2.0f - 1.0f;
            float y = Random.value * 2.0f - 1.0f;
            x *= shakeMagnitude * damper;
            y *= shakeMagnitude * damper;

            backCamera.position = originalBackCamPos + new Vector3(x, y, 0.0f);

            yield return null;
        }

        // Each frame's offset is taken from the starting position, which the camera gets back at
        // the end.
        backCamera.position = originalBackCamPos;
    }
}
