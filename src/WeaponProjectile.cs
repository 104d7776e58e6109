/*
 * Drives a fired projectile each frame: Start picks a movement coroutine from the weapon type, and
 * the coroutine moves the object, turns it to face its heading, and destroys it once it crosses
 * any guard boundary from DataObject. SetWeapon must run before Start, because Start and GetDamage
 * read the weapon it stores, and SetTarget supplies the point the projectile flies toward. A
 * PLAYER_DEAD listener is added in Start and removed in OnDestroy; it stops all movement and
 * destroys every projectile except TYPE_L.
 */
using System.Collections;
using UnityEngine;

public class WeaponProjectile : MonoBehaviour
{
    TBWeapon tbWeapon = null;
    Vector3 target = Vector3.zero;
    bool isSub = false;
    /// <summary>
    /// Stays 1 unless SetWeapon replaces it with the stored level for that weapon id.
    /// </summary>
    int level = 1;

	/// <summary>
	/// TYPE_L and any unmatched type start no coroutine, so those projectiles neither move nor
	/// destroy themselves here.
	/// </summary>
	void Start()
	{
		// 총알 타입에 따라 코루틴이 진행된다.
		if (tbWeapon.type == TBWeapon.TYPE_M1)
		{
			StartCoroutine("CoFireNormal");
		}
		else if (tbWeapon.type == TBWeapon.TYPE_M3)
		{
			StartCoroutine("CoFireNormal");
		}
		else if (tbWeapon.type == TBWeapon.TYPE_Y)
		{
			StartCoroutine("CoFireNormal");
		}
		else if (tbWeapon.type == TBWeapon.TYPE_W)
		{
			StartCoroutine("CoFireNormal");
		}
		else if (tbWeapon.type == TBWeapon.TYPE_B)
		{
			StartCoroutine("CoFireB");
		}
		else if (tbWeapon.type == TBWeapon.TYPE_U)
		{
			StartCoroutine("CoFireU");
		}
		else if (tbWeapon.type == TBWeapon.TYPE_L)
		{
		}
		else if (tbWeapon.type == TBWeapon.TYPE_A)
		{
			StartCoroutine("CoFireA");
		}

		MyEventManager.Instance.StartListening(MyEventManager.MyEventType.PLAYER_DEAD, PlayerDead);
	}

	void OnDestroy()
	{
		MyEventManager.Instance.StopListening(MyEventManager.MyEventType.PLAYER_DEAD, PlayerDead);
	}

	public void SetSub(bool flag)
	{
		this.isSub = flag;
	}

	public void SetTarget(Vector3 target)
	{
		this.target = target;
	}

	public void SetWeapon(TBWeapon tbWeapon)
	{
		this.tbWeapon = tbWeapon;
		// GetDamage reads this cached level, so a level change after SetWeapon does not affect
		// this projectile.
		this.level = DataObject.Instance.GetWeaponLevel(tbWeapon.id);
	}

	public TBWeapon GetTBWeapon()
	{
		return tbWeapon;
	}

	public float GetDamage()
	{
		return tbWeapon.GetDamage(level);
	}

	IEnumerator CoFireNormal()
	{
		while (true)
		{
			// 처음 만들어진 위치로부터 target포지션으로 간다.
			transform.position = Vector3.MoveTowards(transform.position, target, Time.deltaTime * 10f);

			// 타겟 방향 각도를 구해서 회전시키기
			Vector3 diff = target - transform.position;
			diff.Normalize();
			// The sprite is taken to point along +Y, hence the -90 offset: a target straight above
			// gives diff (0,1), atan2 = 90 degrees, so the rotation is 0.
			float rot_z = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
			Quaternion rot = Quaternion.Euler(0f, 0f, rot_z - 90f);

			transform.rotation = rot;

			// 가드레인을 벗어나면 삭제
			if (transform.position.y >= DataObject.GUARD_TOP
			|| transform.position.y <= DataObject.GUARD_BUTTOM
			|| transform.position.x >= DataObject.GUARD_RIGHT
			|| transform.position.x <= DataObject.GUARD_LEFT)
			{
				break;
			}

			// Each step's distance is Time.deltaTime times 10, so speed is 10 units per second
			// whatever the frame rate.
			yield return new WaitForEndOfFrame();
		}
        // Only reached through the boundary check above.
        Destroy(gameObject);
    }

	IEnumerator CoFireB()
	{
		// Same path as CoFireNormal but at 9 units per second, and the rotation is never changed.
		while (true)
		{
			// 처음 만들어진 위치로부터 target포지션으로 간다.
			transform.position = Vector3.MoveTowards(transform.position, target, Time.deltaTime * 9f);

			// 가드레인을 벗어나면 삭제
			if (transform.position.y >= DataObject.GUARD_TOP
				|| transform.position.y <= DataObject.GUARD_BUTTOM
				|| transform.position.x >= DataObject.GUARD_RIGHT
				|| transform.position.x <= DataObject.GUARD_LEFT)
			{
				break;
			}

			yield return new WaitForEndOfFrame();
		}
		Destroy(gameObject);
	}

	IEnumerator CoFireU()
	{
		// chkTime is never updated, so for the first 0.1 seconds the projectile flies toward
		// target, and after that it scans for enemies on every frame.
		float chkTime = Time.time;
		while (true)
		{
			// Reset every frame, so no lock persists: when no enemy is found this frame, movement
			// falls back to target.
			float distance = 99999f;
			Transform nearest = null;
			if (Time.time - chkTime > 0.1f)
			{
				// Picks the closest collider tagged Enemy within radius 2; the 99999 start value
				// is beaten by any hit.
				Collider2D[] arr = Physics2D.OverlapCircleAll(transform.position, 2f);
				for (int i = 0; i < arr.Length; ++i)
				{
					if (arr[i].tag == "Enemy")
					{
						float cur_distance = Vector3.Distance(arr[i].transform.position, transform.position);
						if (cur_distance < distance)
						{
							distance = cur_distance;
							nearest = arr[i].transform;
						}
					}
				}
			}
			if (nearest != null)
			{
				transform.position = Vector3.MoveTowards(transform.position, nearest.position, Time.deltaTime * 10f);
			}
			else
			{
				// 처음 만들어진 위치로부터 target포지션으로 간다.
				transform.position = Vector3.MoveTowards(transform.position, target, Time.deltaTime * 10f);
			}

			// 타겟 방향 각도를 구해서 회전시키기
			Vector3 diff = (nearest != null ? nearest.position : target) - transform.position;
			diff.Normalize();
			float rot_z = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
			Quaternion rot = Quaternion.Euler(0f, 0f, rot_z - 90f);

			// Turns gradually toward the heading rather than snapping, unlike the other
			// coroutines.
			transform.rotation = Quaternion.Slerp(transform.rotation, rot, Time.deltaTime * 15f);

			// 가드레인을 벗어나면 삭제
			if (transform.position.y >= DataObject.GUARD_TOP
				|| transform.position.y <= DataObject.GUARD_BUTTOM
				|| transform.position.x >= DataObject.GUARD_RIGHT
				|| transform.position.x <= DataObject.GUARD_LEFT)
			{
				break;
			}

			yield return new WaitForEndOfFrame();
		}
		Destroy(gameObject);
	}

	IEnumerator CoFireA()
	{
		// Besides moving like CoFireNormal, the scale grows by 1 per second on each axis, so after
		// 2 seconds a scale of 1 becomes 3.
		while (true)
		{
			// 처음 만들어진 위치로부터 target포지션으로 간다.
			transform.localScale += Vector3.one * Time.deltaTime;
			transform.position = Vector3.MoveTowards(transform.position, target, Time.deltaTime * 10f);

			// 타겟 방향 각도를 구해서 회전시키기
			Vector3 diff = target - transform.position;
			diff.Normalize();
			float rot_z = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
			Quaternion rot = Quaternion.Euler(0f, 0f, rot_z - 90f);

			transform.rotation = rot;

			// 가드레인을 벗어나면 삭제
			if (transform.position.y >= DataObject.GUARD_TOP
				|| transform.position.y <= DataObject.GUARD_BUTTOM
				|| transform.position.x >= DataObject.GUARD_RIGHT
				|| transform.position.x <= DataObject.GUARD_LEFT)
			{
				break;
			}

			yield return new WaitForEndOfFrame();
		}
		Destroy(gameObject);
	}

	void PlayerDead(MyEventData param)
	{
		// Stops movement first so the TYPE_L projectile, which is kept, stays where it is.
		StopAllCoroutines();

		// 울프팩은 이후에도 화면에 계속 남아있는다.
		if (tbWeapon.type != TBWeapon.TYPE_L)
			Destroy(gameObject);
	}
}
