/*
 * Fades in a detail text when the pointer rests on this object. Pointer enter starts a timer that
 * Update advances each frame. After 0.5 seconds the detail object is shown, and its TextMesh alpha
 * ramps up over the next 0.8 seconds. Pointer exit resets the timer, makes the text transparent
 * and hides it.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class AchieveTooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public int achieveId;
    public GameObject detailObj;
    private bool isEnter;
    private float enterSecond;
    private Color emptyColor = new Color(0.8f,0.8f,0.8f,0);

	// Use this for initialization
	void Start () {
        isEnter = false;
        enterSecond = 0;
        detailObj.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
        if (isEnter)
        {
            enterSecond += Time.deltaTime;
            if (enterSecond>0.5f)
            {
                detailObj.SetActive(true);
                // At 0.9 s the alpha is (0.9 - 0.5) / 0.8 = 0.5; Lerp clamps it at 1 from 1.3 s
                // on.
                detailObj.GetComponent<TextMesh>().color = new Color(0.8f,0.8f,0.8f, Mathf.Lerp(0,1,(enterSecond-0.5f)/0.8f));
                Debug.Log(detailObj.GetComponent<TextMesh>().color.a);
            }
        }
	}

    public void OnPointerEnter(PointerEventData eventData)
    {
        isEnter = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isEnter = false;
        enterSecond = 0;
        detailObj.GetComponent<TextMesh>().color = emptyColor;
        detailObj.SetActive(false);
    }
}
