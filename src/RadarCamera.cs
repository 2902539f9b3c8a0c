/*
 * Orbits a camera, or its parent when _orbitParent is set, around _target. Each frame, mouse or
 * touch drag changes the yaw and scroll or pinch changes the distance. UpdatePosition then turns
 * the yaw and distance into a pose, with the pitch read from zoomCurve, and fires EventUpdated
 * after each move. Start must run before LateUpdate because it resolves objToRotate and _camera
 * and sets the starting yaw to 0.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class RadarCamera : MonoBehaviour
{
    public System.Action EventUpdated = () => { };

    [SerializeField]
    private Transform _target;

    [SerializeField]
    private float _distance = 5f;

    [SerializeField]
    private float _orbitSpeed = 1;

    [SerializeField]
    private float _offset;

    [SerializeField]
    private float _yMinLimit = 20;

    [SerializeField]
    private float _yMaxLimit = 60;

    [SerializeField]
    private float _distanceMin = .5f;

    [SerializeField]
    private float _distanceMax = 15;

    [SerializeField]
    private float _zoomSpeed = 25;

    [SerializeField]
    private bool _orbitParent = false;

    private Transform objToRotate;

    public float Distance
    {
        get { return this._distance; }
    }

    public float NormalizedZoom
    {
        get
        {
            // Maps distance to a value where 0 is fully out and 1 is fully in: with min 0.5 and
            // max 15, a distance of 15 gives 0 and 0.5 gives 1.
            return 1.0f - (this._distance - this._distanceMin) / (this._distanceMax - this._distanceMin);
        }

        set
        {
            // Mathf.Lerp clamps value to 0..1, so the distance stays between _distanceMin and
            // _distanceMax.
            this._distance = Mathf.Lerp(this._distanceMax, this._distanceMin, value);
        }
    }

    public float Angle
    {
        get
        {
            return this.currentAngle;
        }

        set
        {
            this.currentAngle = value;
        }
    }

    public bool DisableInput { get; set; }

    public bool FollowTargetRotation { get; set; }

    [SerializeField]
    private AnimationCurve zoomCurve;
    private Rigidbody _rigidbody;
    private Camera _camera;

    private float prevPinchDist = 0f;
    private float prevAngle;
    private float currentAngle = 0;
    private bool allowDrag;

    private void Start()
    {
        if (this._orbitParent)
        {
            this.objToRotate = this.transform.parent;
        }
        else
        {
            this.objToRotate = this.transform;
        }

        this._camera = this.GetComponent<Camera>();
        this._rigidbody = this.objToRotate.gameObject.GetComponent<Rigidbody>();
        if (this._rigidbody != null)
        {
            // Keeps physics from spinning the object, since the rotation is set directly every
            // frame.
            this._rigidbody.freezeRotation = true;
        }

        this.UpdateInput(true);
        this.UpdatePosition();
    }

    private void LateUpdate()
    {
        if (this._target)
        {
            // On mobile, input is read only while a finger is down; on desktop it is read every
            // frame.
            bool inputAllowed = (Application.isMobilePlatform && Input.touchCount > 0 || !Application.isMobilePlatform) && !DisableInput;
            if (inputAllowed) this.UpdateInput(false);
            
            // Copies the target's yaw, but a drag in UpdateInput clears this flag, so user input
            // cancels following.
            if (FollowTargetRotation && !DisableInput) currentAngle = _target.localEulerAngles.y;

            this.UpdatePosition();
        }
    }

    private void UpdateInput(bool firstLaunch)
    {
        bool shouldMove = false;
        Vector3 input = Vector3.forward;
        if (Application.isMobilePlatform)
        {
            if (Input.touchCount == 1)
            {
                Touch firstTouch = Input.GetTouch(0);
                if (firstTouch.phase == TouchPhase.Began)
                {
                    // A drag counts only if the touch began inside this camera's viewport and not
                    // over a UI element; the decision lasts until the next touch begins.
                    this.allowDrag = this._camera.pixelRect.Contains(firstTouch.position) && !EventSystem.current.IsPointerOverGameObject(firstTouch.fingerId);
                }

                // With a single touch, only a moving touch drives the orbit.
                shouldMove = Input.touchCount == 1 && firstTouch.phase == TouchPhase.Moved && this.allowDrag;
                if (shouldMove)
                {
                    input = firstTouch.position;
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                // The same viewport and UI check as for touch, done on the mouse press.
                this.allowDrag = this._camera.pixelRect.Contains(Input.mousePosition) && !EventSystem.current.IsPointerOverGameObject();
            }

            shouldMove = Input.GetMouseButton(0) && this.allowDrag;
            if (shouldMove)
            {
                input = Input.mousePosition;
            }
                
        }

        if (shouldMove || firstLaunch)
        {
            this.FollowTargetRotation = false;
            Vector3 center = this._camera.WorldToScreenPoint(this._target.position);

            // The pointer's angle around the target's screen position, shifted into 0..360: a
            // pointer to the right gives 180 and one to the left gives 360.
            float angle = Mathf.Atan2(input.y - center.y, input.x - center.x) * 180 / Mathf.PI + 180;
            if (firstLaunch)
            {
                // Input still holds the Vector3.forward placeholder here, so the starting yaw is
                // fixed at 0.
                angle = 0;
            }

            // 361 lies outside the 0..360 range and means there is no previous sample, so the
            // first frame of a drag adds no rotation.
            if (this.prevAngle == 361)
            {
                this.prevAngle = angle;
            }

            if (angle != this.prevAngle)
            {
                // DeltaAngle returns the shortest signed step, so going from 359 to 1 adds +2
                // instead of -358.
                float angleDif = Mathf.DeltaAngle(this.prevAngle, angle);

                this.prevAngle = angle;
                this.currentAngle += angleDif * this._orbitSpeed;
            }
        }
        else
        {
            // Resets the sentinel when not dragging, so the next drag doesn't jump from an old
            // angle.
            this.prevAngle = 361;
        }

        if (Application.isMobilePlatform)
        {
            if (Input.touchCount >= 2)
            {
                Touch touchZero = Input.GetTouch(0);
                Touch touchOne = Input.GetTouch(1);

                if (!EventSystem.current.IsPointerOverGameObject(touchZero.fingerId))
                {
                    float pinchDist = Mathf.Abs(Vector2.Distance(touchZero.position, touchOne.position));
                    // The change per frame is clamped to ±1 and then scaled by range/_zoomSpeed:
                    // 14.5/25 moves at most 0.58 units per frame, and spreading the fingers brings
                    // the camera closer.
                    float delta = Mathf.Clamp(this.prevPinchDist - pinchDist, -1, 1) * (this._distanceMax - this._distanceMin) / this._zoomSpeed;

                    this.prevPinchDist = pinchDist;
                    this._distance = Mathf.Clamp(this._distance + delta, this._distanceMin, this._distanceMax);
                }
            }
        }
        else
        {
            // Scrolling forward brings the camera closer; with the defaults, one unit of scroll
            // axis moves it 14.5/2.5 = 5.8 units.
            float d = this._distance - (Input.GetAxis("Mouse ScrollWheel") * (this._distanceMax - this._distanceMin) / (this._zoomSpeed / 10));
            this._distance = Mathf.Clamp(d, this._distanceMin, this._distanceMax);
        }
    }

    private void UpdatePosition()
    {
        float height = this.EvaluateCurrentHeight(this._distance);
        Quaternion rotation = Quaternion.Euler(height, this.currentAngle, 0);
        // The camera sits _distance units behind the target along the rotated forward axis.
        Vector3 position = new Vector3(0.0f, 0.0f, -this._distance);
        Vector3 newPosition = (rotation * position) + this._target.position;

        // _offset changes only the viewing pitch and leaves the orbit position unchanged.
        this.objToRotate.rotation = rotation * Quaternion.Euler(-this._offset, 0, 0);
        this.objToRotate.position = newPosition;

        this.EventUpdated.Invoke();
    }

    private float EvaluateCurrentHeight(float currentDistance)
    {
        // A ratio of 0 is at the closest distance and 1 is at the farthest; the curve's output is
        // then scaled into the pitch range.
        float zoomRatio = (this._distance - this._distanceMin) / (this._distanceMax - this._distanceMin);
        float scale = this.zoomCurve.Evaluate(zoomRatio);

        // With the defaults 20..60, a curve value of 0.5 gives a pitch of 40 degrees.
        float height = (scale * (this._yMaxLimit - this._yMinLimit)) + this._yMinLimit;
        return height;
    }
}
