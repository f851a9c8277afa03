using UnityEngine;
using System.Collections;

/// <summary>
/// A short zoom of the main camera toward a tapped piece and back to where it was.
/// </summary>
public class CameraZoom : MonoBehaviour
{
    [Header("單程時間與縮放比例")]
    public float duration = 0.15f;
    public float zoomSize = 0.85f;

    private Camera cam;
    private Vector3 origin;
    private float originSize;

    void Start()
    {
        cam = GetComponent<Camera>();
        origin = transform.position;
        originSize = cam.orthographicSize;
    }

    public void Zoom(Vector3 position)
    {
        StopAllCoroutines();
        StartCoroutine(ZoomCoroutine(new Vector3(position.x, position.y, origin.z)));
    }

    IEnumerator ZoomCoroutine(Vector3 target)
    {
        float start = Time.time;
        while (Time.time - start < duration * 2)
        {
            // Rises to the full zoom at half time, then falls back.
            float t = 1 - Mathf.Abs((Time.time - start) / duration - 1);
            transform.position = Vector3.Lerp(origin, target, t * 0.5f);
            cam.orthographicSize = Mathf.Lerp(originSize, originSize * zoomSize, t);
            yield return null;
        }
        transform.position = origin;
        cam.orthographicSize = originSize;
    }
}
