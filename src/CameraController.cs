/*
 * Declares small Inspector-editable pairings of an Element or ZoomLevel with an asset or value,
 * along with the CameraController that moves and zooms the scene camera. The controller registers
 * itself as the static Instance in Awake and starts a zoom to the Default level. Each FixedUpdate
 * it either follows the player's focus point with a dead zone and a maximum lag, or eases toward a
 * stored target position set through SetTargetPosition or SnapToPosition. Each Update it eases the
 * field of view toward the value chosen by Zoom until it is within zoomDeadZone.
 */
using UnityEngine;

[System.Serializable]
public class ElementFireworkEffect
{
    public Element element;

    public ParticleSystem trailParticles;
    public GameObject burstParticles;
}

[System.Serializable]
public class ElementGameObject
{
    public Element element;
    public GameObject gameObject;

    public ElementGameObject(Element element, GameObject gameObject)
    {
        this.element = element;
        this.gameObject = gameObject;
    }
}

[System.Serializable]
public class ElementPosition
{
    public Element element;
    public Vector2 position;
}

[System.Serializable]
public class ElementSprite
{
    public Element element;
    public Sprite sprite;
}

[System.Serializable]
public class ZoomLevelFieldOfView
{
    public ZoomLevel zoomLevel;
    public float fieldOfView;
}

public class CameraController : MonoBehaviour
{
    [Range(0.1f, 10)]
    public float xSmooth;
    [Range(0.1f, 10)]
    public float ySmooth;
    /// <summary>
    /// Distance in world units the focus may drift from the camera on each axis before the camera
    /// starts to move.
    /// </summary>
    [Range(0,10)]
    public int deadZoneWidth;
    [Range(0, 10)]
    public int deadZoneHeight;
    /// <summary>
    /// Furthest the camera may trail the focus on each axis. It is only applied when it exceeds the
    /// matching dead zone.
    /// </summary>
    public Vector2 MaxDistance;
    public float playerFocusOffset;
    public float playerFocusBoost;

    /// <summary>
    /// Used when zoomLevelFieldOfViews has no entry for a requested zoom level.
    /// </summary>
    [Range(1, 179)]
    public float defaultFieldOfView;
    public ZoomLevelFieldOfView[] zoomLevelFieldOfViews;
    /// <summary>
    /// Fraction of the remaining field-of-view gap closed each frame while zooming.
    /// </summary>
    public float zoomSmooth;
    /// <summary>
    /// Once the field of view is within this many degrees of the target, it snaps there and zooming
    /// stops.
    /// </summary>
    public float zoomDeadZone;

    public CameraTarget Target { get; private set; }
    public static CameraController Instance { get; private set; }

    private bool zooming;
    private Player player;
    private Camera unityCamera;
    private float targetFieldOfView;
    /// <summary>
    /// Where the camera eases to whenever it is not following the player.
    /// </summary>
    private Vector3 targetPosition;

    private void Awake()
    {
        Instance = this;

        unityCamera = GetComponent<Camera>();
        player = FindObjectOfType<Player>();

        // Only sets the target; the field of view moves there over later Update calls.
        Zoom(ZoomLevel.Default);
        Target = CameraTarget.Player;
    }

    private void Update()
    {
        UpdateZoom();
    }

    private void FixedUpdate()
    {
        // Falls back to the stored target position when the player is not the target or no Player
        // was found in Awake.
        if (Target == CameraTarget.Player && player != null)
        {
            MoveToPosition(player.GetCameraFocusPosition(playerFocusOffset, playerFocusBoost));
        }
        else
        {
            MoveToPositionSimple(targetPosition);
        }
    }

    private void UpdateZoom()
    {
        if (zooming)
        {
            if (Mathf.Abs(unityCamera.fieldOfView - targetFieldOfView) > zoomDeadZone)
            {
                // With zoomSmooth 0.1 and a change from 60 to 40, the field of view goes 58, 56.2,
                // 54.58 and so on, until the gap falls to zoomDeadZone.
                unityCamera.fieldOfView = Mathf.Lerp(unityCamera.fieldOfView, targetFieldOfView, zoomSmooth);
            }
            else
            {
                zooming = false;
                unityCamera.fieldOfView = targetFieldOfView;
            }
        }
    }

    public void Zoom(ZoomLevel zoomLevel)
    {
        zooming = true;
        targetFieldOfView = GetZoomLevelFieldOfView(zoomLevel);
    }

    public void SnapToPlayer()
    {
        SnapToPosition(player.Position);
    }

    public void SnapToPosition(Vector2 position)
    {
        transform.position = new Vector3(position.x, position.y, transform.position.z);
        // Storing the target as well keeps the camera from easing away again when it is not
        // following the player.
        SetTargetPosition(position);
    }

    private float GetZoomLevelFieldOfView(ZoomLevel zoomLevel)
    {
        // The first entry with a matching level wins.
        foreach (ZoomLevelFieldOfView zoomLevelFieldOfView in zoomLevelFieldOfViews)
        {
            if (zoomLevelFieldOfView.zoomLevel == zoomLevel)
            {
                return zoomLevelFieldOfView.fieldOfView;
            }
        }
        return defaultFieldOfView;
    }

    private void MoveToPosition(Vector3 position)
    {
        Vector3 difference = transform.position - position;
        Vector3 targetPosition = transform.position;
        // Inside the dead zone this axis keeps its current value.
        if (Mathf.Abs(difference.x) > deadZoneWidth)
        {
            targetPosition.x = Mathf.Lerp(transform.position.x, position.x, xSmooth * Time.deltaTime);
            // Example: camera x 20, focus x 5 and MaxDistance.x 8. If the lerp step lands on 18.5,
            // the gap is 13.5, so x is clamped to 5 + 8 = 13 on the side the camera was on.
            if (Mathf.Abs(targetPosition.x - position.x) > MaxDistance.x && deadZoneWidth < MaxDistance.x)
            {
                targetPosition.x = difference.x > 0 ? position.x + MaxDistance.x : position.x - MaxDistance.x;
            }
        }
        if (Mathf.Abs(difference.y) > deadZoneHeight)
        {
            targetPosition.y = Mathf.Lerp(transform.position.y, position.y, ySmooth * Time.deltaTime);
            if (Mathf.Abs(targetPosition.y - position.y) > MaxDistance.y && deadZoneHeight < MaxDistance.y)
            {
                targetPosition.y = difference.y > 0 ? position.y + MaxDistance.y : position.y - MaxDistance.y;
            }
        }
        transform.position = targetPosition;
    }

    /// <summary>
    /// Eases both axes by their smoothing factors, with no dead zone or clamp.
    /// </summary>
    private void MoveToPositionSimple(Vector3 position)
    {
        Vector3 targetPosition = transform.position;
        targetPosition.x = Mathf.Lerp(targetPosition.x, position.x, xSmooth * Time.deltaTime);
        targetPosition.y = Mathf.Lerp(targetPosition.y, position.y, ySmooth * Time.deltaTime);
        transform.position = targetPosition;
    }

    /// <summary>
    /// Uses the same dead-zone follow as MoveToPosition, but the MaxDistance check uses the gap
    /// before lerping rather than after.
    /// </summary>
    private void TrackPlayerOld()
    {
        if (player != null)
        {
            Vector3 focusPosition = player.GetCameraFocusPosition(playerFocusOffset, playerFocusBoost);
            Vector3 difference = transform.position - focusPosition;
            Vector3 targetPosition = transform.position;
            if (Mathf.Abs(difference.x) > deadZoneWidth)
            {
                targetPosition.x = Mathf.Lerp(transform.position.x, focusPosition.x, xSmooth * Time.deltaTime);
                if (Mathf.Abs(difference.x) > MaxDistance.x && deadZoneWidth < MaxDistance.x)
                {
                    targetPosition.x = difference.x > 0 ? focusPosition.x + MaxDistance.x : focusPosition.x - MaxDistance.x;
                }
            }
            if (Mathf.Abs(difference.y) > deadZoneHeight)
            {
                targetPosition.y = Mathf.Lerp(transform.position.y, focusPosition.y, ySmooth * Time.deltaTime);
                if (Mathf.Abs(difference.y) > MaxDistance.y && deadZoneHeight < MaxDistance.y)
                {
                    targetPosition.y = difference.y > 0 ? focusPosition.y + MaxDistance.y : focusPosition.y - MaxDistance.y;
                }
            }
            transform.position = targetPosition;
        }
    }

    private void TrackPlayer2()
    {
        if (player != null)
        {
            Vector3 position = transform.position;
            // Leads the player by its velocity, scaled by deadZoneWidth on x and unscaled on y.
            position.x = Mathf.Lerp(transform.position.x, player.transform.position.x + player.GetComponent<Rigidbody2D>().velocity.x * deadZoneWidth, xSmooth * Time.deltaTime);
            position.y = Mathf.Lerp(transform.position.y, player.transform.position.y + player.GetComponent<Rigidbody2D>().velocity.y, ySmooth * Time.deltaTime);
            transform.position = position;
        }
    }

    public Vector3 WorldToViewportPoint(Vector3 position)
    {
        return unityCamera.WorldToViewportPoint(position);
    }

    public void SetTarget(CameraTarget cameraTarget)
    {
        Target = cameraTarget;
    }

    public void SetTargetPosition(Vector3 position)
    {
        targetPosition = position;
    }
}
