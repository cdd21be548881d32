/*
 * Turns this object by two angles that a one-finger drag steers. It also sets three dial
 * transforms to match. Each frame the drag's pixel delta, scaled by twice the camera's field of
 * view, changes the horizontal and vertical angles. Refresh then clamps the vertical angle, wraps
 * the horizontal one and applies both. It reacts to every touch, including those CameraController
 * uses. Because of ExecuteInEditMode, Update and Refresh also run in the editor. Enabling and
 * disabling the component shows and hides the two buttons.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LightController : MonoBehaviour {
	public GameObject verticalButton;
    public Transform verticalController;
    public GameObject horizontalButton;
    public Transform horizontalController;
    public Transform horizontalSilhouette;
    
    public float verticalAngle = 45f;
    public float horizontalAngle = 20f;
    Vector3 eulerAngles = Vector3.zero;

    public float touchControllMultiplier = 90f;
    bool controlled = false;
    float initVerticalAngle, initHorizontalAngle;
    float lastValue = 0f;
    float currentValue = 0f;
    float diffValue = 0f;
	
	Vector2 lastTouch = Vector2.zero;
	Vector2 touchDelta = Vector2.zero;
    CameraController camCtrl;
    Vector2 horizontalCtrlPos;
    Vector2 verticalCtrlPos;
    Vector2 diffPos;
    float targetAngle;
    int lastTouchCount = 0;
    float ratio;
    float fovMult;
    void Awake()
    {
        // The inspector values are kept as the target for Reset.
        initVerticalAngle = verticalAngle;
        initHorizontalAngle = horizontalAngle;

        camCtrl = (CameraController)FindObjectOfType(typeof(CameraController));
    }

    void Update()
    {
        ratio = (float)Screen.width / Screen.height;
        if (Input.touchCount > 0)
        {
            // The first frame with a touch only records the start point and the scale, so no jump
            // comes from an old lastTouch.
            if (lastTouchCount == 0)
            {
                InitTouch();
            }
            else
            {
                touchDelta = Input.touches[0].position - lastTouch;
                // With a FOV of 60, fovMult is 120. In landscape a full-width drag turns the
                // horizontal angle by 120 degrees. The vertical term is also divided by the aspect
                // ratio.
                if (ratio > 1)
                {
                    horizontalAngle -= fovMult * touchDelta.x / Screen.width;
                    verticalAngle += fovMult * touchDelta.y / Screen.height / ratio;
                }
                else
                {
                    horizontalAngle -= fovMult * touchDelta.x / Screen.width * ratio;
                    verticalAngle += fovMult * touchDelta.y / Screen.height;
                }
            }
            // Only the first touch steers, and a second finger has no effect.
            lastTouch = Input.touches[0].position; 
        }
        lastTouchCount = Input.touchCount;

        Refresh();
    }

	void InitTouch()
	{
		lastTouch = Input.touches[0].position;
	    fovMult = camCtrl.controlledCamera.fieldOfView * 2f;
	}
	
	public void Refresh()
	{		
		verticalAngle = Mathf.Clamp(verticalAngle, -90f, 90f);
        // Wraps the angle into 0 to 360 for inputs down to -360, so -30 becomes 330.
        horizontalAngle = (horizontalAngle + 360f) % 360f;

        verticalController.localEulerAngles = Vector3.forward * verticalAngle;

        // The horizontal dial is shifted by 90 degrees and follows the camera pivot's yaw, so it
        // reads relative to the current view. The silhouette shows that yaw alone.
        horizontalController.localEulerAngles = Vector3.forward * (horizontalAngle - 90f + camCtrl.transform.localEulerAngles.y);
        horizontalSilhouette.localEulerAngles = Vector3.forward * camCtrl.transform.localEulerAngles.y;

        // Both angles are negated. Vertical maps to pitch (x) and horizontal to yaw (y).
        eulerAngles.x = -verticalAngle;
        eulerAngles.y = -horizontalAngle;
        transform.localEulerAngles = eulerAngles;
        
	}

    public void OnEnable()
    {
        horizontalButton.SetActive(true);
        verticalButton.SetActive(true);

    }

    public void OnDisable()
    {
        horizontalButton.SetActive(false);
        verticalButton.SetActive(false);
    }

    /// <summary>
    /// Restores the angles captured in Awake, and the next Update's Refresh applies them. Unity's
    /// editor also calls a method with this name when the component is reset.
    /// </summary>
    public void Reset()
    {
        verticalAngle = initVerticalAngle;
        horizontalAngle = initHorizontalAngle;
    }
}
