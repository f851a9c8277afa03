using UnityEngine;
using System.Collections;

/// <summary>
/// Shakes the main camera for a moment; shakeCamera is true until it is back in its place.
/// </summary>
public class CameraShake : MonoBehaviour
{
    public float duration = 0.3f;
    public float amount = 0.1f;
    [HideInInspector]
    public bool shakeCamera;

    private Vector3 origin;

    void Start()
    {
        origin = transform.position;
    }

    public void Shake()
    {
        if (!shakeCamera)
        {
            StartCoroutine(ShakeCoroutine());
        }
    }

    IEnumerator ShakeCoroutine()
    {
        shakeCamera = true;
        float end = Time.time + duration;
        while (Time.time < end)
        {
            transform.position = origin + new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount));
            yield return null;
        }
        transform.position = origin;
        shakeCamera = false;
    }
}
