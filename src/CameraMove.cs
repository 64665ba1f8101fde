/*
 * Scrolls the camera vertically by finger drag, with inertia after release, between MainScript's
 * upper and lower points. It also exposes click checks that other scripts query, so taps during or
 * just after a drag are ignored. Update runs the cycle: it detects a drag start, follows the
 * tracked finger, and on release StopDrag turns the last displacement into inertia that decays
 * each frame. CheckCamBounds on MainScript is called after jumps, drag stops and edge crossings.
 * LateUpdate toggles the jump-up and jump-down buttons from the camera's current edges.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class CameraMove : MonoBehaviour
{
    /// <summary>
    /// Static, like preClickTimer, so the static click checks can read it without an instance.
    /// </summary>
    static bool startDrag = false;
    Vector2 startPointerDrag;
    public float maxCameraSpeed = 5f;
    public float inertiaSpeed = 5f;
    public float timeWait = 5f;
    /// <summary>
    /// Vertical distance moved per frame while coasting; zero means the camera is at rest.
    /// </summary>
    float inertia = 0;
    public float minDistance = 1f; //расстояние, при котором перетаскивание засчитается
    public float minInertiaDistance = 0.05f; //расстояние, при котором инерция перетаскивания не засчитается
    float dragTime; // время перетаскивания
    int touchID = 0; 
    float lastMagnitude;
    Vector3 oldPos;
    MainScript main;
    Vector3 panOrigin;
    public Button goUpBtn;
    public Button goDownBtn;
    public float distToMaxPoint = 10f;
    bool editorMode;
    /// <summary>
    /// Length of the click lockout started by a drag of at least 0.1 s.
    /// </summary>
    float preClickTime = 0.3f;
    static float preClickTimer;
	public static CameraMove instance;

	public static bool IsEditorMode() { 
		return  false;
	}

	void Awake()
	{
		instance = this;
	}

    void Start()
    {
        main = GetComponent<MainScript>();
        // Both values replace the inspector values and are integer divisions scaled to the screen.
        // At 1920 pixels high, the speed becomes 9 and the drag threshold 19 pixels.
        maxCameraSpeed = Screen.height / 200;
        minDistance = Screen.height / 100;
        goUpBtn.gameObject.SetActive(false);
        goDownBtn.gameObject.SetActive(false);
        main.CheckCamBounds();

        // Starts with the camera's top edge on upperPoint, so its centre sits extents.y below that
        // point.
        transform.position = new Vector3(transform.position.x, MainScript.upperPoint.position.y, transform.position.z) - Vector3.up * main.GetCamBounds().extents.y;
    }

    public void StartDrag()
    {
        // Records where the drag began; later frames offset the camera from oldPos by the
        // pointer's viewport distance from panOrigin.
        dragTime = 0;
        inertia = 0;
        startDrag = true;
        oldPos = transform.position;
        panOrigin = Camera.main.ScreenToViewportPoint(Input.mousePosition);
    }

    public void StopDrag(float dist)
    {
        main.CheckCamBounds();
        // A drag of at least 0.1 s blocks clicks for preClickTime, so lifting the finger is not
        // taken as a tap.
        if (dragTime >= .1f)
            preClickTimer = preClickTime;
        // A short final movement cancels coasting. Otherwise the displacement is spread over the
        // drag time: a 0.2 drag over 0.5 s with timeWait 5 gives 0.2 / 2.5 = 0.08 per frame at the
        // start of the coast.
        if (dist < minDistance)
            inertia = 0;
        else
            inertia /= dragTime * timeWait;
        startDrag = false;
    }

    public bool IsDrag()
    {
        return startDrag;
    }

    public bool IsCanBuy()
    {
        // Buying is allowed only when the camera is not coasting.
        return inertia == 0;
    }

    public static bool IsCanClick()
    {
        // A world click needs the lockout to have expired, no drag, an EventSystem, the pointer
        // off every UI element and nothing selected.
        return preClickTimer <= 0f && !CameraMove.startDrag && (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject() == false && EventSystem.current.currentSelectedGameObject == null);
    }

    public static bool IsCanClickButton()
    {
        // Button clicks skip the UI checks that world clicks need.
        return preClickTimer <= 0f && !CameraMove.startDrag;
    }

	void Update()
    {
        if (preClickTimer >= 0)
        {
            preClickTimer -= Time.deltaTime;
        }
        // Input and coasting are ignored during the first second after launch.
        if(Time.time < 1)
        {
            return;
        }

        // A touch while not dragging stops any coasting at once.
        if (Input.touchCount > 0 && !startDrag)
        {
            inertia = 0;
        }
        // Coasting applies only with no fingers down. Each frame, inertia eases toward zero by
        // deltaTime * inertiaSpeed and moves the camera, and it halts as soon as CheckCamBounds
        // returns false.
        if (Mathf.Abs(inertia) > 0f && !startDrag && Input.touchCount == 0)
        {
            inertia = Mathf.Lerp(inertia, 0, Time.deltaTime * inertiaSpeed);
			transform.Translate(0, inertia, 0);
            if (!main.CheckCamBounds())
            {
                inertia = 0;
            }
        }
	
        bool start = false;
		if (!editorMode)
		{
			if (!startDrag)
	        {
	            // Only one or two touches can start a drag. A moving finger whose frame delta
	            // exceeds minDistance claims it, and the last such finger becomes the tracked one.
	            if (Input.touchCount > 0 && Input.touchCount <3)
	            {
	                foreach (Touch touch in Input.touches)
	                {
	                    if (touch.phase == TouchPhase.Moved)
	                    {

	                        if (touch.deltaPosition.magnitude > minDistance)
	                        {
	                            start = true;
	                            touchID = touch.fingerId;
	                        }
	                    }
	                }
	            }
	        }
	        else
	        {
	            // When all fingers are lifted, the drag ends with the last recorded delta, which
	            // decides whether inertia survives.
	            if (Input.touchCount == 0)
	                StopDrag(lastMagnitude);
	            foreach (Touch touch in Input.touches)
	            {

	                if (touch.fingerId == touchID)
	                {
	                    lastMagnitude = touch.deltaPosition.magnitude;
	                    if (touch.phase == TouchPhase.Ended)
	                    {
	                        StopDrag(touch.deltaPosition.magnitude);
	                    }
	                    if (touch.deltaPosition.magnitude < minDistance)
	                        inertia = 0;
	                    break;
	                }
	                
            	}
        	}
        }
        else
        {
            // Mouse path: a press starts a drag, and a release stops it with minDistance, which
            // does not fall below the threshold, so inertia is kept.
            if (!startDrag)
            {
                start = Input.GetKeyDown(KeyCode.Mouse0);
            }
            else
            {
                if (Input.GetMouseButtonUp(0))
                {
                    StopDrag(minDistance);
                }
            }
        }
        // No drag starts while main.blackBack is shown.
        if (start && !main.blackBack.activeSelf)
        {
            StartDrag();
        }
        if (startDrag)
        {
            Vector3 panDelta = Vector3.zero;
            if (!editorMode)
            {
                foreach (Touch touch in Input.touches)
                {
                    if (touch.fingerId == touchID)
                    {
                        // Offset of the tracked finger from the drag's start point, in viewport
                        // units.
                        panDelta = Camera.main.ScreenToViewportPoint(touch.position) - panOrigin;
                    }
                }
            }
            else
				panDelta = Camera.main.ScreenToViewportPoint(Input.mousePosition) - panOrigin;
            // The camera moves opposite to the finger: an upward drag of half the screen height
            // (0.5) with speed 9 lowers it by 4.5 from where the drag began.
            Vector3 pos = oldPos + (-panDelta * maxCameraSpeed);


            // Inertia becomes the negated viewport offset, refreshed only while the camera still
            // moves more than minInertiaDistance per frame. A paused finger leaves it at zero, so
            // a release after a pause does not coast.
            if (Mathf.Abs(pos.y - transform.position.y) > minInertiaDistance)
                inertia = (pos.y - oldPos.y) / maxCameraSpeed;
            else
                inertia = 0f;

            transform.position = new Vector3(transform.position.x, pos.y, transform.position.z);

            // CheckCamBounds is called only when an edge passes downPoint or upperPoint.
            if (transform.position.y - main.cameraBounds.extents.y < MainScript.downPoint.position.y || transform.position.y + main.cameraBounds.extents.y > MainScript.upperPoint.position.y)
            {
                main.CheckCamBounds();
            }
            // The accumulated time feeds both StopDrag's lockout check and its inertia division.
            dragTime += Time.deltaTime;
        }
    }

    public void SwitchButtons()
    {
        // Shows the up button while the camera's top edge is more than distToMaxPoint below
        // upperPoint.
        if(MainScript.upperPoint.position.y - distToMaxPoint > transform.position.y + main.cameraBounds.extents.y)
        {
            goUpBtn.gameObject.SetActive(true);
        }
        else
        {
            goUpBtn.gameObject.SetActive(false);
        }

        // Shows the down button while the camera's bottom edge is more than distToMaxPoint above
        // the workshop picked by GetLastWorkshopIter.
        if (main.workshops[main.GetLastWorkshopIter()].transform.position.y + distToMaxPoint < transform.position.y - main.cameraBounds.extents.y)
        {
            goDownBtn.gameObject.SetActive(true);
        }
        else
        {
            goDownBtn.gameObject.SetActive(false);
        }
    }

    public void GoUp()
    {
        // Centres the camera on upperPoint and stops any coasting, then lets CheckCamBounds settle
        // the result.
        transform.position = new Vector3(transform.position.x, MainScript.upperPoint.position.y, transform.position.z);
        goUpBtn.gameObject.SetActive(false);
        inertia = 0;
        main.CheckCamBounds();
    }

    public void GoDown()
    {
        // Centres on that same last workshop and halts coasting so it does not carry the camera
        // away.
        transform.position = new Vector3(transform.position.x, main.workshops[main.GetLastWorkshopIter()].transform.position.y, transform.position.z);
        goDownBtn.gameObject.SetActive(false);
        inertia = 0;
        main.CheckCamBounds();
    }

    public void GoBottom()
    {
        transform.position = new Vector3(transform.position.x, MainScript.downPoint.position.y, transform.position.z);
        main.CheckCamBounds();
    }

    void LateUpdate()
    {
        // Runs after Update's movement so the buttons reflect this frame's position.
        SwitchButtons();
    }
}
