/*
 * Hosts the built-in mini games and reacts to EventManager events. PLAY_GAME saves world gravity,
 * sets it to -9.8, closes liquid triggers and creates the prefab for the game id. START_GAME_PHASE
 * then calls startGame, which starts the game component and closes the destroyers. REPLAY_GAME and
 * EXIT_GAME tear the instance down and reopen the destroyers; a replay rebuilds it a second later
 * with the saved playType. Exit loads the menu (id 10) in the extra-game scene, or else restores
 * gravity and triggers and shows the game boy. GAME_WIN_OVER shows the win, fail or per-player
 * overlays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UIFrameWork;
using FrameWork;
using Game;

public class FCGameView : BaseEntity
{
    /// <summary>
    /// Clicked open on a win unless the game was launched from the game boy.
    /// </summary>
    public GateEvent activeGate;

    GameObject fcGame;
    int curGameID;

    GameObject objWin;
    GameObject objFail;

    GameObject player01_win;
    GameObject player02_win;

    /// <summary>
    /// Destroyers stay closed while a game runs and are reopened whenever the game instance is torn
    /// down.
    /// </summary>
    Destroyer objDestroy;
    Destroyer objDestroy2;
	Destroyer objDestroy4;

	/// <summary>
	/// Makes startGame call reStartGame(playType) instead of startGame.
	/// </summary>
	bool isReplay = false;
    
    PlayType playType;

	FcGameBase fcgameBase;
	public TriggerEvent tetrisTriggerEvent;

	/// <summary>
	/// World gravity saved on PLAY_GAME and restored when leaving outside the extra-game scene.
	/// </summary>
	public Vector3 curGravity;

	/// <summary>
	/// True when PLAY_GAME carried more than one parameter; it decides what a win triggers.
	/// </summary>
	bool fromGameBoy;

    public FCGameView()
    { }

    /// <summary>
    /// Finds overlay and destroyer children by path and starts with the overlays hidden and the
    /// destroyers closed.
    /// </summary>
    void Awake()
    {
        objWin = this.gameObject.F("youwin");

        if (objWin)
        {
            objWin.SetActive(false);
        }

        objFail = this.gameObject.F("gameover");

        if (objFail) 
        {
            objFail.SetActive(false);
        }

        player01_win = this.gameObject.F("mutilGame/player1_win");

        if (player01_win)
        {
            player01_win.SetActive(false);
        }

        player02_win = this.gameObject.F("mutilGame/player2_win");

        if (player02_win) 
        {
            player02_win.SetActive(false);
        }

        objDestroy = this.gameObject.F<Destroyer>("Destroyer");

        if (objDestroy)
        {
            objDestroy.isOpen = false;
        }

        objDestroy2 = this.gameObject.F<Destroyer>("Destroyer2");

        if (objDestroy2)
        {
            objDestroy2.isOpen = false;
        }

		objDestroy4 = this.gameObject.F<Destroyer>("Destroyer4");
		
		if (objDestroy4)
		{
			objDestroy4.isOpen = false;
		}



    }

    #region EventHandler

    /// <summary>
    /// Events this entity is registered for; a new list is built on each read.
    /// </summary>
    public override List<int> EventList
    {
        get
        {
            List<int> list = new List<int>();

            list.Add(EventKey.PLAY_GAME);
            list.Add(EventKey.REPLAY_GAME);
            list.Add(EventKey.EXIT_GAME);
            list.Add(EventKey.START_GAME_PHASE);
            list.Add(EventKey.PLAYER_GAMEOVER);
            list.Add(EventKey.GAME_WIN_OVER);
            

            return list;
        }
    }

    public override void handleEvent(int eventID,params object[] paramList)
    {
        if (eventID == EventKey.PLAY_GAME)
        {
			// Only the parameter count matters here; paramList[0] is the game id used by playGame.
			if (paramList.Length > 1)
			{
				fromGameBoy = true;
			}
			else
			{
				fromGameBoy = false;
			}

			// Gravity is saved before it is overwritten, so EXIT_GAME can restore it.
			curGravity = LiquidManager.instance.LpMan.getWorldGravity();
			LiquidManager.instance.LpMan.SetWorldGravity(new Vector2(0f, -9.8f));
			LiquidManager.instance.CloseAllTrigger();
            if (fcGame != null)
            {
                // Liquid fixtures are removed before the GameObject is destroyed.
                LPShapeTools.DestroyLPFixture(fcGame);
                GameObject.Destroy(fcGame);
            }
            isReplay = false;
            playGame(paramList);
        }
        else if (eventID == EventKey.REPLAY_GAME)
        {
            if (objDestroy)
            {
                objDestroy.isOpen = true;
            }

            if (objDestroy2)
            {
                objDestroy2.isOpen = true;
            }

			if (objDestroy4)
			{
				objDestroy4.isOpen = true;
			}

            objWin.SetActive(false);
            objFail.SetActive(false);

			// playType is read before destruction because fcgameBase is a component on fcGame.
			if (fcGame != null)
			{
				if (fcgameBase)
					playType = fcgameBase.curPlayType;
				LPShapeTools.DestroyLPFixture(fcGame);
				GameObject.Destroy(fcGame);
			}
            

            EventManager.dispatchEvent(EventKey.DESTROY_TIPS);
            // isReplay is set before the coroutine, so the later startGame restarts with the saved
            // playType.
            isReplay = true;
            StartCoroutine(replayGame(paramList));


        }
        else if (eventID == EventKey.START_GAME_PHASE)
        {
            startGame();
        }
        else if (eventID == EventKey.EXIT_GAME)
        {
            // Inside the extra-game scene, exiting returns to the menu prefab (id 10), started 0.1
            // s later, and gravity stays at -9.8.
            if(DWSceneManager.Instance.isExtraGameScene)
            {

				LiquidManager.instance.LpMan.SetWorldGravity(new Vector2(0f, -9.8f));
                if (fcGame != null)
				{
					LPShapeTools.DestroyLPFixture(fcGame);
					GameObject.Destroy(fcGame);
				}

				objWin.SetActive(false);
				objFail.SetActive(false);

				if (objDestroy)
				{
					objDestroy.isOpen = true;
				}

				if (objDestroy2)
				{
					objDestroy2.isOpen = true;
				}

				if (objDestroy4)
				{
					objDestroy4.isOpen = true;
				}

				playGame(10);
				Invoke("startGame",0.1f);
                
            }
            else
            {

				// Outside it, the saved gravity comes back, the local window ID is cleared and the
				// liquid triggers reopen before the game boy is shown.
				LiquidManager.instance.LpMan.SetWorldGravity(curGravity);
				ViewManager.GetInstance().localWindowID = UIFrameWork.WindowID.WindowID_Invaild;
                // Destroy FC game window.
                LPShapeTools.DestroyLPFixture(fcGame);
				LiquidManager.instance.openAllTrigger();
                GameObject.Destroy(fcGame);

                EventManager.dispatchEvent(EventKey.SHOW_GAMEBOY);

                objWin.SetActive(false);
                objFail.SetActive(false);

                if (objDestroy)
                {
                    objDestroy.isOpen = true;
                }

                if (objDestroy2)
                {
                    objDestroy2.isOpen = true;
                }

				if (objDestroy4)
				{
					objDestroy4.isOpen = true;
				}
                
				fromGameBoy = false;
            }
        }
        else if (eventID == EventKey.GAME_WIN_OVER)
        { 
            // paramList[0] is the win flag; on a loss, an optional TetrisPlayer picks the overlay.
            bool result = (bool)paramList[0];
          
            if (result)
            {
                objWin.SetActive(true);

                objFail.SetActive(false);

				// A game boy launch opens the Tetris trigger after a delay; otherwise activeGate
				// is clicked open.
				if (fromGameBoy)
					StartCoroutine(onTriggerEvent());

				if (activeGate && !fromGameBoy)
					activeGate.activeClick(true);

            }
            else              
            {
                if(paramList.Length > 1)
                {
					
					if (fcgameBase)
						fcgameBase.isGameOver = true;
                    TetrisPlayer player = (TetrisPlayer)paramList[1];

                    // SINGLE shows the fail overlay; PLAYER02 shows player1_win, and any other
                    // value shows player2_win.
                    if (player.playType == PlayType.SINGLE)
                    {
                        objWin.SetActive(false);
                        objFail.SetActive(true);
                    }
                    else if(player.playType == PlayType.PLAYER02)
                    {
                        player01_win.SetActive(true);
                    }
                    else
                    {
                        player02_win.SetActive(true);
                    }

                    
                }
                else
                {
                    objWin.SetActive(false);
                    objFail.SetActive(true);
                }
            }
        }
		else if (eventID == EventKey.PLAYER_GAMEOVER)
		{
			// Only Tetris (id 6) responds, by forcing GameOver(true) on its game component.
			if (fcGame != null && curGameID == 6)
			{
				fcgameBase.GameOver(true);
			}

		}
    }

	IEnumerator onTriggerEvent()
	{
		// Waits 3 s so the win overlay is visible before the trigger opens.
		yield return new WaitForSeconds(3f);

		if (curGameID == 6)
		{
			if (tetrisTriggerEvent)
				tetrisTriggerEvent.triggerOpen();
		}
	}

    public IEnumerator replayGame(params object[] paramList)
    {
        // The old instance was destroyed in the same frame; the rebuild waits 1 s, and startGame
        // follows 0.1 s later.
        yield return new WaitForSeconds(1f);

        playGame(paramList);

        Invoke("startGame",0.1f);
    }

    public void playGame(params object[] paramList)
    {
        // Physics bodies are stopped and deactivated before the game prefab is created.
        EventManager.dispatchEvent(EventKey.BODY_STOP_KINEMATIC);
        EventManager.dispatchEvent(EventKey.BODY_ACTIVE,false);

        curGameID = (int)paramList[0];

        // Id-to-prefab map: 6 Tetris, 7 Mariobros, 8 BalloonFight, 9 Twinbee, 10 the game menu.
        if (curGameID == 6)
        {
            fcGame = ResManager.createSingle("Prefab/Tetris");
        }
        else if (curGameID == 7)
        {
            fcGame = ResManager.createSingle("Prefab/Mariobros/mariobros");
        }
        else if (curGameID == 8)
        {
            fcGame = ResManager.createSingle("Prefab/BalloonFight/BalloonFight");
        }
        else if (curGameID == 9)
        {
            fcGame = ResManager.createSingle("Prefab/Twinbee/Twinbee");
        }
        else if (curGameID == 10)
        {
            fcGame = ResManager.createSingle("Prefab/GameMenus/FCGameMenu");
        }

        // Placed under this view at its origin with unit scale.
        fcGame.transform.parent = this.transform;
        fcGame.transform.localPosition = Vector3.zero;
        fcGame.transform.localScale = Vector3.one;


        fcGame.SetActive(true);
        
        ViewManager.GetInstance().localWindowID = UIFrameWork.WindowID.WindowID_FCGame;
        fcGame.SetActive(true);

        if (player01_win)
        {
            player01_win.SetActive(false);
        }

        if (player02_win)
        {
            player02_win.SetActive(false);
        }

        // Liquid fixtures are set up after the instance has been placed.
        LPShapeTools.InitLPFixture(fcGame);
        

    }

    public void startGame()
    {
        if (fcGame != null)
        {
			// A FcGameBase component takes precedence; for id 7 without one, the Mariobros found
			// in the scene is started.
			fcgameBase = fcGame.GetComponent<FcGameBase>();
			if (fcgameBase != null)
            {
                if (isReplay)
                {
					fcgameBase.reStartGame(playType);
                }
                else
                {
					fcgameBase.startGame();
                }
            }
            else if (curGameID == 7)
            {
                ((Mariobros)GameObject.FindObjectOfType(typeof(Mariobros))).startGame();
            }

            if (objDestroy)
            {
                objDestroy.isOpen = false;
            }

            if (objDestroy2)
            {
                objDestroy2.isOpen = false;
            }

			if (objDestroy4)
			{
				objDestroy4.isOpen = false;
			}
        }
    }


    /// <summary>
    /// Depth-first over the whole hierarchy: removes TriggerEvent and Destroyer components and
    /// deletes every LPFixtureBox.
    /// </summary>
    public void destroyLPbox(GameObject obj)
    {
        TriggerEvent triggerEve = obj.GetComponent<TriggerEvent>();
        if (triggerEve)
        {
            GameObject.Destroy(triggerEve);
        }

        Destroyer dest = obj.GetComponent<Destroyer>();
        if (dest)
        {
            GameObject.Destroy(dest);
        }

        LPFixtureBox[] boxs = obj.GetComponents<LPFixtureBox>();
        if (boxs != null)
        {
            foreach (LPFixtureBox box in boxs)
            {
                box.Delete();
            }
        }

        if (obj.transform.childCount > 0)
        {
            for (int i = 0; i < obj.transform.childCount; i++)
            {
                GameObject childObj = obj.transform.GetChild(i).gameObject;
                destroyLPbox(childObj);
            }
        }
    }

    /// <summary>
    /// Depth-first over the hierarchy: clearing Initialised before Initialise re-attaches each
    /// LPBody to LiquidManager's LpMan.
    /// </summary>
    public void initLPbox(GameObject obj)
    {
        LPBody body = obj.GetComponent<LPBody>();

        if (body != null)
        {
            body.Initialised = false;
            body.Initialise(LiquidManager.instance.LpMan);
        }

        if (obj.transform.childCount > 0)
        {
            for (int i = 0; i < obj.transform.childCount; i++)
            {
                GameObject childObj = obj.transform.GetChild(i).gameObject;
                initLPbox(childObj);
            }
        }
    }

    #endregion
}
