using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

/// <summary>
/// 이 스크립트는 원하는 오브젝트에 삽입하십시요.
/// widget 컴포넌트와 circle collider가 필수로 붙게 설정되어 있습니다.
/// 이 둘을 조절하여 원하는 크기로 바꾸시면 됩니다.
/// </summary>
[RequireComponent(typeof(UIWidget)), RequireComponent(typeof(CircleCollider2D))]
public class UIJoystick : MonoBehaviour
{
	[System.Serializable]
	public class OnMoveStartEvent : UnityEvent { }
	[System.Serializable]
	public class OnMoveEvent : UnityEvent<Vector2> { }
	[System.Serializable]
	public class OnMoveEndEvent : UnityEvent { }
	[System.Serializable]
	public class OnSwipeStartEvent : UnityEvent { }
	[System.Serializable]
	public class OnSwipeEvent : UnityEvent<Vector2> { }
	[System.Serializable]
	public class OnSwipeEndEvent : UnityEvent { }

	//터치 지점의 중심을 포함하지 않을 경우 다른 터치가 먼저 터치를 잡아채어 드래그가 불가능해집니다.
	private int touchId = -10;

	//이미지
	public UISprite sprThumb;

	//조이스틱이 조작되고 있는지 검사
	public bool isPressed;
	public bool isMove = true;

	public Vector2 position;

	private bool isInitialized;

	private UIWidget widget;

	private Plane plane;
	private Vector2 innerPosition;
	private Vector2 centerPosition;
	private Vector2 lastPosition;
	private float radius;

	[SerializeField]
	public UIJoystick.OnMoveStartEvent OnMoveStart;
	[SerializeField]
	public UIJoystick.OnMoveEvent OnMove;
	[SerializeField]
	public UIJoystick.OnMoveEndEvent OnMoveEnd;

	[SerializeField]
	public UIJoystick.OnSwipeStartEvent OnSwipeStart;
	[SerializeField]
	public UIJoystick.OnSwipeEvent OnSwipe;
	[SerializeField]
	public UIJoystick.OnSwipeEndEvent OnSwipeEnd;

	private Vector3 m_StartPos;

    private Coroutine m_CoPressCheck;

	void OnEnable()
	{
		widget = GetComponent<UIWidget>();

        if (null == m_CoPressCheck)
            m_CoPressCheck = StartCoroutine(Co_PressCheck());
	}

	/// <summary>
	/// Runs only on the first press, so centre, radius and plane stay cached from then on. Radius
	/// turns the widget's half height from UI units into pixels: height 200, manualHeight 720 and
	/// Screen.height 1440 give 100 * 1440 / 720 = 200 px. The plane uses UICamera.lastHit, so this
	/// must run inside OnPress.
	/// </summary>
	private void Initialize()
	{
		// Get the world position of this game object
		centerPosition = (Vector2)UICamera.mainCamera.WorldToScreenPoint(transform.position);

		// Calculate the radius of this game object
		radius = ((float)widget.height * 0.5f) * Screen.height / widget.root.manualHeight;

		// Get the current camera's transform
		Transform cameraTransform = UICamera.currentCamera.transform;

		// Create a plane to use with the virtual joystick
		plane = new Plane(cameraTransform.rotation * Vector3.back, UICamera.lastHit.point);

        // Baseline for the thumb offset that UpdateVirtualAxes sends.
        m_StartPos = sprThumb.cachedTransform.position;

		isInitialized = true;
	}

	// Called when the virtual joystick is pressed
	void OnPress(bool pressed)
	{
		// A release counts only from the touch that pressed, so another finger lifting does not
		// end the drag.
		if (pressed)
		{
			if (!isInitialized)
			{
				Initialize();
			}

			// Set the touch id
			touchId = UICamera.currentTouchID;
            UICamera.MouseOrTouch touch = UICamera.currentTouch;

            if(null != touch)
            {
                this.innerPosition = touch.pos;

                if (OnMoveStart != null)
                    OnMoveStart.Invoke();

                //touch 의 포지션을 'Ray' 로 변환하여 동일한 축으로 일치 시킨 후, 'plane' 이 만들어진 위치로 이동
                this.ApplyMovement();

                this.isPressed = true;
            }
		}
		else if (touchId == UICamera.currentTouchID)
		{
			// Reset the touch id
			this.touchId = -10;

            this.ClearPosition();

            if (OnMoveEnd != null)
            {
                OnMoveEnd.Invoke();
            }

            this.isPressed = false;
		}
	}

    /// <summary>
    /// Follows the pressing touch by its id. OnMove fires only here, not on the initial press.
    /// </summary>
    System.Collections.IEnumerator Co_PressCheck()
    {
        while (true)
        {
            if (isPressed)
            {
                UICamera.MouseOrTouch touch = UICamera.GetTouch(touchId, false);

                if (null != touch)
                {
                    this.innerPosition = touch.pos;

                    //touch 의 포지션을 'Ray' 로 변환하여 동일한 축으로 일치 시킨 후, 'plane' 이 만들어진 위치로 이동
                    ApplyMovement();

                    if (OnMove != null)
                        OnMove.Invoke(position);
                }
            }

            // WaitForSeconds runs on scaled time, so at Time.timeScale 0 the joystick stops
            // updating. Despite the 0.01 s, the loop runs at most once per frame.
            yield return new WaitForSeconds(0.01f);
        }
    }
    public void ClearPosition()
	{
		// Clear position
		this.position = Vector2.zero;
		// Re-centring and then applying moves the thumb back and sends one last move or rotation
		// event from the centred thumb.
		this.innerPosition = this.centerPosition;
		this.ApplyMovement();
        isPressed = false;
	}

	// Method used to move the virtual joystick
	private void ApplyMovement()
	{
		if (UICamera.currentCamera == null) return;

		var pos = this.innerPosition - this.centerPosition;

		// Clamps the drag to the circle, so each component of position stays within -1..1. Radius
		// 100 and a drag of (300, 0) give pos (100, 0) and position (1, 0).
		if (pos.magnitude > this.radius)
		{
			/**
			 * 조이스틱 이미지가 원 내부의 사각 영역 바깥으로 빠져나가지 않도록
			 * 처리하는 부분입니다. 
			 */
			pos = pos.normalized * this.radius;
		}

		this.position.x = pos.x / this.radius;
		this.position.y = pos.y / this.radius;
		this.innerPosition = this.centerPosition + pos;

		/**
		 * 화면상의 좌표(Vector2)를 Ray로 변경해줍니다.
		 */
		var worldRay = UICamera.currentCamera.ScreenPointToRay(this.innerPosition);
		var distance = 0.0f;

		// If the ray misses the plane, the thumb stays put and no event is sent.
		if (this.plane.Raycast(worldRay, out distance))
		{
			/**
			 * Ray로 변경된 화면 좌표계의 위치를 화면상 실제 좌표계의 위치(Vector3)
			 * 로 재변경하는 작업을 수행합니다.
			 */
			var coordinate = worldRay.GetPoint(distance);
			this.sprThumb.cachedTransform.position = coordinate;

            UpdateVirtualAxes(sprThumb.cachedTransform.position);
		}
	}

	/// <summary>
	/// Sends the thumb's world-space offset from its start position, not the normalized position.
	/// The two sign flips leave (value.x - start.x, value.y - start.y). isMove picks a move or a
	/// rotation event.
	/// </summary>
	void UpdateVirtualAxes(Vector3 value)
	{
        Vector3 rtn = m_StartPos - value;
        rtn.y *= -1.0f;

        if(isMove == true)
        {
            MyEventManager.Instance.TriggerEvent(MyEventManager.MyEventType.PLAYER_MOVE,
                        new MyEventData(new Vector2(-rtn.x, rtn.y)));
        }
        else
        {
            MyEventManager.Instance.TriggerEvent(MyEventManager.MyEventType.PLAYER_ROTATION,
                        new MyEventData(new Vector2(-rtn.x, rtn.y)));
        }
	}

    void OnDisable()
    {
        if (null != m_CoPressCheck)
        {
            StopCoroutine(m_CoPressCheck);
            // Nulling lets OnEnable start the loop again.
            m_CoPressCheck = null;
        }
    }
}
