/*
 * Tracks the current scene, loads and reloads scenes, and captures checkpoint snapshots of scene
 * state so a save can be resumed. initManager must run first. It records the active scene, hooks
 * BootStrap's scene-loaded and after-frame callbacks, registers saveScene and savePortal for their
 * game events, and creates the save collections and the two-chapter list. Save triggers fill the
 * public snapshot fields and hand them to ResumeManager. loadLastScene sets isResume, which makes
 * OnLevelWasLoaded and then OnAfterFrame run ResumeManager's restore steps. clear empties the
 * snapshot collections under the same ResumeManager.Instance lock that both save paths take.
 */
using UnityEngine;
using FrameWork;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UIFrameWork;

namespace Game
{
	public class DWSceneManager :Singleton<DWSceneManager>
	{
		/// <summary>
		/// Trigger ID of the most recent save trigger, or the index read from the save info when
		/// resuming.
		/// </summary>
		public int curSaveIndex;
		public bool isResume;
		public bool isNewChapter;
		/// <summary>
		/// True from the resume branch of OnLevelWasLoaded until OnAfterFrame finishes.
		/// </summary>
		public bool isResumeIng;
		/// <summary>
		/// Three comma-joined camera fields taken from the save trigger's parameter string.
		/// </summary>
		public string cameraInfo;
		public string mainCameraInfo;
		public string curSceneParm;
		public TriggerEvent[] events;
		public GateEvent[] gateEvents;
		public PickItemEvent[] pickEvs;
		public PlaceItemEvent[] placeEvs;
		public List<ParticleInfo> particleInfoList;
		public string wallZone;
		public Dictionary<int, ItemModel> allItemCtrol; // 物品
		public Dictionary<string, string> savaObjs; // 状态存储
		public Dictionary<string, bool> saveGateObj; // 状态存储
		public Dictionary<string, bool> saveShowObj;
		public Dictionary<string, Color> saveShowColObj;
		public List<int> saveTriggerIndex;
		public bool ladleState;
		public bool fishState; // 状态存储
		public bool changeColorItem;

		/// <summary>
		/// Save slot chosen in loadLastScene and passed to ResumeManager's load calls after the
		/// scene loads.
		/// </summary>
		public saveType savetype = saveType.NONE;
		private string curScene = string.Empty;
		/// <summary>
		/// Progress fraction taken from the first trigger parameter divided by 100; the save
		/// handlers only ever raise it.
		/// </summary>
		public float percent;
		/// <summary>
		/// Set by saveInfo: the fish's position when it is shown, Vector3.one when there is no fish
		/// object, and zero when the fish exists but is hidden.
		/// </summary>
		public Vector3 fishPos = Vector3.zero;
		public List<SceneID> sceneList; //场景加载顺序
		public bool isNeedSave = true; //是否需要自动保存
		public bool isActiveRingGame;
		protected DWSceneManager()
		{
			isResume = false;
		}

		public void initManager ()
		{
			curScene = SceneManager.GetActiveScene ().name;
			BootStrap.GetInstance<BootStrap> ().OnSenceWasLoaded += OnLevelWasLoaded;
			BootStrap.GetInstance<BootStrap> ().OnAfterFrameCall += OnAfterFrame;
			EventManager.addAction (GameEventID.GameEvent_SceneSave, saveScene);
			EventManager.addAction (GameEventID.GameEvent_SavePortal, savePortal);
			savaObjs = new Dictionary<string, string> ();
			saveGateObj = new Dictionary<string, bool> ();
			saveShowObj = new Dictionary<string, bool> ();
			saveShowColObj = new Dictionary<string, Color> ();
			saveTriggerIndex = new List<int>();
			sceneList = new List<SceneID> ();
			sceneList.Add (SceneID.SceneID_Chapter0);
			sceneList.Add (SceneID.SceneID_Chapter1);
		}

		/// <summary>
		/// Handles GameEvent_SceneSave; o must be a GameObject or the cast throws. Only the first
		/// matching parameter entry is read, in the form "percent,a,b,c". For example, "75,1,2,3"
		/// raises percent to 0.75 if it was lower and sets cameraInfo to "1,2,3". A first field
		/// that is not an integer makes int.Parse throw.
		/// </summary>
		public void saveScene(object o)
		{
			GameObject trigger =  (GameObject)o;
			BaseEvent baseEvent = trigger.GetComponent<BaseEvent> ();
			if (baseEvent) {
				for(int i=0;i<baseEvent.eventIDs.Length;++i)
				{
					if(baseEvent.eventIDs[i] == GameEventID.GameEvent_SceneSave)
					{
						if (!string.IsNullOrEmpty (baseEvent.eventParams [i])) {
							string[] fields = baseEvent.eventParams [i].Split (',');
							float newPercent = int.Parse (fields [0]) / 100.0f;
							if (newPercent > percent) {
								percent = newPercent;
							}
							// Fewer than four fields falls back to the camera A view and logs the
							// trigger's path.
							if (fields.Length > 3) {
								cameraInfo = fields [1] + "," + fields [2] + "," + fields [3]; //读取触发器参数 
							} else {
								cameraInfo = CameraView.Tostring ((int)CameraViewType.ViewType_camerA);
								Debug.LogError ("存档相机参数错误:" + Utils.getGameobjectPath (baseEvent.gameObject));
							}
						} else {
							Debug.LogError ("存档参数错误:" + Utils.getGameobjectPath (baseEvent.gameObject));
						}
						break;
					}
				}
				// Updated even when this trigger has already saved, so the index follows the last
				// trigger touched.
				curSaveIndex = baseEvent.triggerID;
				lock (ResumeManager.Instance) {
					// Each trigger ID saves once until clear empties saveTriggerIndex. The earlier
					// snapshot is wiped first so no stale entries mix with the new one; then the
					// scene data is reset, rebuilt by saveInfo, and written asynchronously.
					if (!saveTriggerIndex.Contains (curSaveIndex)) {
						savaObjs.Clear ();
						saveShowObj.Clear ();
						saveShowColObj.Clear ();
						saveGateObj.Clear ();
						saveTriggerIndex.Add(baseEvent.triggerID);
						ResumeManager.Instance.sceneData.clear();
						saveInfo ();
						ResumeManager.Instance.savaAsyncMemory ();
					}
				}
			}
		}

		/// <summary>
		/// Handles GameEvent_SavePortal with the same parameter parsing as saveScene, but takes a
		/// lighter snapshot. It keeps savaObjs, leaves gateEvents unrefreshed, empties the particle
		/// list, marks the resume as a portal resume, and writes synchronously.
		/// </summary>
		public void savePortal(object o)
		{
			GameObject trigger =  (GameObject)o;
			BaseEvent baseEvent = trigger.GetComponent<BaseEvent> ();
			if (baseEvent) {
				for(int i=0;i<baseEvent.eventIDs.Length;++i)
				{
					if(baseEvent.eventIDs[i] == GameEventID.GameEvent_SavePortal)
					{
						if (!string.IsNullOrEmpty (baseEvent.eventParams [i])) {
							string[] fields = baseEvent.eventParams [i].Split (',');
							float newPercent = int.Parse (fields [0]) / 100.0f;
							if (newPercent > percent) {
								percent = newPercent;
							}
							if (fields.Length > 3) {
								cameraInfo = fields [1] + "," + fields [2] + "," + fields [3]; //读取触发器参数 
							} else {
								cameraInfo = CameraView.Tostring ((int)CameraViewType.ViewType_camerA);
								Debug.LogError ("存档相机参数错误:" + Utils.getGameobjectPath (baseEvent.gameObject));
							}
						} else {
							Debug.LogError ("存档参数错误:" + Utils.getGameobjectPath (baseEvent.gameObject));
						}
						break;
					}
				}
				curSaveIndex = baseEvent.triggerID;
				lock (ResumeManager.Instance) {
					if (!saveTriggerIndex.Contains (curSaveIndex)) {
						saveShowObj.Clear ();
						saveShowColObj.Clear ();
						saveGateObj.Clear ();
						saveTriggerIndex.Add (baseEvent.triggerID);
						mainCameraInfo = CameraView.Tostring ((int)CameraViewType.ViewType_main);
						events = GameObject.FindObjectsOfType<TriggerEvent> ();
						pickEvs = GameObject.FindObjectsOfType<PickItemEvent> ();
						placeEvs = GameObject.FindObjectsOfType<PlaceItemEvent> ();
						allItemCtrol = new Dictionary<int,ItemModel>(EventManager.getController<ItemController>().AllModels);
						wallZone = CameraView.Tostring ((int)CameraViewType.ViewType_temp2);
						// The red flag liquid is left out of the expire list only while
						// saveSyncScene runs, then added back.
						LiquidManager.instance.expireLiquidList.Remove(LiquidType.LiquidType_redFlag);
						curSceneParm = Constant.RESUME_PORAL;
						if (particleInfoList != null) {
							particleInfoList.Clear();
						}
						ResumeManager.Instance.saveSyncScene ();
						LiquidManager.instance.expireLiquidList.Add(LiquidType.LiquidType_redFlag);
					}
				}
			}
		}

		/// <summary>
		/// Gathers the full snapshot that saveScene writes: camera views, event components, item
		/// models, the ring game state, tracked objects and LP particles.
		/// </summary>
		public void saveInfo()
		{
			mainCameraInfo = CameraView.Tostring ((int)CameraViewType.ViewType_main);
			events = GameObject.FindObjectsOfType<TriggerEvent> ();
			gateEvents = GameObject.FindObjectsOfType<GateEvent> ();
			pickEvs = GameObject.FindObjectsOfType<PickItemEvent> ();
			placeEvs = GameObject.FindObjectsOfType<PlaceItemEvent> ();
			LPManager lmanager = GameObject.FindObjectOfType<LPManager> ();

			wallZone = CameraView.Tostring ((int)CameraViewType.ViewType_temp2);
			curSceneParm = Constant.RESUME_MAIN;
			RingGame ringGame = GameObject.FindObjectOfType<RingGame> ();
			if (ringGame) {
				isActiveRingGame = ringGame.isActive;
			}
			// The particle list is reused between saves rather than reallocated.
			if (particleInfoList == null) {
				particleInfoList = new List<ParticleInfo> ();
			} else {
				particleInfoList.Clear ();
			}
			allItemCtrol = new Dictionary<int,ItemModel>(EventManager.getController<ItemController>().AllModels);
			SaveGameObject saveGameObject = GameObject.FindObjectOfType<SaveGameObject> ();

			// With no SaveGameObject in the scene, the ladle, fish and tracked-object values keep
			// whatever they held before.
			if (saveGameObject != null) {
				if (saveGameObject.saveLadle) {
					ladleState = saveGameObject.saveLadle.getActive ();
				}
				if (saveGameObject.saveFish && saveGameObject.saveFish.isShow) {
					fishPos = saveGameObject.saveFish.transform.position;
					fishState = saveGameObject.saveFish.isDead;
				} else if (saveGameObject.saveFish == null) {
					fishPos = Vector3.one;
					fishState = true;
				} else {
					fishPos = Vector3.zero;
				}
				foreach (GameObject go in saveGameObject.saveObjList) {
					if (go) {
						MeshRenderer meshRenderer = go.GetComponent<MeshRenderer> ();
						// Objects whose MeshRenderer is disabled are skipped; objects without one
						// are always recorded. Entries are keyed by name, so objects with the same
						// name overwrite each other.
						if (meshRenderer != null) {
							if (meshRenderer.enabled) {
								savaObjs [go.name] = go.transform.position.ToString ();
							}
						} else {
							savaObjs [go.name] = go.transform.position.ToString ();
						}
					}
				}
				foreach (GateEvent ge in saveGameObject.saveGateList) {
					if (ge) {
						saveGateObj [ge.name] = ge.IsResumeActive;
					}
				}
				foreach (SpriteRenderer sr in saveGameObject.savaShowList) {
					if (sr) {
						// Counts as shown only if the object is active and the renderer is
						// enabled. The material colour is preferred over the sprite colour.
						bool isActive = sr.gameObject.activeSelf && sr.enabled;
						saveShowObj [sr.name] = isActive;
						if (sr.material != null) {
							saveShowColObj [sr.name] = sr.material.color;
						} else {
							saveShowColObj [sr.name] = sr.color;
						}
					}
				}
			}
			// Copies each system's particle buffer and trims it to its live count. For example,
			// with 100 entries and partsNum 40, RemoveRange(40, 60) leaves entries 0 to 39.
			foreach (LPParticleSystem item in lmanager.ParticleSystems) {
				ParticleInfo particleInfo = new ParticleInfo ();
				particleInfo.Index = item.Index;
				particleInfo.puarticleNum = item.partsNum;
				if (item.Particles != null) {
					particleInfo.listParticles = new List<LPParticle>(item.Particles);
				}
				particleInfo.listParticles.RemoveRange(item.partsNum, particleInfo.listParticles.Count - item.partsNum);
				particleInfoList.Add (particleInfo);
			}
		}
		/// <summary>
		/// 手动加载场景
		/// </summary>
		/// <param name="sceneName">Scene name.</param>
		public void loadScene(string sceneName)
		{
			// Clears teleporters, liquids, snapshots and audio before the async load. The view
			// stays paused until OnLevelWasLoaded unpauses it.
			clear();
			ViewManager.GetInstance().isPause = true;
			// curScene changes before the load completes, so isLogoScene and isLastScene already
			// report the target scene.
			curScene = sceneName;
			SceneManager.LoadSceneAsync(sceneName);
		}
		/// <summary>
		/// 获取当前场景名
		/// </summary>
		/// <returns>The current scene name.</returns>
		public string getCurSceneName()
		{
			return curScene;
		}
		/// <summary>
		/// 获取当前存档Index
		/// </summary>
		/// <returns>The current save index.</returns>
		public int getCurSaveIndex()
		{
			return curSaveIndex;
		}
		/// <summary>
		/// 加载最近场景
		/// </summary>
		public void loadLastScene(saveType type)
		{
			// isResume and savetype are set even when no save info exists, in which case no scene
			// is loaded.
			isResume = true;
			savetype = type;
			SaveInfo saveInfo = Singleton<GConfig>.Instance.getSaveInfo (type);
			if (saveInfo != null) {
				curSaveIndex = saveInfo.index;
				loadScene (saveInfo.name);
			}
		}

		/// <summary>
		/// Runs from BootStrap's scene-loaded callback. Only the first matching branch runs: logo,
		/// then resume, then new chapter.
		/// </summary>
		public void OnLevelWasLoaded()
		{
			Singleton<TransMitManger>.Instance.init ();
			ViewManager.GetInstance().isPause = false;
			ResumeManager.Instance.forbidSave = false;
			if (isLogoScene) {
				changeColorItem = false;
				ViewManager.GetInstance ().ShowWindow (UIFrameWork.WindowID.WindowID_Logo, null);
			}else if (isResume) {
				isResumeIng = isResume;
				ResumeManager.Instance.loadSceneData (savetype);
				ResumeManager.Instance.readLiquidData ();
				ResumeManager.Instance.readGateData ();
				ResumeManager.Instance.readTriggerData ();
				ResumeManager.Instance.readTriggerIndex ();
				ResumeManager.Instance.readCollect ();
				ResumeManager.Instance.readUseItemList ();
				ResumeManager.Instance.readCollectionDiary ();
				ResumeManager.Instance.readRingGame ();
				changeColorItem = ResumeManager.Instance.getColorItem ();
			}else if (isNewChapter) {
				ResumeManager.Instance.loadNewSceneData (savetype);
				ResumeManager.Instance.readCollect ();
				ResumeManager.Instance.readItemModelData ();
				ResumeManager.Instance.readUseItemList();
				changeColorItem = ResumeManager.Instance.getColorItem ();
			}
		}

		/// <summary>
		/// Runs from BootStrap's after-frame callback. Item and particle data are restored here
		/// rather than in OnLevelWasLoaded, and then GameEvent_SetResume is broadcast. isResumeIng
		/// is cleared in every case, but isResume is left set.
		/// </summary>
		public void OnAfterFrame()
		{
			ViewManager.GetInstance().hideLoading();
			Singleton<AchieveManager>.Instance.onAchieveFinsh ();
			if (isResume) {
				ResumeManager.Instance.readItemData ();
				ResumeManager.Instance.readParticle ();
				EventManager.dispatchEvent (GameEventID.GameEvent_SetResume);
			}
			isResumeIng = false;
		}

		/// <summary>
		/// 是否为最后场景
		/// </summary>
		/// <returns><c>true</c>, if last scene was ised, <c>false</c> otherwise.</returns>
		public bool isLastScene(string sceneName = "")
		{
			// An empty argument means the current scene; only Chapter1 counts as the last scene.
			string scene = sceneName;
			if (string.IsNullOrEmpty (scene)) {
				scene = curScene;
			}
			if (scene.Equals (UIResourceDefine.SceneInBuild [SceneID.SceneID_Chapter1])) {
				return true;
			}
			return false;
		}
		/// <summary>
		/// 暂时改为默认第一章
		/// </summary>
		public void LoadNextScene()
		{
			isResume = false;
			isNewChapter = false;
			// From Chapter0 this goes to Chapter1; from any other scene, including Chapter1, it
			// goes back to Chapter0.
			if (curScene == UIResourceDefine.SceneInBuild [SceneID.SceneID_Chapter0]) {
				loadScene (UIResourceDefine.SceneInBuild [SceneID.SceneID_Chapter1]);
			} else {
				loadScene (UIResourceDefine.SceneInBuild [SceneID.SceneID_Chapter0]);
			}
		}
		/// <summary>
		/// 是否在logo
		/// </summary>
		/// <value><c>true</c> if this instance is logo scene; otherwise, <c>false</c>.</value>
		public bool isLogoScene
		{
			get{
				if (curScene == UIResourceDefine.SceneInBuild [SceneID.SceneID_Logo]
					||curScene == UIResourceDefine.SceneInBuild [SceneID.SceneID_Logo2]) {
					return true;
				}
				return false;
			}
		}

		public bool isExtraGameScene
		{
			get{
				if (curScene == UIResourceDefine.SceneInBuild [SceneID.SceneID_FCGame]) {
					return true;
				}
				return false;
			}
		}

		public void reLoadScene()
		{
			// Resets the time scale so the reloaded scene is not left frozen. The load is
			// synchronous and, unlike loadScene, does not set isPause. An empty curScene loads
			// build index 0.
			Time.timeScale = 1;
			isResume = false;
			clear();
			if (string.IsNullOrEmpty (curScene)) {
				SceneManager.LoadScene (0);
			} else {
				SceneManager.LoadScene (curScene);
			}
		}

		public void clear()
		{
			Singleton<TransMitManger>.Instance.clear ();
			LiquidManager.instance.clear ();
			EventManager.dispatchEvent (GameEventID.GameEvent_ClearHintInfo);
			// Takes the same lock as saveScene and savePortal, so a snapshot is never cleared
			// halfway through a save.
			lock (ResumeManager.Instance) {
				savaObjs.Clear ();
				saveShowObj.Clear ();
				saveShowColObj.Clear ();
				saveGateObj.Clear ();
				saveTriggerIndex.Clear ();
			}
			ResumeManager.Instance.clear ();
			AudioManager.instance.stopAllSound ();
			AudioManager.instance.stopAllMusic ();
			Singleton<AchieveManager>.Instance.clear ();
		}
	}
}
