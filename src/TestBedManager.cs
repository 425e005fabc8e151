/*
 * A persistent test-bed helper. It locks landscape orientation and single touch, quits on Escape,
 * and draws two square buttons, a quarter of the screen height wide, that step through scenes in
 * build order.
 */
using UnityEngine;

public class TestBedManager : MonoBehaviour
{

	void Start ()
	{
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		Input.multiTouchEnabled = false;
		DontDestroyOnLoad(gameObject);
	}

	void Update ()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
			Application.Quit();
	}

	void OnGUI()
	{
		if (GUI.Button(new Rect(0.0f, 0.0f, Screen.height / 4.0f, Screen.height / 4.0f), "Last Scene"))
		{
			// Wraps at both ends: with 5 scenes and scene 0 loaded, "Last Scene" loads 4, and from
			// 4 "Next Scene" loads 0.
			int scene = Application.loadedLevel - 1;
			if (scene < 0)
				scene = Application.levelCount - 1;
			Application.LoadLevel(scene);
		}
		else if (GUI.Button(new Rect(Screen.width - Screen.height / 4.0f, 0.0f, Screen.height / 4.0f, Screen.height / 4.0f), "Next Scene"))
		{
			int scene = Application.loadedLevel + 1;
			if (scene > Application.levelCount - 1)
				scene = 0;
			Application.LoadLevel(scene);
		}
	}
}
