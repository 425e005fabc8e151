/*
 * Runs a physics mini-game in which two kinds of slime (A and B) are spawned on a schedule and
 * have to reach the destroyer points without touching each other or the opposite kind of jelly.
 * startGame pauses the game, queues the first spawns with Invoke and wires the power button.
 * Update then handles the pause menu and remaining-slime counters, while FixedUpdate checks
 * collisions, removes anything that reaches a destroyer and declares a win once _totalSlimeNum
 * drops to zero. Any forbidden contact raises EV_FC_WRONG_TAG, which handleEvent turns into a
 * loss, and GameOver leads on to a reward or a replay.
 */
namespace Game
{
	using FrameWork;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;

	public class Mariobros : FcGameBase
	{
		/// <summary>
		/// Gates opened together shortly after startGame; null entries are skipped.
		/// </summary>
		public List<GateEvent> ListEmitter;

		/// <summary>
		/// Spawn times for A slimes, read as times from the start of play: the first entry is the
		/// first delay and later spawns wait for the difference between neighbouring entries. The
		/// count also gives the number of scheduled A spawns.
		/// </summary>
		public List<float> SlimeTimeA;

		public List<float> SlimeTimeB;

		/// <summary>
		/// Live A slimes that FixedUpdate checks; it is rebuilt empty in Awake, so any values set
		/// in the inspector are discarded.
		/// </summary>
		public List<LPParticleGroupCircle> SlimeAList;

		public List<LPParticleGroupCircle> SlimeBList;

		/// <summary>
		/// Live A jellies, filled by SpawnJellyA and AddJelly and emptied by onPower and the
		/// destroyers.
		/// </summary>
		public List<GameObject> JellyAList;

		public List<GameObject> JellyBList;

		public GameObject jellyPoints;

		public LPFixture powerFixtrue;

		private GateEvent curGateEvent;

		private Target curTarget;

		private GameObject _slimeA;

		private GameObject _slimeB;

		private GameObject _jellyA;

		private GameObject _jellyB;

		private GameObject _destroyeLeft;

		private GameObject _destroyeRight;

		private GameObject _btnPower;

		public Sprite _spriteFullPower;

		public Sprite _spriteHalfPower;

		public GameObject _transportLeftPos;

		public GameObject _transportRightPos;

		public GameObject _transportJellyLeftPos;

		public GameObject _transportJellyRightPos;

		private GameObject _slimeASpwan;

		private GameObject _slimeBSpwan;

		/// <summary>
		/// Replaced in Awake by the radius of the slime A template, and used in every distance
		/// threshold for slimes.
		/// </summary>
		private float _radius = 0.5f;

		public GameObject wrongTag;

		public TextMesh m_textPurpleSlimeNum;

		public TextMesh m_textYellowSlimeNum;

		public ParticleSystem m_purpleParticleSys;

		public ParticleSystem m_yellowParticleSys;

		private int _countA;

		private int _countB;

		/// <summary>
		/// Slimes not yet removed, counting both scheduled ones that have not spawned yet and extra
		/// ones from the AtPosition spawners; reaching zero wins the game.
		/// </summary>
		private int _totalSlimeNum;

		/// <summary>
		/// Number of power-button presses; the button allows two.
		/// </summary>
		private int btnUsedNum;

		private bool isOpenUI;

		private bool IsPause;

		public GameObject objMariobrosUI;

		/// <summary>
		/// Set only when both schedules are non-empty; until then Update and FixedUpdate do
		/// nothing.
		/// </summary>
		private bool running;

		/// <summary>
		/// Finds the templates and markers by child path and hides the templates so that only their
		/// clones take part. The slime total is taken from both schedules here, before any slime
		/// exists, so the win check in FixedUpdate cannot pass early.
		/// </summary>
		private void Awake()
		{
			this._slimeA = FrameWork.GoExtension.F(base.gameObject, "slime/slimeA");
			this._slimeA.SetActive(false);
			this._slimeB = FrameWork.GoExtension.F(base.gameObject, "slime/slimeB");
			this._slimeB.SetActive(false);
			this._slimeASpwan = FrameWork.GoExtension.F(base.gameObject, "slime/slimeSpwanA");
			this._slimeBSpwan = FrameWork.GoExtension.F(base.gameObject, "slime/slimeSpwanB");
			this._jellyA = FrameWork.GoExtension.F(base.gameObject, "slime/jellyA");
			this._jellyA.SetActive(false);
			this._jellyB = FrameWork.GoExtension.F(base.gameObject, "slime/jellyB");
			this._jellyB.SetActive(false);
			this._btnPower = FrameWork.GoExtension.F(base.gameObject, "trigger/bgPower");
			this._destroyeLeft = FrameWork.GoExtension.F(base.gameObject, "Destroyer");
			this._destroyeRight = FrameWork.GoExtension.F(base.gameObject, "Destroyer1");
			this.SlimeAList = new List<LPParticleGroupCircle>();
			this.SlimeBList = new List<LPParticleGroupCircle>();
			this._totalSlimeNum = this.SlimeTimeA.Count + this.SlimeTimeB.Count;
			this._radius = this._slimeA.GetComponent<LPParticleGroupCircle>().Radius;
			this.m_textPurpleSlimeNum.text = string.Empty;
			this.m_textYellowSlimeNum.text = string.Empty;
			this._btnPower.GetComponent<SpriteRenderer>().sprite = this._spriteFullPower;
		}

		/// <summary>
		/// Opens the UI and sets timeScale to 0. Because Invoke runs on scaled time, the first
		/// spawns (for example at 2 seconds for SlimeTimeA = {2, 5, 9}) only count down once the
		/// game is resumed. If either schedule is null or empty it returns before the button is
		/// wired and before running is set.
		/// </summary>
		public override void startGame()
		{
			if (this.objMariobrosUI)
			{
				this.objMariobrosUI.GetComponent<MariobrosUI>().setShowMode(true);
				this.objMariobrosUI.SetActive(true);
			}
			this.IsPause = true;
			Time.timeScale = 0f;
			if (this.SlimeTimeA == null || this.SlimeTimeA.Count < 1)
			{
				return;
			}
			if (this.SlimeTimeB == null || this.SlimeTimeB.Count < 1)
			{
				return;
			}
			this.Invoke("SpawnA", this.SlimeTimeA[this._countA]);
			this.Invoke("SpawnB", this.SlimeTimeB[this._countB]);
			this.setBtnClick(this._btnPower, new Mariobros.func(this.onPower));
			this.running = true;
			// Each child of jellyPoints that has a JellyConfig gets the jelly templates (index 0
			// is A, index 1 is B), its own child index and the two particle systems.
			if (this.jellyPoints != null && this.jellyPoints.transform.childCount > 0)
			{
				GameObject[] jellies = new GameObject[]
				{
					this._jellyA,
					this._jellyB
				};
				for (int i = 0; i < this.jellyPoints.transform.childCount; i++)
				{
					JellyConfig config = this.jellyPoints.transform.GetChild(i).GetComponent<JellyConfig>();
					if (config)
					{
						config.init(jellies, i, this.m_purpleParticleSys, this.m_yellowParticleSys);
					}
				}
			}
			// Hands FrameWork.Timer a callback that calls openGate(false, true) on every non-null
			// gate in ListEmitter.
			FrameWork.Timer.create(delegate
			{
				for (int i = 0; i < this.ListEmitter.Count; i++)
				{
					if (this.ListEmitter[i] != null)
					{
						this.ListEmitter[i].openGate(false, true);
					}
				}
			}, 0.5f, true, 1, null);
		}

		/// <summary>
		/// The closure captures btnObj, so the handler gets the button object itself; a button
		/// without a SceneButton stays unwired.
		/// </summary>
		private void setBtnClick(GameObject btnObj, Mariobros.func onClick)
		{
			SceneButton button = btnObj.GetComponent<SceneButton>();
			if (button != null)
			{
				button.onClick.AddListener(delegate
				{
					onClick(btnObj);
				});
			}
		}

		/// <summary>
		/// Clears every jelly of both kinds. The loops go backwards so that RemoveAt never shifts
		/// an index still to be visited, and each fixture is deleted before its GameObject is
		/// destroyed.
		/// </summary>
		public void onPower(GameObject obj)
		{
			if (this.JellyAList.Count > 0)
			{
				for (int i = this.JellyAList.Count - 1; i >= 0; i--)
				{
					GameObject jelly = this.JellyAList[i];
					jelly.GetComponent<LPFixtureCircle>().Delete();
					UnityEngine.Object.Destroy(jelly);
					this.JellyAList.RemoveAt(i);
				}
			}
			if (this.JellyBList.Count > 0)
			{
				for (int j = this.JellyBList.Count - 1; j >= 0; j--)
				{
					GameObject jelly = this.JellyBList[j];
					jelly.GetComponent<LPFixtureCircle>().Delete();
					UnityEngine.Object.Destroy(jelly);
					this.JellyBList.RemoveAt(j);
				}
			}
			// The first press switches the sprite to half power; the second disables the button
			// and hides the sprite. The sound plays on every press.
			this.btnUsedNum++;
			if (this.btnUsedNum == 1)
			{
				this._btnPower.GetComponent<SpriteRenderer>().sprite = this._spriteHalfPower;
			}
			if (this.btnUsedNum >= 2)
			{
				obj.GetComponent<SceneButton>().interactable = false;
				this._btnPower.GetComponent<SpriteRenderer>().enabled = false;
			}
			FrameWork.SoundEvent marioBombSound = this.Boot<BootStrap>().marioBombSound;
			if (marioBombSound != null)
			{
				marioBombSound.play();
			}
		}

		/// <summary>
		/// Clones the A template under the same parent at the A spawn marker. It then re-queues
		/// itself with the gap to the next scheduled time: with {2, 5, 9} it waits 3 and then 4
		/// seconds. It stops when the schedule runs out or the game has ended.
		/// </summary>
		private void SpawnA()
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this._slimeA);
			gameObject.setParent(this._slimeA.transform.parent, true);
			gameObject.name = "SpawnA" + this._countA;
			gameObject.transform.position = this._slimeASpwan.transform.position;
			gameObject.SetActive(true);
			LPShapeTools.InitLpGroupBox(gameObject);
			this.SlimeAList.Add(gameObject.GetComponent<LPParticleGroupCircle>());
			FrameWork.SoundEvent marioSlimeSound = this.Boot<BootStrap>().marioSlimeSound;
			if (marioSlimeSound != null)
			{
				marioSlimeSound.play();
			}
			// _countA doubles as the number of A slimes spawned so far, which Update uses to show
			// how many remain.
			this._countA++;
			if (this._countA < this.SlimeTimeA.Count && !this.isGameOver)
			{
				this.Invoke("SpawnA", this.SlimeTimeA[this._countA] - this.SlimeTimeA[this._countA - 1]);
			}
		}

		private void SpawnB()
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this._slimeB);
			gameObject.setParent(this._slimeB.transform.parent, true);
			gameObject.transform.position = this._slimeBSpwan.transform.position;
			gameObject.SetActive(true);
			gameObject.name = "SpawnB" + this._countB;
			LPShapeTools.InitLpGroupBox(gameObject);
			this.SlimeBList.Add(gameObject.GetComponent<LPParticleGroupCircle>());
			FrameWork.SoundEvent marioSlimeSound = this.Boot<BootStrap>().marioSlimeSound;
			if (marioSlimeSound != null)
			{
				marioSlimeSound.play();
			}
			this._countB++;
			if (this._countB < this.SlimeTimeB.Count && !this.isGameOver)
			{
				this.Invoke("SpawnB", this.SlimeTimeB[this._countB] - this.SlimeTimeB[this._countB - 1]);
			}
		}

		/// <summary>
		/// Spawns an extra A slime with a horizontal velocity of direct. Because it is not in the
		/// schedule, _totalSlimeNum is raised so that the win condition also waits for it.
		/// </summary>
		private void SpawnAAtPosition(Vector3 position, float direct)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this._slimeA);
			gameObject.setParent(this._slimeA.transform.parent, true);
			gameObject.name = "SpawnA";
			gameObject.transform.position = position;
			gameObject.SetActive(true);
			// The velocity is set on the component before InitLpGroupBox is called.
			gameObject.GetComponent<LPParticleGroupCircle>().LinearVelocity = new Vector2(direct, 0f);
			this.SlimeAList.Add(gameObject.GetComponent<LPParticleGroupCircle>());
			this._totalSlimeNum++;
			LPShapeTools.InitLpGroupBox(gameObject);
		}

		private void SpawnBAtPosition(Vector3 position, float direct)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this._slimeB);
			gameObject.setParent(this._slimeB.transform.parent, true);
			gameObject.name = "SpawnB";
			gameObject.transform.position = position;
			gameObject.SetActive(true);
			gameObject.GetComponent<LPParticleGroupCircle>().LinearVelocity = new Vector2(direct, 0f);
			this.SlimeBList.Add(gameObject.GetComponent<LPParticleGroupCircle>());
			this._totalSlimeNum++;
			LPShapeTools.InitLpGroupBox(gameObject);
		}

		/// <summary>
		/// Clones the jelly A template, sets up its fixture and only then pushes it along x by
		/// force, where the sign gives the direction. The clone is tracked for the collision checks
		/// and the power button.
		/// </summary>
		private void SpawnJellyA(Vector3 position, float force)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this._jellyA);
			gameObject.setParent(this._jellyA.transform.parent, true);
			gameObject.name = "JellyA";
			gameObject.transform.position = position;
			gameObject.SetActive(true);
			LPShapeTools.InitLPFixture(gameObject);
			LPBody body = gameObject.GetComponent<LPBody>();
			body.ApplyForceToBody(new Vector2(force, 0f));
			this.JellyAList.Add(gameObject);
		}

		private void SpawnJellyB(Vector3 position, float force)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this._jellyB);
			gameObject.setParent(this._jellyB.transform.parent, true);
			gameObject.name = "JellyB";
			gameObject.transform.position = position;
			gameObject.SetActive(true);
			LPShapeTools.InitLPFixture(gameObject);
			LPBody body = gameObject.GetComponent<LPBody>();
			body.ApplyForceToBody(new Vector2(force, 0f));
			this.JellyBList.Add(gameObject);
		}

		/// <summary>
		/// Returns -1 near the left transport point, 1 near the right one and 0 otherwise. Near
		/// means within radius + 0.4 (0.9 when the radius is 0.5), and the slime's SlimeTimer must
		/// also allow transport. The left point is checked first.
		/// </summary>
		private int checkTransportSlime(LPParticleGroupCircle slime)
		{
			Vector2 position = this._transportLeftPos.transform.position;
			float magnitude = (slime.GetCenter() - position).magnitude;
			if ((double)magnitude < (double)this._radius + 0.4 && slime.GetComponent<SlimeTimer>().SlimeCanTransport())
			{
				return -1;
			}
			position = this._transportRightPos.transform.position;
			magnitude = (slime.GetCenter() - position).magnitude;
			if ((double)magnitude < (double)this._radius + 0.4 && slime.GetComponent<SlimeTimer>().SlimeCanTransport())
			{
				return 1;
			}
			return 0;
		}

		private int checkTransportJelly(GameObject jelly)
		{
			return 0;
		}

		/// <summary>
		/// Escape toggles the pause menu, except while the UI reports a new game in progress.
		/// Opening the menu freezes time with timeScale 0, and closing it restores 1.
		/// </summary>
		private void Update()
		{
			if (this.isGameOver)
			{
				return;
			}
			if (this.running)
			{
				if (Input.GetKeyDown(KeyCode.Escape))
				{
					if (this.objMariobrosUI.GetComponent<MariobrosUI>().IsInNewGame())
					{
						return;
					}
					// The menu's current active state decides the direction: if it is hidden it
					// gets opened.
					this.isOpenUI = !this.objMariobrosUI.gameObject.activeSelf;
					if (this.isOpenUI)
					{
						this.IsPause = true;
						this.objMariobrosUI.GetComponent<MariobrosUI>().setShowMode(false);
						this.objMariobrosUI.SetActive(true);
						Time.timeScale = 0f;
					}
					else
					{
						this.IsPause = false;
						this.objMariobrosUI.SetActive(false);
						Time.timeScale = 1f;
					}
				}
				// Counters are blanked while time is frozen. Otherwise they show scheduled minus
				// spawned, for example a schedule of 3 with _countA at 1 shows "2", and the value
				// never drops below "0".
				if (Time.timeScale == 0f)
				{
					this.m_textPurpleSlimeNum.text = string.Empty;
					this.m_textYellowSlimeNum.text = string.Empty;
				}
				else
				{
					if (this.SlimeTimeA.Count - this._countA > 0)
					{
						this.m_textPurpleSlimeNum.text = (this.SlimeTimeA.Count - this._countA).ToString();
					}
					else
					{
						this.m_textPurpleSlimeNum.text = "0";
					}
					if (this.SlimeTimeB.Count - this._countB > 0)
					{
						this.m_textYellowSlimeNum.text = (this.SlimeTimeB.Count - this._countB).ToString();
					}
					else
					{
						this.m_textYellowSlimeNum.text = "0";
					}
				}
			}
		}

		/// <summary>
		/// Checks in order for A touching B, A touching a B jelly, and B touching an A jelly. The
		/// first contact found sends the midpoint of the pair (at z 0.05) with EV_FC_WRONG_TAG,
		/// sets isGameOver and returns, so removal and the win check are skipped for that step.
		/// </summary>
		private void FixedUpdate()
		{
			if (this.isGameOver)
			{
				return;
			}
			if (this.running)
			{
				int i = this.SlimeAList.Count - 1;
				while (i >= 0)
				{
					LPParticleGroupCircle lppgcA = this.SlimeAList[i];
					Vector2 center = lppgcA.GetCenter();
					for (int j = this.SlimeBList.Count - 1; j >= 0; j--)
					{
						LPParticleGroupCircle lppgcB = this.SlimeBList[j];
						float magnitude = (center - lppgcB.GetCenter()).magnitude;
						// Two slimes touch when their centres are at most two radii apart, which
						// is 1.0 for a radius of 0.5.
						if (magnitude <= 2f * this._radius)
						{
							Debug.Log("die because slime with jelly " + 0x17F);
							FrameWork.EventManager.dispatchEvent(EventID.EV_FC_WRONG_TAG, new object[]
							{
								new Vector3((center.x + lppgcB.GetCenter().x) / 2f, (center.y + lppgcB.GetCenter().y) / 2f, 0.05f)
							});
							this.isGameOver = true;
							return;
						}
					}
					i--;
				}
				int k = this.SlimeAList.Count - 1;
				while (k >= 0)
				{
					LPParticleGroupCircle lppgcA2 = this.SlimeAList[k];
					Vector2 center2 = lppgcA2.GetCenter();
					for (int l = this.JellyBList.Count - 1; l >= 0; l--)
					{
						GameObject jelly = this.JellyBList[l];
						Vector2 jellyPos = jelly.transform.position;
						float magnitude2 = (center2 - jellyPos).magnitude;
						// A slime touches a jelly when its centre is within 0.6 of the jelly's
						// transform position.
						if (magnitude2 <= 0.6f)
						{
							Debug.Log("die because slime with jelly " + 399);
							FrameWork.EventManager.dispatchEvent(EventID.EV_FC_WRONG_TAG, new object[]
							{
								new Vector3((center2.x + jellyPos.x) / 2f, (center2.y + jellyPos.y) / 2f, 0.05f)
							});
							this.isGameOver = true;
							return;
						}
					}
					k--;
				}
				int m = this.SlimeBList.Count - 1;
				while (m >= 0)
				{
					LPParticleGroupCircle lppgcB2 = this.SlimeBList[m];
					Vector2 center3 = lppgcB2.GetCenter();
					for (int n = this.JellyAList.Count - 1; n >= 0; n--)
					{
						GameObject jelly = this.JellyAList[n];
						Vector2 jellyPos = jelly.transform.position;
						float magnitude3 = (center3 - jellyPos).magnitude;
						if (magnitude3 <= 0.6f)
						{
							Debug.Log("die because slime with jelly " + 414);
							FrameWork.EventManager.dispatchEvent(EventID.EV_FC_WRONG_TAG, new object[]
							{
								new Vector3((center3.x + jellyPos.x) / 2f, (center3.y + jellyPos.y) / 2f, 0.05f)
							});
							this.isGameOver = true;
							return;
						}
					}
					m--;
				}
				// Slimes that reach a destroyer are removed from the count, the list and the
				// physics world. Jellies removed below do not change the count.
				if (this.SlimeAList.Count > 0)
				{
					int index = this.SlimeAList.Count - 1;
					while (index >= 0)
					{
						LPParticleGroupCircle lppgcC = this.SlimeAList[index];
						if (this.checkDestroySlime(lppgcC))
						{
							this._totalSlimeNum--;
							this.SlimeAList.Remove(lppgcC);
							lppgcC.Delete();
							UnityEngine.Object.Destroy(lppgcC.gameObject);
						}
						index--;
					}
				}
				if (this.SlimeBList.Count > 0)
				{
					int index = this.SlimeBList.Count - 1;
					while (index >= 0)
					{
						LPParticleGroupCircle lppgcD = this.SlimeBList[index];
						if (this.checkDestroySlime(lppgcD))
						{
							this._totalSlimeNum--;
							this.SlimeBList.Remove(lppgcD);
							lppgcD.Delete();
							UnityEngine.Object.Destroy(lppgcD.gameObject);
						}
						index--;
					}
				}
				if (this.JellyAList.Count > 0)
				{
					int index = this.JellyAList.Count - 1;
					while (index >= 0)
					{
						GameObject jelly = this.JellyAList[index];
						if (this.checkDestroyJelly(jelly))
						{
							this.JellyAList.RemoveAt(index);
							jelly.GetComponent<LPFixtureCircle>().Delete();
							UnityEngine.Object.Destroy(jelly);
						}
						index--;
					}
				}
				if (this.JellyBList.Count > 0)
				{
					int index = this.JellyBList.Count - 1;
					while (index >= 0)
					{
						GameObject jelly = this.JellyBList[index];
						if (this.checkDestroyJelly(jelly))
						{
							this.JellyBList.RemoveAt(index);
							jelly.GetComponent<LPFixtureCircle>().Delete();
							UnityEngine.Object.Destroy(jelly);
						}
						index--;
					}
				}
				// Because the total also includes scheduled slimes that have not spawned yet, it
				// can only reach zero once every scheduled and extra slime has been destroyed.
				if (this._totalSlimeNum <= 0)
				{
					this.GameOver(true);
				}
			}
		}

		/// <summary>
		/// True when the slime centre lies within radius + 0.5 of either destroyer, which is 1.0
		/// for a radius of 0.5.
		/// </summary>
		private bool checkDestroySlime(LPParticleGroupCircle slime)
		{
			Vector2 position = this._destroyeLeft.transform.position;
			float magnitude = (slime.GetCenter() - position).magnitude;
			if ((double)magnitude < (double)this._radius + 0.5)
			{
				return true;
			}
			position = this._destroyeRight.transform.position;
			magnitude = (slime.GetCenter() - position).magnitude;
			return (double)magnitude < (double)this._radius + 0.5;
		}

		/// <summary>
		/// Uses a fixed 1-unit distance from either destroyer to the jelly's transform position,
		/// whatever its size.
		/// </summary>
		private bool checkDestroyJelly(GameObject jelly)
		{
			Vector2 destroyerPos = this._destroyeLeft.transform.position;
			Vector2 jellyPos = jelly.transform.position;
			float distance = (jellyPos - destroyerPos).magnitude;
			if (distance < 1f)
			{
				Debug.Log("destroy jelly");
				return true;
			}
			destroyerPos = this._destroyeRight.transform.position;
			distance = (jellyPos - destroyerPos).magnitude;
			if (distance < 1f)
			{
				Debug.Log("destroy jelly");
				return true;
			}
			return false;
		}

		/// <summary>
		/// Closes the previously current gate when a different one takes its place. It also stores
		/// the Target found under the new gate's parent, and it needs a non-null gateEvent.
		/// </summary>
		private void setCurEmitter(GateEvent gateEvent)
		{
			if (this.curGateEvent != gateEvent && this.curGateEvent != null)
			{
				this.curGateEvent.closeGate();
			}
			this.curGateEvent = gateEvent;
			this.curTarget = this.curGateEvent.transform.parent.F<Target>("Target");
		}

		/// <summary>
		/// Event IDs this game receives; a new list is built on every read.
		/// </summary>
		public override List<int> EventList
		{
			get
			{
				return new List<int>
				{
					EventID.EV_MARIOBROS_EMITTER,
					(int)GameState.GAME_OVER,
					(int)GameState.ANIMATION_OVER,
					EventID.EV_FC_WRONG_TAG
				};
			}
		}

		public override void handleEvent(int eventID, params object[] paramList)
		{
			// The wrong-tag event is checked outside this chain, so it always reaches its own handler
			// below.
			if (eventID != EventID.EV_MARIOBROS_EMITTER)
			{
				// Ignored when the game has already ended, so a repeated GAME_OVER cannot run the
				// ending twice.
				if (eventID == (int)GameState.GAME_OVER)
				{
					bool isWin = (bool)paramList[0];
					if (!this.isGameOver)
					{
						this.GameOver(isWin);
					}
				}
				else if (eventID == (int)GameState.ANIMATION_OVER)
				{
					// Only GameObject payloads are handled: the fixture is removed before the
					// object is destroyed.
					GameObject slime = paramList[0] as GameObject;
					if (slime != null)
					{
						LPShapeTools.DestroyLPFixture(slime);
						UnityEngine.Object.Destroy(slime);
					}
				}
			}
			// Shows the wrong-tag marker at the contact point and freezes time. The timer callback
			// restores time, hides the marker and calls GameOver(false). FixedUpdate has already
			// set isGameOver by then, and GameOver does not check that flag.
			if (eventID == EventID.EV_FC_WRONG_TAG)
			{
				Vector3 position = (Vector3)paramList[0];
				this.wrongTag.transform.position = position;
				this.wrongTag.SetActive(true);
				FrameWork.Timer.create(delegate
				{
					Time.timeScale = 1f;
					this.wrongTag.SetActive(false);
					this.GameOver(false);
				}, 1f, true, 1, null);
				Time.timeScale = 0f;
			}
		}

		/// <summary>
		/// Clearing the slime lists only drops the references (the slime objects stay in the
		/// scene), and isGameOver stops all further checks and spawns.
		/// </summary>
		public override void GameOver(bool isWin)
		{
			this.isGameOver = true;
			this.SlimeBList.Clear();
			this.SlimeAList.Clear();
			if (isWin)
			{
				FrameWork.SoundEvent marioWinSound = this.Boot<BootStrap>().marioWinSound;
				if (marioWinSound != null)
				{
					marioWinSound.play();
				}
			}
			else
			{
				FrameWork.SoundEvent marioLoseSound = this.Boot<BootStrap>().marioLoseSound;
				if (marioLoseSound != null)
				{
					marioLoseSound.play();
				}
			}
			FrameWork.EventManager.dispatchEvent(EVENT.Game_stopTiming, new object[]
			{
				isWin
			});
			// A win records this game in betaExtraGame and saves before starting the reward
			// coroutine; a loss schedules a replay.
			if (isWin)
			{
				Singleton<GConfig>.Instance.betaExtraGame.Add(Constant.ITEM_MARIOBROS_GAME);
				Singleton<GConfig>.Instance.saveData();
				base.StartCoroutine(this.ienumeratorGameOver());
			}
			else
			{
				base.StartCoroutine(this.ienumeratorReplayGame());
			}
		}

		/// <summary>
		/// Waits 5 seconds of scaled time, then reports the win and asks for the reward.
		/// </summary>
		private IEnumerator ienumeratorGameOver()
		{
			yield return new WaitForSeconds(5f);
			FrameWork.EventManager.dispatchEvent(EVENT.FcGame_isWin, new object[]
			{
				true
			});
			FrameWork.EventManager.dispatchEvent(EVENT.FcGame_claimReward, new object[0]);
			yield break;
		}

		/// <summary>
		/// Waits 3 seconds of scaled time, then asks to replay the Mario console game.
		/// </summary>
		private IEnumerator ienumeratorReplayGame()
		{
			yield return new WaitForSeconds(3f);
			FrameWork.EventManager.dispatchEvent(EVENT.FcGame_replay, new object[]
			{
				(int)GameConsoleType.Mario
			});
			yield break;
		}

		/// <summary>
		/// Registers a jelly made elsewhere so that the collision checks, destroyers and power
		/// button handle it. Type 0 goes to the A list and any other value goes to the B list.
		/// </summary>
		public void AddJelly(GameObject jelly, int type)
		{
			if (type == 0)
			{
				this.JellyAList.Add(jelly);
			}
			else
			{
				this.JellyBList.Add(jelly);
			}
		}

		private delegate void func(GameObject obj);
	}
}
