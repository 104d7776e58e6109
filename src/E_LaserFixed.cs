/*
 * Draws a straight beam from a source transform to a point derived from a destination transform,
 * with a trigger collider along it. Callers instantiate it, then call SetData, SetTransSrc and
 * SetTransDest. Start, and then Update each frame, recompute both end points, place the object at
 * their midpoint, and size and rotate its BoxCollider2D to span the beam, so it follows its
 * transforms as they move.
 */
using UnityEngine;

public class E_LaserFixed : MonoBehaviour
{
    TBEnemy tbEnemy;
    int damage;

    LineRenderer lineRend;
    Transform m_TransSrc;
    Transform m_TransDest;
    /// <summary>
    /// Fallback end point, read by Start only when no destination transform is set.
    /// </summary>
    Vector3 m_FixDest;

    void Start()
    {
        lineRend = GetComponent<LineRenderer>();

        if (m_TransSrc == null)
            return;

        Vector3[] vTrack = new Vector3[2];

        vTrack[0] = m_TransSrc.position;

        if (m_TransDest != null)
        {
            vTrack[1] = DataObject.Instance.GetDestVector(m_TransSrc.position, m_TransDest.position);
        }
        else
        {
            vTrack[1] = DataObject.Instance.GetDestVector(m_TransSrc.position, m_FixDest);
        }

        // Set line position.
        lineRend.SetPositions(vTrack);

        // Set Pos.
        Vector3 vTrackCenter = (vTrack[0] + vTrack[1]) / 2.0f;
        transform.position = vTrackCenter;

        // Collider.
        BoxCollider2D boxCollider = gameObject.GetComponent<BoxCollider2D>();
        if (boxCollider != null)
        {
            boxCollider.isTrigger = true;

            float distance = Vector3.Distance(vTrack[0], vTrack[1]);
            // Local X spans the whole beam length and the width is fixed at 0.1, so turning the
            // object about Z lines the box up with the beam.
            boxCollider.size = new Vector3(distance, 0.1f, 1.0f);

            // Slope magnitude |dy| / |dx|. When the x values match and the y values differ, this
            // is infinity, and Atan below gives 90 degrees, a vertical box.
            float dGradient = Mathf.Abs((vTrack[0].y - vTrack[1].y) / Mathf.Abs(vTrack[0].x - vTrack[1].x));

            // Negates the slope for beams running up-left or down-right. Example: source (0,0) and
            // end (-2,2) give slope 1; the first test holds, so the slope becomes -1 and Atan
            // gives -45 degrees, which lies along that line.
            if ((vTrack[0].y < vTrack[1].y && vTrack[0].x > vTrack[1].x) || (vTrack[1].y < vTrack[0].y && vTrack[1].x > vTrack[0].x))
            {
                dGradient *= -1;
            }

            dGradient = Mathf.Rad2Deg * Mathf.Atan(dGradient);

            // boxCollider.transform is this object's own transform, so the whole object rotates,
            // not just its collider.
            boxCollider.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, dGradient));

        }

    }

    // Update is called once per frame
    void Update()
    {
        lineRend = GetComponent<LineRenderer>();

        // Unlike Start, this also needs a destination transform; without one the beam stays as
        // Start laid it out.
        if (m_TransSrc == null || m_TransDest == null)
            return;

        Vector3[] vTrack = new Vector3[2];

        vTrack[0] = m_TransSrc.position;

        if (m_TransDest != null)
        {
            vTrack[1] = DataObject.Instance.GetDestVector(m_TransSrc.position, m_TransDest.position);
        }
        else
        {
            vTrack[1] = DataObject.Instance.GetDestVector(m_TransSrc.position, m_FixDest);
        }

        // Set line position.
        lineRend.SetPositions(vTrack);

        // Set Pos.
        Vector3 vTrackCenter = (vTrack[0] + vTrack[1]) / 2.0f;
        transform.position = vTrackCenter;

        // Collider.
        BoxCollider2D boxCollider = gameObject.GetComponent<BoxCollider2D>();
        if (boxCollider != null)
        {
            boxCollider.isTrigger = true;

            float distance = Vector3.Distance(vTrack[0], vTrack[1]);
            boxCollider.size = new Vector3(distance, 0.1f, 1.0f);

            float dGradient = Mathf.Abs((vTrack[0].y - vTrack[1].y) / Mathf.Abs(vTrack[0].x - vTrack[1].x));

            if ((vTrack[0].y < vTrack[1].y && vTrack[0].x > vTrack[1].x) || (vTrack[1].y < vTrack[0].y && vTrack[1].x > vTrack[0].x))
            {
                dGradient *= -1;
            }

            dGradient = Mathf.Rad2Deg * Mathf.Atan(dGradient);

            boxCollider.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, dGradient));

        }
    }

    //------------------------------------------------------------ 
    public void SetTransSrc(Transform src)
    {
        m_TransSrc = src;
    }

    //------------------------------------------------------------ 
    public void SetTransDest(Transform dest)
    {
        m_TransDest = dest;
    }

    //------------------------------------------------------------ 
    public void SetData(TBEnemy data)
    {
        this.tbEnemy = data;
        this.damage = data.damage;
    }    

    //------------------------------------------------------------ 
    public TBEnemy GetTBEnemy()
    {
        return this.tbEnemy;
    }

    //------------------------------------------------------------ 
    public int GetDamage()
    {
        return this.damage;
    }
}
