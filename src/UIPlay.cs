/*
 * Runs one play session: it shows the wave banner, spawns each wave's listed bosses alongside an
 * endless stream of random minor enemies, and advances to the next wave once no boss is left.
 * Three coroutines pass control in a loop: DeployBoss starts DeployEnemy and then CheckBoss, and
 * CheckBoss stops DeployEnemy and restarts DeployBoss. Coroutines are started and stopped by name
 * so they can be stopped from other methods. Magnet and guard power-ups each run a 20-second timer
 * coroutine driven by events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPlay : MonoBehaviour
{
	[SerializeField]
	private UIProgressBar hpProgress;
	[SerializeField]
	private UIProgressBar stageProgress;
	[SerializeField]
	private UISprite mMagneticSprite;
	[SerializeField]
	private UISprite mGuardSprite;
	[SerializeField]
	private UISprite mTimeMagnetic;
	[SerializeField]
	private UISprite mTimeGuard;
	[SerializeField]
	private UILabel m_Coin;

	private PlayerControl player;
	private List<TBEnemy> m_CurrEnemy;

	private int nStage = 1;

	/// <summary>
	/// Must be called before Start resumes, because Start reads nStage for the banner and the first
	/// wave list; otherwise play begins at wave 1.
	/// </summary>
	public void SetStartStage(int nStage)
	{
		this.nStage = nStage;
		DataObject.Instance.CurrentState = nStage;
	}

	IEnumerator Start()
	{
		// Each listener added here has a matching StopListening in OnDestroy, so a destroyed
		// screen is never called back.
		MyEventManager.Instance.StartListening(MyEventManager.MyEventType.PLAYER_DEAD, PlayerDead);
		MyEventManager.Instance.StartListening(MyEventManager.MyEventType.USE_MAGNET, UseMagnet);
		MyEventManager.Instance.StartListening(MyEventManager.MyEventType.START_GUARD, StartGuard);
		MyEventManager.Instance.StartListening(MyEventManager.MyEventType.DISP_UPDATE_COIN, UpdateCoin);

		GameSoundManager.Instance.PlayMusic(GameSoundManager.GameMusic.bgm_play);

		DataObject.Instance.ClearMagnet();

		m_Coin.text = "" + DataObject.Instance.coin;
		DataObject.Instance.CurrentGetCoin = 0;
		DataObject.Instance.CurrentScore = 0;

		stageProgress.value = 0;
		GameObject obj = NGUITools.AddChild(UIRoot.list[0].gameObject, Resources.Load<GameObject>("UI/UIStage"));
		UIStage stage = obj.GetComponent<UIStage>();
		stage.SetMessage("Wave " + nStage);

		// The first wave waits 3 seconds while the banner plays.
		yield return new WaitForSeconds(3.0f);
		m_CurrEnemy = DataObject.Instance.GetStage(nStage);
		StartCoroutine("DeployBoss");
	}

	private void Update()
	{
		if (player != null)
		{
			hpProgress.value = player.GetHPProgress();
		}
	}

	private void OnDestroy()
	{
		// Stops spawning and timer coroutines before the handlers are removed, so a timer cannot
		// finish after the screen is gone.
		StopAllCoroutines();
		MyEventManager.Instance.StopListening(MyEventManager.MyEventType.PLAYER_DEAD, PlayerDead);
		MyEventManager.Instance.StopListening(MyEventManager.MyEventType.USE_MAGNET, UseMagnet);
		MyEventManager.Instance.StopListening(MyEventManager.MyEventType.START_GUARD, StartGuard);
		MyEventManager.Instance.StopListening(MyEventManager.MyEventType.DISP_UPDATE_COIN, UpdateCoin);
	}

	private void UpdateCoin(MyEventData param)
	{
		m_Coin.text = "" + DataObject.Instance.coin;
	}

	private void PlayerDead(MyEventData param)
	{
		// Stopping all coroutines ends spawning and boss checks at once; the dead menu is then
		// shown through an event.
		StopAllCoroutines();
		MyEventManager.Instance.TriggerEvent(MyEventManager.MyEventType.MENU_DEAD, new MyEventData());
	}

	private void UseMagnet(MyEventData param)
	{
		// Restarting on each pickup resets the 20-second timer; the stopped run never reaches
		// ClearMagnet, and the new run calls UseMagnet again.
		StopCoroutine("CoMagnet");
		StartCoroutine("CoMagnet");
	}

	private void StartGuard(MyEventData param)
	{
		StopCoroutine("CoGuard");
		StartCoroutine("CoGuard");
	}

	IEnumerator CoMagnet()
	{
		DataObject.Instance.UseMagnet();

		float stTime = Time.time;
		while (true)
		{
			yield return new WaitForEndOfFrame();
			// The fill grows from 0 to 1 over 20 seconds, for example 5 seconds in gives 0.25.
			mTimeMagnetic.fillAmount = (Time.time - stTime) / 20.0f;
			if (Time.time - stTime >= 20.0f)
			{
				break;
			}
		}

		DataObject.Instance.ClearMagnet();
	}

	IEnumerator CoGuard()
	{
		DataObject.Instance.guard = true;

		float stTime = Time.time;
		while (true)
		{
			yield return new WaitForEndOfFrame();
			mTimeGuard.fillAmount = (Time.time - stTime) / 20.0f;
			if (Time.time - stTime >= 20.0f)
			{
				break;
			}
		}

		DataObject.Instance.guard = false;

		// Listeners learn that the guard has ended only through this event, after the flag is
		// already false.
		MyEventManager.Instance.TriggerEvent(MyEventManager.MyEventType.STOP_GUARD, new MyEventData());
	}

	public void SetPlayer(PlayerControl player)
	{
		this.player = player;
	}

	IEnumerator DeployEnemy()
	{
		string[] prefabs = { "E_Dozen", "E_MosquitoSmall", "E_Pyramid", "E_Top" };
		// Example: at wave 3, n = 25 and f = 1.0 - 0.2 = 0.8 seconds between spawns; from wave 9
		// on, f would fall below 0.3 and is held at 0.3.
		int n = 10 + (5 * nStage);
		float f = 1.0f - ((nStage - 1) / 10.0f);
		if (f < 0.3f)
		{
			f = 0.3f;
		}

		// Every minor enemy of the wave shares this one data object.
		TBEnemy data = new TBEnemy(0, f, null, n, n, 1.0f, MoveOnPathScript.EnemyMoveType.MOVE_NO_PATH);
		// This loop never ends by itself; CheckBoss or PlayerDead stops it.
		while (true)
		{
			yield return new WaitForSeconds(f);

			var prefab = Resources.Load<Enemy>("Enemy/" + prefabs[Random.Range(0, prefabs.Length)]);
			Enemy enemy = Instantiate(prefab);
			enemy.SetBoss(false);
			enemy.SetPlayer(player);
			enemy.SetData(data);
			enemy.GetComponent<MoveOnPathScript>().SetPlayer(player);
			enemy.GetComponent<MoveOnPathScript>().SetTBEnemy(data);
		}
	}

	IEnumerator DeployBoss()
	{
		// Minor enemies start at the same time as the first boss delay.
		StartCoroutine("DeployEnemy");

		StopCoroutine("CheckBoss");
		for (int i = 0; i < m_CurrEnemy.Count; i++)
		{
			// Each delay counts from the previous spawn, so the delays add up: delays of 1, 2 and
			// 3 seconds place bosses at 1, 3 and 6 seconds.
			yield return new WaitForSeconds(m_CurrEnemy[i].delay);

			var prefab = Resources.Load<Enemy>("Enemy/" + m_CurrEnemy[i].prefab);
			Enemy enemy = Instantiate(prefab);
			enemy.SetBoss(true);
			enemy.SetPlayer(player);
			enemy.SetData(m_CurrEnemy[i]);
			enemy.GetComponent<MoveOnPathScript>().SetPlayer(player);
			enemy.GetComponent<MoveOnPathScript>().SetTBEnemy(m_CurrEnemy[i]);
		}
		m_CurrEnemy.Clear();
		// The check starts only after every boss of the wave has spawned, so a wave cannot clear
		// while bosses are still waiting to spawn.
		StartCoroutine("CheckBoss");
	}

	IEnumerator CheckBoss()
	{
		while (true)
		{
			yield return new WaitForSeconds(1.0f);

			Enemy[] enemys = FindObjectsOfType<Enemy>();
			int nBossCount = 0;
			for (int i = 0; i < enemys.Length; i++)
			{
				if (enemys[i].IsBoss())
				{
					nBossCount++;
				}
			}

			// A wave clears when no live Enemy reports IsBoss.
			if (enemys == null || enemys.Length == 0 || nBossCount == 0)
			{
				MyEventManager.Instance.TriggerEvent(MyEventManager.MyEventType.STAGE_CLEAR, new MyEventData());

				nStage++;
				DataObject.Instance.CurrentState = nStage;
				m_CurrEnemy = DataObject.Instance.GetStage(nStage);
				// An empty list from GetStage means the last wave has passed, so play wraps back
				// to wave 1.
				if (m_CurrEnemy.Count == 0)
				{
					nStage = 1;
					DataObject.Instance.CurrentState = nStage;
					m_CurrEnemy = DataObject.Instance.GetStage(nStage);
				}
				break;
			}
		}

		StopCoroutine("DeployEnemy");

		DataObject.Instance.CurrentScore += 1000;
		// Example: with MaxStage 10, reaching wave 4 sets the bar to 0.4.
		stageProgress.value = (float)nStage / DataObject.Instance.MaxStage;
		GameObject obj = NGUITools.AddChild(UIRoot.list[0].gameObject, Resources.Load<GameObject>("UI/UIStage"));
		UIStage stage = obj.GetComponent<UIStage>();
		stage.SetMessage("Wave " + nStage);

		yield return new WaitForSeconds(3.0f);
		StartCoroutine("DeployBoss");
	}
}
