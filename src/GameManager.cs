/*
 * Runs the game's screen flow as a state machine over main menu, shop, play and dead screens,
 * driven once per frame from Update. Events registered in Start call ChangeGameFsm, which only
 * records the target state and marks the current one as exiting. On the next frame the current
 * state's handler destroys its UI and switches states, and on the frame after that the new state's
 * ENTER phase builds its UI. The player object is created when play is entered and destroyed on
 * the dead screen or on a reset event. Update also handles a double back-key press to quit.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {

	/// <summary>
	/// Handed to the play UI on every entry to PLAY.
	/// </summary>
	public int m_StartStage = 1;
	CameraControl m_Camera;
	PlayerControl m_Player;

	UIMain m_UiMain;
	UIShop m_UiShop;
	UIPlay m_UiPlay;
	UIDead m_UiDead;

	/// <summary>
	/// Counts entries into PLAY; the dead screen reads it to decide whether to request an
	/// interstitial.
	/// </summary>
	int playcount;
	float BackKeyTime = -2f;

	public enum FSM_STATUS {
		ENTER = 0,
		NORMAL,
		EXIT
	}
	public enum GameFSM {
		MAINMENU = 0,
		SHOPMENU,
		PLAY,
		DEAD
	}
	FSM_STATUS gameFsmStatus;
	GameFSM gamePrevFsm;
	GameFSM gameFsm;
	/// <summary>
	/// Holds the requested state until the current state's EXIT phase copies it into gameFsm.
	/// </summary>
	GameFSM gameNextFsm;

	void OnApplicationFocus(bool hasFocus){
		if(hasFocus){
		}
	}
	void OnApplicationPause(bool pauseStatus){
		if(!pauseStatus){
		}
	}
	void Start () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		playcount = 0;
		m_Camera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraControl>();

		// Starting in ENTER makes the first Update build the main menu UI.
		gameFsm = GameFSM.MAINMENU;
		gameNextFsm = GameFSM.MAINMENU;
		gameFsmStatus = FSM_STATUS.ENTER;

		MyEventManager.Instance.
		StartListening(MyEventManager.MyEventType.MENU_MAIN, MenuMain);
		MyEventManager.Instance.
			StartListening(MyEventManager.MyEventType.MENU_SHOP, MenuShop);
		MyEventManager.Instance.
			StartListening(MyEventManager.MyEventType.MENU_DEAD, MenuDead);
		MyEventManager.Instance.
			StartListening(MyEventManager.MyEventType.PLAY, MenuPlay);
		MyEventManager.Instance.
			StartListening(MyEventManager.MyEventType.PLAYER_RESETTING, PlayerSetting);
	}

	private void MenuMain(MyEventData param) {
		ChangeGameFsm(GameFSM.MAINMENU);
	}
	private void MenuShop(MyEventData param) {
		ChangeGameFsm(GameFSM.SHOPMENU);
	}
	private void MenuPlay(MyEventData param) {
		ChangeGameFsm(GameFSM.PLAY);
	}
	private void MenuDead(MyEventData param) {
		ChangeGameFsm(GameFSM.DEAD);
	}
	private void PlayerSetting(MyEventData param) {
		// The dead screen may have destroyed the player already.
		if (m_Player != null)
			Destroy(m_Player.gameObject);
		m_Player = null;
	}

	public void ChangeGameFsm(GameFSM fsm) {
		// A request for the state already running is dropped, so the same screen is not torn down
		// and rebuilt; if several requests arrive before the next Update, the last one wins.
		if (gameFsm == fsm)
			return;
		gamePrevFsm = gameFsm;
		gameNextFsm = fsm;
		// Nothing is destroyed here; teardown happens in the state handler on the next Update.
		gameFsmStatus = FSM_STATUS.EXIT;
	}

	void Update () {
		// Each handler runs one phase per frame: ENTER builds the screen and moves to NORMAL,
		// NORMAL idles, and EXIT destroys the screen and switches state, so a transition spans two
		// frames.
		switch (gameFsm) {
		case GameFSM.MAINMENU:
			Game_MainMenuFsm ();
			break;
		case GameFSM.SHOPMENU:
			Game_ShopMenuFsm ();
			break;
		case GameFSM.PLAY:
			Game_PlayFsm ();
			break;
		case GameFSM.DEAD:
			Game_DeadFsm ();
			break;
		}

		if(Input.GetKeyDown(KeyCode.Escape)){
			// BackKeyTime starts two seconds before launch, so the first press always shows the
			// toast. Example: first press at 10.0 shows the toast, a press at 11.5 quits, and
			// one at 12.5 shows it again.
			if(BackKeyTime + 2f > Time.time){
				Application.Quit();
			}else{
				GetComponent<ToastMessage>().showToastOnUiThread("Press the back key once more to exit.");
			}
			BackKeyTime = Time.time;
		}
	}

	private void Game_MainMenuFsm() {
		switch (gameFsmStatus) {
		case FSM_STATUS.ENTER:
			{
				GameSoundManager.Instance.PlayMusic (GameSoundManager.GameMusic.bgm_main);
				m_UiMain = NGUITools.AddChild(UIRoot.list[0].gameObject, 
					Resources.Load<GameObject>("UI/UIMain")).GetComponent<UIMain>();

				if(FindObjectOfType<GoogleAdsService>()!=null){
					FindObjectOfType<GoogleAdsService>().RequestBanner();
				}
				// init
				gameFsmStatus = FSM_STATUS.NORMAL;
			}
			break;
		case FSM_STATUS.NORMAL:
			break;
		case FSM_STATUS.EXIT:
			{
				NGUITools.Destroy (m_UiMain.gameObject);
				gameFsmStatus = FSM_STATUS.ENTER;
				// Status is already ENTER, so the new state's setup runs on the next Update, not
				// this one.
				gameFsm = gameNextFsm;
			}
			break;
		}
	}

	private void Game_ShopMenuFsm() {
		switch (gameFsmStatus) {
		case FSM_STATUS.ENTER:
			{
				GameSoundManager.Instance.PlayMusic (GameSoundManager.GameMusic.bgm_main);
				m_UiShop = NGUITools.AddChild(UIRoot.list[0].gameObject,
					Resources.Load<GameObject>("UI/UIShop")).GetComponent<UIShop>();

				// init
				gameFsmStatus = FSM_STATUS.NORMAL;
			}
			break;
		case FSM_STATUS.NORMAL:
			break;
		case FSM_STATUS.EXIT:
			{
				NGUITools.Destroy (m_UiShop.gameObject);
				gameFsmStatus = FSM_STATUS.ENTER;
				gameFsm = gameNextFsm;
			}
			break;
		}
	}

	private void Game_PlayFsm() {
		switch (gameFsmStatus) {
		case FSM_STATUS.ENTER:
			{
				playcount++;
				DataObject.Instance.ClearMagnet();
				m_UiPlay = NGUITools.AddChild(UIRoot.list[0].gameObject,
					Resources.Load<GameObject>("UI/UIPlay")).GetComponent<UIPlay>();
				// The player survives repeated PLAY entries; once the dead screen or a reset
				// clears it, a new one is loaded from the "Player/" prefab of the last body id.
				if (m_Player == null) {
					m_Player = Instantiate (Resources.Load<PlayerControl> ("Player/" + DataObject.Instance.GetTBBody (DataObject.Instance.GetLastBodyId ()).prefab));
					DataObject.Instance.player = m_Player;
				}

				m_UiPlay.SetPlayer (m_Player);
				m_UiPlay.SetStartStage (m_StartStage);
				gameFsmStatus = FSM_STATUS.NORMAL;
			}
			break;
		case FSM_STATUS.NORMAL:
			break;
		case FSM_STATUS.EXIT:
			{
				NGUITools.Destroy (m_UiPlay.gameObject);
				gameFsmStatus = FSM_STATUS.ENTER;
				gameFsm = gameNextFsm;
			}
			break;
		}
	}

	private void Game_DeadFsm() {
		switch (gameFsmStatus) {
		case FSM_STATUS.ENTER:
			{
				GameSoundManager.Instance.PlaySFX (GameSoundManager.GameSound.dead, false);
				// Google AD - 3판에 한번
				if(playcount % 3 == 0){
					if(FindObjectOfType<GoogleAdsService>()!=null){
						FindObjectOfType<GoogleAdsService>().RequestInterstitial();
					}
				}

				m_UiDead = NGUITools.AddChild(
					UIRoot.list[0].gameObject,
					Resources.Load<GameObject>("UI/UIDead")).GetComponent<UIDead>();
				// init
				Destroy (m_Player.gameObject);
				m_Player = null;
				gameFsmStatus = FSM_STATUS.NORMAL;
			}
			break;
		case FSM_STATUS.NORMAL:
			break;
		case FSM_STATUS.EXIT:
			{
				NGUITools.Destroy (m_UiDead.gameObject);
				gameFsmStatus = FSM_STATUS.ENTER;
				gameFsm = gameNextFsm;
			}
			break;
		}
	}
}
