/*
 * Drives a touch-controlled orbit rig. This object is the pivot and the child camera sits at a
 * local z distance from it. While no gesture is active, Update classifies the touches. One finger
 * that moves past a threshold starts rotation. With two fingers, a moved midpoint starts pan and a
 * changed spread starts travelling, which moves the camera along its z. Once started, a mode keeps
 * running until the finger count it needs drops. A particle renderer on the pivot marks the pan
 * target: it fades in while panning, then waits and fades out. Awake records the starting pose,
 * which ResetCamera restores.
 */
using UnityEngine;

public class CameraController : MonoBehaviour 
{
	public Camera controlledCamera;
	enum CamMoveType { None, Pan, Rotation, Travelling }

	CamMoveType currentMoveType = CamMoveType.None;
	public bool panActive = true;
	public float maxHorizontalDistance = 2;
	public float minVertical = -0.5f;
	public float maxVertical = 2.5f;
	public bool rotationActive = true;
	public float rotationMultiplier = 2;
	public bool travellingActive = true;
	public float minZValue = 0.1f;
	public float maxZValue = 5.0f;
	/// <summary>
	/// A distance in pixels that a touch must move before a gesture starts.
	/// </summary>
	public float touchTreshold = 30f;
    /// <summary>
    /// The same threshold in inches. Awake converts it to pixels when the screen's dpi is known, so
    /// 0.2 inch at 160 dpi becomes 32 pixels.
    /// </summary>
    public float inchTouchTreshold = 0.2f;

    private Vector3 posVector = Vector3.zero;
    private Vector2 dualTouchCenter = Vector2.zero;
    private Vector2 initTouchCenter = Vector2.zero;
    private float horizontalDistance;
    private Vector3 localScreenPoint = Vector3.zero;
    private Vector3 lastLocalScreenPoint = Vector3.zero;
    private Vector3 localDiffVector = Vector3.zero;
    private ParticleRenderer pRenderer;
    private CameraData origData;
    private float touchDistance;
    private float initTouchDistance;
    private int prevTouchCount = 0;
    private Vector3 tmpCamPos = Vector3.zero;
    private float screenRatio;
    private float initCamZPos;
    
    // Display pan target stuff
    public float targetFadeInTime = 0.15f;
	public float targetWaitTimme = 3;
	public float targetFadeOutTime = 2;
	/// <summary>
	/// Shared timer for the pan target. It counts up during fade-in and during the wait, and counts
	/// down during fade-out.
	/// </summary>
	private float pTimer = 0f;
	public bool targetFading = false;

	// Use this for initialization
	void Awake () 
	{
		controlledCamera = gameObject.GetComponentInChildren<Camera>();
		if ( controlledCamera == null )
		{
			Debug.LogWarning("No camera foud for this controller", this);
			gameObject.SetActive(false);
			return;
		}
		pRenderer = gameObject.GetComponent<ParticleRenderer>();
		// With pan disabled the target is hidden for good, because Update also skips
		// UpdateTargetDisplay.
		if ( panActive == false )
		{
			pRenderer.enabled = false;
			gameObject.particleEmitter.enabled = false;
		}
        

        // Screen.dpi is 0 when the platform cannot report it, and the pixel value set in the
        // inspector is then kept.
        if(Screen.dpi != 0 )
            touchTreshold = inchTouchTreshold * Screen.dpi;
		
		RegisterCameraTransforms();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if ( currentMoveType == CamMoveType.None )
		{
			if ( Input.touchCount == 1 && rotationActive == true )
			{
                // The anchor is reset whenever the touch count has just become 1. The threshold is
                // therefore measured from where the lone finger started.
                if (prevTouchCount != 1)
                    initTouchCenter = Input.touches[0].position;
                
                if ((Input.touches[0].position - initTouchCenter).magnitude > touchTreshold)
				{
					InitRotation();
				}
			}
			else if ( Input.touchCount > 1 )
			{
				if ( panActive == true || travellingActive == true )
				{
                    // The anchors are taken in the frame the second finger arrives. Pan and
                    // travelling are then judged against that midpoint and spread.
                    if (prevTouchCount < 2)
                    {
                        initTouchCenter = ( Input.touches[0].position + Input.touches[1].position ) * 0.5f;
                        initTouchDistance = ( Input.touches[0].position - Input.touches[1].position ).magnitude;
                    }

                    dualTouchCenter = ( Input.touches[0].position + Input.touches[1].position ) * 0.5f;
					touchDistance = ( Input.touches[0].position - Input.touches[1].position ).magnitude;

                    if ((dualTouchCenter - initTouchCenter).magnitude > touchTreshold && panActive == true)
					{
						InitPan();
					}
					// Both tests run in the same frame. If both pass, InitTravelling runs last and
					// travelling wins.
					if ( Mathf.Abs(initTouchDistance - touchDistance) > touchTreshold && travellingActive == true )
					{
						InitTravelling();
					}
				}
			}


            // This is only updated while idle, so the first-touch checks above compare against the
            // count from before the last gesture started.
            prevTouchCount = Input.touchCount;
		}
        
        if (currentMoveType == CamMoveType.Rotation)
        {
            UpdateRotation();
        }
        if (currentMoveType == CamMoveType.Pan)
        {
            UpdatePan();
        }
        if (currentMoveType == CamMoveType.Travelling)
        {
            UpdateTravelling();
        }

        if (panActive == true)
        {
            UpdateTargetDisplay();
        }
    }

	
	void InitRotation()
	{
		lastLocalScreenPoint = Input.touches[ 0 ].position;
        currentMoveType = CamMoveType.Rotation;
        // Stored once per gesture, so the degrees per pixel stay fixed until the fingers lift.
        screenRatio = ((float)Screen.width) / Screen.height;
    }

	void UpdateRotation()
	{
		if ( Input.touchCount != 1 )
		{
			currentMoveType = CamMoveType.None;
		}
		else
		{
			localScreenPoint = Input.touches[ 0 ].position;
			localDiffVector = localScreenPoint - lastLocalScreenPoint;
            
            // Turns pixels into degrees using the field of view. In landscape, a full-width
            // horizontal drag gives fieldOfView degrees. For example, with a FOV of 60 on a screen
            // 1920 pixels wide, a 960-pixel drag yaws the pivot by 30 degrees. In portrait, a
            // full-height vertical drag gives the same.
            if (screenRatio > 1f)
            {
                localDiffVector.x = localDiffVector.x / Screen.width * controlledCamera.fieldOfView;
                localDiffVector.y = localDiffVector.y / Screen.height * screenRatio * controlledCamera.fieldOfView;
            }
            else
            {
                localDiffVector.x = localDiffVector.x / Screen.width / screenRatio * controlledCamera.fieldOfView;
                localDiffVector.y = localDiffVector.y / Screen.height * controlledCamera.fieldOfView;
            }
			lastLocalScreenPoint = localScreenPoint;
			
			// Yaw turns about world up and pitch about the pivot's own right axis, so horizontal
			// drags never roll the view.
			transform.Rotate( Vector3.up, localDiffVector.x, Space.World );
			transform.Rotate( Vector3.right, localDiffVector.y, Space.Self );
		}
	}


	void InitPan()
	{
        if ( Input.touchCount > 1 )
        {
            // The anchor is the midpoint from the start of the gesture, not the current one. The
            // first UpdatePan therefore applies the movement already made while crossing the
            // threshold.
            lastLocalScreenPoint = ScreenToLocalPoint( initTouchCenter );
        }
		currentMoveType = CamMoveType.Pan;
	}
	
	void UpdatePan()
	{
		if ( Input.touchCount < 2 )
		{
			currentMoveType = CamMoveType.None;
			// Resetting the timer here decides the fade. A target still fading in is hidden at
			// once, while a fully shown one starts its wait.
			pTimer = 0f;
           	return;
		}
		
        localScreenPoint = ScreenToLocalPoint( ( Input.touches[ 0 ].position + Input.touches[ 1 ].position ) * 0.5f );
		localDiffVector = localScreenPoint - lastLocalScreenPoint;
		localDiffVector.y = -localDiffVector.y;
		lastLocalScreenPoint = localScreenPoint;
		transform.Translate( localDiffVector, Space.Self );
		
		// Keeps height within minVertical and maxVertical, and keeps horizontal distance from the
		// parent's origin within maxHorizontalDistance. An excess is scaled back along its own
		// direction, so (3, y, 4) at distance 5 with a limit of 2 becomes (1.2, y, 1.6).
		posVector = transform.localPosition;
		if ( posVector.y < minVertical) posVector.y = minVertical;
		if ( posVector.y > maxVertical) posVector.y = maxVertical;
		horizontalDistance = Mathf.Sqrt(posVector.x * posVector.x + posVector.z * posVector.z);
		if ( horizontalDistance > maxHorizontalDistance )
		{
			posVector.x = posVector.x * maxHorizontalDistance / horizontalDistance;
			posVector.z = posVector.z * maxHorizontalDistance / horizontalDistance;
		}
		transform.localPosition = posVector;
	}
	
	void InitTravelling()
	{
		currentMoveType = CamMoveType.Travelling;
		// Captured once per gesture. The camera's x and y are preserved through tmpCamPos while
		// only z changes.
		initCamZPos = controlledCamera.transform.localPosition.z;
        tmpCamPos = controlledCamera.transform.localPosition;
	}
	
	void UpdateTravelling()
	{
		if ( Input.touchCount < 2 )
		{
			currentMoveType = CamMoveType.None;
			return;
		}
		
		touchDistance = ( Input.touches[ 0 ].position - Input.touches[ 1 ].position ).magnitude;
        // Distance scales inversely with finger spread, measured from the gesture's first frame.
        // For example, z = 2 and a spread going from 100 to 200 pixels gives 1, which is then
        // clamped to the range minZValue to maxZValue.
        tmpCamPos.z = Mathf.Clamp(initCamZPos * initTouchDistance / touchDistance,minZValue, maxZValue);
		controlledCamera.transform.localPosition = tmpCamPos;
	}
	
	Vector3 ScreenToLocalPoint( Vector3 input )
	{
		// The unprojection depth is the input's z minus the camera's local z.
		return controlledCamera.transform.InverseTransformPoint( controlledCamera.ScreenToWorldPoint( input - controlledCamera.transform.localPosition.z * Vector3.forward ) );
	}
	
    Vector3 ScreenToLocalPoint(Vector2 input)
    {
        // The camera's local z is used as the unprojection depth.
        return controlledCamera.transform.InverseTransformPoint(controlledCamera.ScreenToWorldPoint(new Vector3(input.x, input.y, controlledCamera.transform.localPosition.z)));
    }
    
    Vector3 GetLocalMousePos()
	{
		return ScreenToLocalPoint( Input.mousePosition );
	}

	/// <summary>
	/// Runs the pan target's display cycle. While panning it is enabled and its alpha ramps from 0
	/// to 0.5 over targetFadeInTime. After release it holds until pTimer reaches targetWaitTimme.
	/// pTimer is then set to targetFadeOutTime and counts down, lowering alpha back to 0, and the
	/// renderer is disabled when pTimer reaches 0.
	/// </summary>
	void UpdateTargetDisplay()
	{
		if ( currentMoveType == CamMoveType.Pan )
		{
			if ( pRenderer.enabled == false )
			{
				pRenderer.enabled = true;
				pTimer = 0f;
				targetFading = true;
			}
			
			if ( targetFading == true )
			{
				if ( pTimer < targetFadeInTime )
				{
					pRenderer.material.SetColor( "_TintColor", new Color( 0.5f, 0.5f, 0.5f, 0.5f * pTimer / targetFadeInTime ) );
				}
				else
				{
					pRenderer.material.SetColor( "_TintColor", new Color( 0.5f, 0.5f, 0.5f, 0.5f) );
					targetFading = false;
				}
				pTimer += Time.deltaTime;
			}
		}
		else
		{
			if ( pRenderer.enabled == true )
			{
				if ( targetFading == true )
				{
					// If released during the fade-in, pTimer is already 0 here, so the target is
					// hidden in the same frame.
					if ( pTimer > 0f )
					{
						pRenderer.material.SetColor( "_TintColor", new Color( 0.5f, 0.5f, 0.5f, 0.5f * pTimer / targetFadeOutTime ) );
					}
					else
					{
						pRenderer.material.SetColor( "_TintColor", new Color( 0.5f, 0.5f, 0.5f, 0f ) );
						pRenderer.enabled = false;
						targetFading = false;
					}
					pTimer -= Time.deltaTime;
				}
				else
				{
					if ( pTimer >= targetWaitTimme )
					{
						pTimer = targetFadeOutTime;
						targetFading = true;
					}
					pTimer += Time.deltaTime;
				}
			}
		}
	}
	
	public void RegisterCameraTransforms()
	{
		// Stores the pivot's local position and rotation and the camera's local z. Awake calls
		// this, so ResetCamera returns to the pose at startup unless this is called again.
		origData = new CameraData();
		origData.targetPosition = transform.localPosition;
		origData.orientation = transform.localRotation;
		origData.distance = controlledCamera.transform.localPosition.z;
	}
	
	public void ResetCamera()
	{
		transform.localPosition = origData.targetPosition;
		transform.localRotation = origData.orientation;
		// The camera is placed straight along the pivot's forward axis, so any x or y offset it
		// had is dropped.
		controlledCamera.transform.localPosition = Vector3.forward * origData.distance;
	}
}

/// <summary>
/// Plain holder for a pivot pose and camera distance. RegisterCameraTransforms overwrites its
/// defaults.
/// </summary>
public class CameraData
{
	public Vector3 targetPosition = Vector3.up;
	public Quaternion orientation = Quaternion.identity;
	public float distance = 2.0f;
}
