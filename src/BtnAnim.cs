/*
 * Toggles the Animator's "open" state when the scene button is clicked. It then disables the
 * button and marks the fixture dirty for 1.5 seconds, after which a coroutine clears the dirty
 * flag and enables the button again.
 */
using UnityEngine;
using System.Collections;
using FrameWork;
using Game;

public class BtnAnim : UIMonoBehaviour {

    private Animator _animator;
    private SceneButton _sceneBtn;
    private bool _flag;
    private LPFixtureBox _fixbox;
    private LPBody _lpbody;
	// Use this for initialization
	void Awake () {
        _animator = GetComponent<Animator>();
        _sceneBtn = GetComponent<SceneButton>();
        _fixbox = GetComponent<LPFixtureBox>();
        _lpbody = GetComponent<LPBody>();
        // Needs a SceneButton on the same object; Awake reads it before registering the click.
        SetBtnClick(_sceneBtn.gameObject, onClick);
	}
	
    void onClick(GameObject obj)
    {
        Debug.Log("OnClick");
        _flag = !_flag;
        _animator.SetBool("open", _flag);
        float time = _animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        _sceneBtn.interactable = false;
        // The fixture and the coroutine use the same 1.5 seconds, so the button stays locked for
        // the whole animation.
        _fixbox.setDirtyTime(1.5f);
        StartCoroutine(ienumFixBox(1.5f));
    }

    IEnumerator ienumFixBox(float time)
    {
        yield return new WaitForSeconds(time);
        _fixbox.isDirty = false;
        _sceneBtn.interactable = true ;
    }
}
