/*
 * Classifies a one-finger swipe into one of eight directions each frame. The first touch's Began
 * position is stored; on Ended the displacement is measured and set to None if shorter than
 * _fMinSwipeLen. Otherwise it is normalized and matched against direction vectors by dot product.
 * The result lands in the static m_eDirection, which keeps its value until the next finished
 * swipe.
 */
using UnityEngine;

public class SwipeDirection : MonoBehaviour
{
    public enum ESwipe
    {
        None,
        Up,
        Down,
        Left,
        Right,
        UpRight,
        UpLeft,
        DownRight,
        DownLeft
    }

    /// <summary>
    /// Shared by all instances; changes only when a swipe ends.
    /// </summary>
    static public ESwipe m_eDirection = ESwipe.None;

    // Vector2 for recording start and end position
    private Vector2 m_vStartPos;
    private Vector2 m_vEndPos;

    // Swipe 벡터
    private Vector2 m_vSwipe;

    // 체크할 방향
    private float m_fCheckDirection = 0.906f;

    /// <summary>
    /// Minimum swipe length in screen pixels, the unit of Touch.position; a 3-pixel drag yields
    /// None.
    /// </summary>
    public float _fMinSwipeLen = 5.0f;

    // Static class for a vectors that face multi-direction, represented in Unity Units
    class CardinalDirections
    {
        public static readonly Vector2 vUp = new Vector2(0.0f, 1.0f);
        public static readonly Vector2 vDown = new Vector2(0.0f, -1.0f);
        public static readonly Vector2 vRight = new Vector2(1.0f, 0.0f);
        public static readonly Vector2 vLeft = new Vector2(-1.0f, 0.0f);
        /// <summary>
        /// Diagonals are left unnormalized with length about 1.414, so their dot with a unit swipe
        /// is a signed sum of x and y and can exceed 1.
        /// </summary>
        public static readonly Vector2 vUpRight = new Vector2(1.0f, 1.0f);
        public static readonly Vector2 vUpLeft = new Vector2(-1.0f, 1.0f);
        public static readonly Vector2 vDownRight = new Vector2(1.0f, -1.0f);
        public static readonly Vector2 vDownLeft = new Vector2(-1.0f, -1.0f);
    }

    public void InitSwipe()
    {

    }

    void Update()
    {
        DetectSwipe();
    }
    // 터치 좌표를 받아오는 함수.
    public void DetectSwipe()
    {
        // 터치의 개수가 0 이상인 경우
        if (0 < Input.touches.Length)
        {
            // 터치 정보를 얻어옴.
            Touch _Info = Input.GetTouch(0);

            // 터치정보 중 현재 위치를 얻어옴.
            if (_Info.phase == TouchPhase.Began)
            {
                m_vStartPos = new Vector2(_Info.position.x, _Info.position.y);
            }

            if (_Info.phase == TouchPhase.Ended)
            {
                // 터치정보 중 끝난 위치를 얻어옴.
                m_vEndPos = new Vector2(_Info.position.x, _Info.position.y);

                // 방향 벡터 구함.
                m_vSwipe = new Vector3(m_vEndPos.x - m_vStartPos.x, m_vEndPos.y - m_vStartPos.y);

                // 만약 좌표값이.
                if (m_vSwipe.magnitude < _fMinSwipeLen)
                {
                    m_eDirection = ESwipe.None;
                    return;
                }
                // Normalizing makes the axis dot products cosines, so the 0.906 threshold compares
                // angles rather than lengths.
                m_vSwipe.Normalize();
                CheckDirection();
            }
        }
    }

    void CheckDirection()
    {
        #region 방향 벡터에 대한 방향 찾기
        // Order matters because axes are tried before diagonals: a swipe of (0.866, 0.5) fails
        // Right (0.866) and passes UpRight (1.366). Since |x|+|y| of a unit vector is at least 1,
        // some diagonal always passes when no axis does.
        if (Vector2.Dot(m_vSwipe, CardinalDirections.vUp) > m_fCheckDirection)
        {
            m_eDirection = ESwipe.Up;
        }
        else if (Vector2.Dot(m_vSwipe, CardinalDirections.vDown) > m_fCheckDirection)
        {
            m_eDirection = ESwipe.Down;
        }
        else if (Vector2.Dot(m_vSwipe, CardinalDirections.vLeft) > m_fCheckDirection)
        {
            m_eDirection = ESwipe.Left;
        }
        else if (Vector2.Dot(m_vSwipe, CardinalDirections.vRight) > m_fCheckDirection)
        {
            m_eDirection = ESwipe.Right;
        }
        else if (Vector2.Dot(m_vSwipe, CardinalDirections.vUpLeft) > m_fCheckDirection)
        {
            m_eDirection = ESwipe.UpLeft;
        }
        else if (Vector2.Dot(m_vSwipe, CardinalDirections.vUpRight) > m_fCheckDirection)
        {
            m_eDirection = ESwipe.UpRight;
        }
        else if (Vector2.Dot(m_vSwipe, CardinalDirections.vDownLeft) > m_fCheckDirection)
        {
            m_eDirection = ESwipe.DownLeft;
        }
        else if (Vector2.Dot(m_vSwipe, CardinalDirections.vDownRight) > m_fCheckDirection)
        {
            m_eDirection = ESwipe.DownRight;
        }
        #endregion
    }
}
