/*
 * Debug panel that lists the scene's pick or place item events as GUI toggles and moves the camera
 * to an event when its toggle is switched on. The inspector flags are polled on every OnGUI call,
 * so changing testPick or testPlace at runtime rebuilds the list.
 */
using Game;
using FrameWork;
using UnityEngine;
public class ItemTest : MonoBehaviour
{
	public bool testPick;

	public bool testPlace;

	public bool autoPick;

	private PickItemEvent[] _pickEvs;

	private PlaceItemEvent[] _placeEvs;

	private bool[] _toggles;

	private bool _pickState;

	private bool _placeState;

	private BaseEvent[] _selectEvs;

	private void Start()
	{
		_pickEvs = FindObjectsOfType<PickItemEvent>();
		_placeEvs = FindObjectsOfType<PlaceItemEvent>();
		_pickState = (this._placeState = false);
		checkToggle();
	}

	/// <summary>
	/// Acts only when a flag has turned on since the last call. Pick wins if both turn on together,
	/// and turning a flag off keeps the current list. A new list starts with every toggle off.
	/// </summary>
	private void checkToggle()
	{
		if (testPick && testPick != _pickState)
		{
			if (_pickEvs.Length > 0)
			{
				_toggles = new bool[_pickEvs.Length];
				_selectEvs = _pickEvs;
			}
		}
		else if (testPlace && testPlace != _placeState && _placeEvs.Length > 0)
		{
			_toggles = new bool[_placeEvs.Length];
			_selectEvs = _placeEvs;
		}
		_pickState = testPick;
		_placeState = testPlace;
		// One-shot: every pick event is dispatched once as PICK_ITEM, then the flag clears.
		if (autoPick)
		{
			for (int i = 0; i < _pickEvs.Length; i++)
			{
				EventManager.dispatchEvent(PickItemEventType.PICK_ITEM, _pickEvs[i]);
			}
			autoPick = false;
		}
	}

	private void OnGUI()
	{
		checkToggle();
		if (_toggles != null)
		{
			for (int i = 0; i < _toggles.Length; i++)
			{
				if (!(_selectEvs[i] == null))
				{
					string text = _selectEvs[i].name;
					bool wasOn = _toggles[i];
					_toggles[i] = GUILayout.Toggle(_toggles[i], text, new GUILayoutOption[0]);
					// Moves the camera only on the off-to-on change, not on every call while the
					// toggle stays on; two named events use fixed positions instead of their own.
					if (_toggles[i] && wasOn != _toggles[i])
					{
						if (_selectEvs[i].name == "Item_trick")
						{
							MonoExtension.Boot<BootStrap>(this).CameraView.transform.position = new Vector3(-30.42f, 27.44f, 0f);
						}
						else if (_selectEvs[i].name == "ItemPlace_coin")
						{
							MonoExtension.Boot<BootStrap>(this).CameraView.transform.position = new Vector3(-5.62f, -102.72f, 0f);
						}
						else
						{
							MonoExtension.Boot<BootStrap>(this).CameraView.transform.position = _selectEvs[i].transform.position;
						}
					}
				}
			}
		}
	}
}
