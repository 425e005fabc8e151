/*
 * Holds the game's shared constants and the scene-wide bootstrap component. BootStrap forwards
 * Unity's frame and lifecycle messages to optional callback hooks, registers the event controllers
 * at start-up, and on each scene load clears its cached audio and object lookups, resets the
 * cursor and reapplies volume. Audio lists are found lazily by scanning the scene, so after
 * initOther drops them the next access picks up the new scene's objects. Volume is set twice per
 * load: first from the soundVolume field, then one frame later from GConfig's 0 to 100 settings.
 */
using System;
using Framework;
using FrameWork;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// Item ids, collection ids, animation names and resource paths shared across the game; the
	/// collection ids sit in their own 600 range, apart from the item ids.
	/// </summary>
	public class Constant
	{
		public const float EPSINON = 1E-06f;

		public const int ITEM_TIP_BASE = 500;

		public const int ITEM_FLOWER = 2;

		public const int ITEM_COIN_ID = 4;

		public const int ITEM_THUMBTACK = 5;

		public const int ITEM_COIN_HOOK = 3;

		public const int ITEM_TETRIS_GAME = 6;

		public const int ITEM_MARIOBROS_GAME = 7;

		public const int ITEM_BALLOONFIGHT_GAME = 8;

		public const int ITEM_TWINBEE_GAME = 9;

		public const int ITEM_FC_GAME_MENU = 10;

		public const int ITEM_GRAVITY_SCALE = 11;

		public const int ITEM_FINGERPRINT = 12;

		public const int ITEM_HAMMER = 13;

		public const int ITEM_1STAR_DRAGONBALL = 52;

		public const int ITEM_4STAR_DRAGONBALL = 51;

		public const int ITEM_DIARY_1 = 53;

		public const int ITEM_DIARY_2 = 54;

		public const int ITEM_DIARY_3 = 55;
		public const int ITEM_BLOG = 56;

		public const int ITEM_CHANGECOLOR = 14;

		public const int TOPUI_INDEX = 1000;

		public const int COLLECTION_1STAR_DRAGONBALL = 600;

		public const int COLLECTION_4STAR_DRAGONBALL = 601;

		public const int COLLECTION_BLOG = 602;

		public const int COLLECTION_DIARY_1 = 603;

		public const int COLLECTION_DIARY_2 = 604;

		public const int COLLECTION_DIARY_3 = 605;
		public const string OPEN_ANIM = "open";

		public const string CLOSE_ANIM = "close";

		public const string RESUME_PORAL = "resume_poral";

		public const string RESUME_MAIN = "resume_main";

		public const string OPEN_EFFECT = "Effect/sign_open";

		public const string CLOSE_EFFECT = "Effect/sign_close";

		public const string PUMP_OPEN_EFFECT = "Effect/sign_reset";

		public const string PUMP_CLOSE_EFFECT = "Effect/sign_reseting";

		/// <summary>
		/// EMIT_OPEN_EFFECT and EMIT_CLOSE_EFFECT resolve to the same paths as OPEN_EFFECT and
		/// CLOSE_EFFECT.
		/// </summary>
		public const string EMIT_OPEN_EFFECT = "Effect/sign_open";

		public const string EMIT_CLOSE_EFFECT = "Effect/sign_close";

		public const string PORAL_CLOSE_EFFECT = "Effect/portal_close";

		public const string PORAL_A_EFFECT = "Effect/portal_open_01";

		public const string PORAL_B_EFFECT = "Effect/portal_open_02";

		public const string BOX_LIQUID = "liquid";
		public const string DESTORY_TAG = "Destoryer";
		public const string MIX_COLOR = "MixColor";
		public const string SPRITE_DEFAULT = "Sprites-Default";
		public const string TETRIS_PROFAB = "Prefab/Tetris";

		public const string MARIOBROS_PROFAB = "Prefab/Mariobros/mariobros";

		public const string BALLOONFIGHT_PREFAB = "Prefab/BalloonFight/BalloonFight";

		public const string TWINBEE_PREFAB = "Prefab/Twinbee/Twinbee";

		public const string FC_GAME_MENU_PREFAB = "Prefab/GameMenus/FCGameMenu";

		public const string UI_LOADING = "Prefab/UI/LoadingUI";

		public const string UI_MEASAGEBOX = "Prefab/UI/MessageUI";
	}

	public class BootStrap : ABootStrap
	{
		/// <summary>
		/// Gives this game's names to framework event ids, so a member cast to int can be
		/// dispatched or listened for as the matching EventID.
		/// </summary>
		public enum BOOTSTPAPEVENT
		{
			PLAY_EXTRA_GAME = EventID.EV_PLAY_GAME,
			BOOTSTRAP_RESTART = EventID.EV_REPLAY_GAME,
			BOOTSTRAP_OUTPUTMODE = EventID.EV_END_GAME,
			BOOTSTRAP_CONTINUE = EventID.EV_CAMER_RESUME
		}

		/// <summary>
		/// Signature of the hook fields below; each hook is invoked from its matching Unity message
		/// only when something is assigned.
		/// </summary>
		public delegate void LifeCircleCallback();

		public float portalSpeed = 3f;

		public float showBgTime = 3f;

		public float triggerTime = 2f;

		public float pumpStrength = 3f;

		public float soundVolume = 1f;

		public float tipAutoHideTime = 10f;

		public LifeCircleCallback onUpdate;

		public LifeCircleCallback onFixedUpdate;

		public LifeCircleCallback onLatedUpdate;

		public LifeCircleCallback onGUI;

		public LifeCircleCallback onDestroy;

		public LifeCircleCallback onApplicationQuit;

		public LifeCircleCallback OnSenceWasLoaded;

		public LifeCircleCallback OnAfterFrameCall;

		public Text version;


		public bool onActionMode;
		/// <summary>
		/// Filled lazily by otherBgm and set back to null by initOther on each scene load.
		/// </summary>
		[HideInInspector]
		public List<AudioSource> _otherBgm;
		public SoundEvent liquidSound;
		public SoundEvent clickSound;

		public SoundEvent menuClickSound;

		public SoundEvent menuEnterGameSound;

		public SoundEvent menuMouseOverSound;

		public SoundEvent pickSound;

		public SoundEvent placeSound;

		public SoundEvent placeWrongSound;

		public SoundEvent terisRotateSound;

		public SoundEvent terisDropSound;

		public SoundEvent terisMoveSound;
		public SoundEvent terisWinSound;
		public SoundEvent terisLoseSound;
		public SoundEvent terisClearSound;

		public SoundEvent bicycleSound;

		public SoundEvent ringGameWaterSound;

		public SoundEvent balloonFlySound;

		public SoundEvent balloonExplodeSound;

		public SoundEvent balloonWrongColorSound;

		public SoundEvent balloonCompleteSound;
		public SoundEvent balloonWinSound;
		public SoundEvent balloonLoseSound;

		public SoundEvent twinbeeShotSound;

		public SoundEvent twinbeeShotBellSound;

		public SoundEvent twinbeeGetBellSound;

		public SoundEvent twinbeeCloudShotSound;
		public SoundEvent twinbeeWinSound;
		public SoundEvent twinbeeLoseSound;

		public SoundEvent marioSlimeSound;

		public SoundEvent marioJellySound;

		public SoundEvent marioBombSound;
		public SoundEvent marioWinSound;
		public SoundEvent marioLoseSound;

		public SoundEvent ringGameWinSound;

		public SoundEvent liquidTurnRedSound;

		public SoundEvent pcEventSnap;

		public SoundEvent tvEventSnap;

		public SoundEvent gameEventSnap;

		/// <summary>
		/// Snapshot now playing; playSnapEvent stops it before switching, and initOther sets it to
		/// null on scene load.
		/// </summary>
		private SoundEvent currEventSnap;

		[HideInInspector]
		public List<FMODUnity.StudioEventEmitter> _bgMusic;

		private LPManager _lpManager;

		private CameraView _cameraView;

		/// <summary>
		/// Cleared on every scene load in OnLevelWasLoaded.
		/// </summary>
		public bool inReloading;

		/// <summary>
		/// Every AudioSource in the loaded scene, gathered on first access after a reset;
		/// changeSoundVolume sets all of them to the sound volume.
		/// </summary>
		public List<AudioSource> otherBgm
		{
			get
			{
				if(_otherBgm == null)
				{
					_otherBgm = new List<AudioSource>();
					AudioSource[] audioSources = FindObjectsOfType<AudioSource>();
					for (int i = 0; i < audioSources.Length; i++)
					{
						_otherBgm.Add(audioSources[i]);
					}
				}
				return _otherBgm;
			}
		}

		/// <summary>
		/// FMOD emitters taken from objects tagged Sound, found on first access after initOther
		/// clears the cache; DelayTimeCall sets their volume from the music setting.
		/// </summary>
		public List<FMODUnity.StudioEventEmitter> bgMusic
		{
			get
			{
				if (_bgMusic == null)
				{
					Debug.Log("_bgMusic is null");
					_bgMusic = new List<FMODUnity.StudioEventEmitter>(); 
					GameObject[] bgMusicObjs = GameObject.FindGameObjectsWithTag("Sound");
					for (int i = 0; i < bgMusicObjs.Length; i++)
					{
						_bgMusic.Add(bgMusicObjs[i].GetComponent<FMODUnity.StudioEventEmitter>());
					}
				}
				return _bgMusic;
			}
		}

		/// <summary>
		/// Runs one frame after the scene load. It overrides the soundVolume set in
		/// OnLevelWasLoaded with config values stored as 0–100 and scaled to 0–1, so 80 becomes
		/// 0.8.
		/// </summary>
		private IEnumerator DelayTimeCall()
		{
			yield return null;
			changeSoundVolume(Singleton<GConfig>.Instance.soundVolume / 100f);
			if (bgMusic != null)
			{
				for (int i = 0; i < bgMusic.Count; i++)
				{
					bgMusic[i].SetVolume(Singleton<GConfig>.Instance.musicVolume / 100f);
				}
			}
			// The logo scene gets no snapshot; every other scene starts the PC snapshot, type 0.
			if (!Singleton<DWSceneManager>.Instance.isLogoScene)
			{
				playSnapEvent(0);
			}
			if(OnAfterFrameCall != null)
            {
				OnAfterFrameCall();
            }
		}

		protected override void Update()
		{
			// The framework's own update runs first, then any subscribed hook.
			base.Update();
			onUpdate?.Invoke();
		}

		protected override void FixedUpdate()
		{
			base.FixedUpdate();
			onFixedUpdate?.Invoke();
		}

		private void LateUpdate() { onLatedUpdate?.Invoke(); }

		private void OnGUI() { onGUI?.Invoke(); }

		private void OnDestroy() { onDestroy?.Invoke(); }

		private void OnApplicationQuit() { onApplicationQuit?.Invoke(); }

		/// <summary>
		/// Runs after each scene load. initOther comes first, so the cursor, audio lookups and
		/// Destoryer colliders are rebuilt for the new scene before the hooks and the delayed
		/// volume pass run.
		/// </summary>
		private void OnLevelWasLoaded(int level)
		{
			Debug.Log("OnLevelWasLoaded");
			initOther();
			changeFont();
			setCursor(false);
			GetInstance<BootStrap>().inReloading = false;
			// Event 105 carries false on the logo scene and true on every other scene.
			if (Singleton<DWSceneManager>.Instance.isLogoScene)
			{
				EventManager.dispatchEvent(105, false);
			}
			else
			{
				EventManager.dispatchEvent(105, true);
			}
			FilterService.instance.init();
			EventManager.getController<ItemController>().takingItem = false;
			// Applies the field value to the new scene's sources at once; DelayTimeCall replaces
			// it with the configured value a frame later.
			changeSoundVolume(soundVolume);
			if (OnSenceWasLoaded != null)
            {
				OnSenceWasLoaded();
			}
			StartCoroutine(DelayTimeCall());
		}

		/// <summary>
		/// Registers the four controllers, links PLAY_EXTRA_GAME to the start phase, then
		/// initialises the scene manager, click sound, scene lookups and GConfig in that order.
		/// </summary>
		protected override void registerController()
		{
			EventManager.registerController(new TriggerController());
			EventManager.registerController(new CameraController());
			EventManager.registerController(new ItemController());
			EventManager.registerController(new TestController());
			// The FC host builds the game on PLAY_EXTRA_GAME (its PLAY_GAME); the start phase follows.
			EventManager.addAction((int)BOOTSTPAPEVENT.PLAY_EXTRA_GAME, id => EventManager.dispatchEvent(EventKey.START_GAME_PHASE));
			Singleton<DWSceneManager>.Instance.initManager();
			clickSound.init();
			initOther();
			Singleton<GConfig>.Instance.init();
			// Unity's bool conversion makes this false for an unassigned or destroyed Text, so no
			// version is created then.
			if (version)
			{
				Framework.Version.CreateVersion(version.text);
			}
		}

		/// <summary>
		/// Of the SoundEvent fields, only liquid, click, pick, place, placeWrong and ringGameWater
		/// follow this value; the other game sounds keep their own volume, and unassigned ones are
		/// skipped. Reading otherBgm here rescans the scene if initOther has just cleared it.
		/// </summary>
		public void changeSoundVolume(float val)
		{
			soundVolume = val;
			if (liquidSound != null)
			{
				liquidSound.setVolume(val);
			}
			if (clickSound != null)
			{
				clickSound.setVolume(val);
			}
			if (pickSound != null)
			{
				pickSound.setVolume(val);
			}
			if (placeSound != null)
			{
				placeSound.setVolume(val);
			}
			if (placeWrongSound != null)
			{
				placeWrongSound.setVolume(val);
			}
			if (ringGameWaterSound != null)
			{
				ringGameWaterSound.setVolume(val);
			}
			if (otherBgm != null)
			{
				for (int i = 0; i < otherBgm.Count; i++)
				{
					otherBgm[i].volume = val;
				}
			}
		}

		protected override void loadConfig()
		{
		}

		protected override void initDB()
		{
		}

		/// <summary>
		/// Drops the cached per-scene lookups so the next access rescans, resets the cursor, and
		/// prepares every Destoryer-tagged object for trigger contacts.
		/// </summary>
		private void initOther()
		{
			_lpManager = FindObjectOfType<LPManager>();
			_bgMusic = null;
			_otherBgm = null;
			currEventSnap = null;
			setCursor(false);
			GameObject[] destroyObjs = GameObject.FindGameObjectsWithTag(Constant.DESTORY_TAG);
			foreach (var destroyObj in destroyObjs)
			{
				BoxCollider2D collider = destroyObj.addCmpt<BoxCollider2D>();
				collider.isTrigger = true;
				// A 2D trigger reports contacts only when one side has a Rigidbody2D; a kinematic
				// body gives that without physics moving the object.
				Rigidbody2D rigidbody = destroyObj.addCmpt<Rigidbody2D>();
				rigidbody.isKinematic = true;
			}
		}

		protected override void loadResource()
		{
			// Whatever F returns for ErrorMsg, null included, is stored on UIManager; the object
			// is hidden only when found.
			GameObject errorMsg = this.F("ErrorMsg");
			UIManager.instance.ErrorMsg = errorMsg;
			if (errorMsg != null)
			{
				errorMsg.SetActive(value: false);
			}
		}

		/// <summary>
		/// Switches the FMOD snapshot: 0 is PC, 1 TV, 2 game. Any other value keeps the previous
		/// snapshot, which is then stopped and played again.
		/// </summary>
		public void playSnapEvent(int snapType)
		{
			if(currEventSnap != null)
			{
				currEventSnap.stop();
			}
			switch (snapType)
			{
				case 0:
					currEventSnap = pcEventSnap;
					break;

				case 1:
					currEventSnap = tvEventSnap;
					break;
				case 2:
					currEventSnap = gameEventSnap;
					break;
			}
			if (currEventSnap != null)
			{
				currEventSnap.play();
			}
		}

		/// <summary>
		/// With useItem, the given texture, or the camera's default item cursor when none is given,
		/// is drawn in software mode; otherwise cursorIcon is restored in Auto mode. The hotspot is
		/// the top-left corner in both cases, and nothing happens until a CameraView can be found.
		/// </summary>
		public void setCursor(bool useItem, Texture2D itemCursor = null)
		{
			if (CameraView == null)
			{
				return;
			}
			if (useItem)
			{
				if (itemCursor == null)
				{
					Utils.SetCursor(CameraView.useItemCursor, Vector2.zero, CursorMode.ForceSoftware);
				}
				else
				{
					Utils.SetCursor(itemCursor, Vector2.zero, CursorMode.ForceSoftware);
				}
	
			}
			else
			{
				Cursor.SetCursor(CameraView.cursorIcon, Vector2.zero, CursorMode.Auto);
			}
		}

		public LPManager LpManager
		{
			get
			{
				return _lpManager;
			}
		}

		/// <summary>
		/// Found on the parent of the main camera and cached; Unity's null check on a destroyed
		/// component makes the lookup run again after a scene change.
		/// </summary>
		public CameraView CameraView
		{
			get
			{
				if (_cameraView == null)
				{
					_cameraView = Camera.main.transform.parent.Get<CameraView>();
				}
				return _cameraView;
			}
		}
	}
}
