/*
 * Fades out and disables a blocking object once its gate trigger opens. While showing, each frame
 * hideSprite lowers the alpha of the child renderer found as bg along an ease-in-out curve over
 * ChangeTime seconds, and deleteLpBoxes removes the object's LP polygon fixtures and disables its
 * BoxCollider2D. When the curve reaches 1, the GameObject is deactivated and this component is
 * destroyed.
 */
using UnityEngine;
using FrameWork;

public class Cat : MonoBehaviour
{
    public Game.GateEvent Trigger;
    
    private AnimationCurve curve;
    protected float ChangeTime = 1.0f;
    protected float nowtime;
    protected float mult = 1;
    private Renderer sprite;
    private bool isShowing;
    private LPFixturePoly[] lpBoxs;
    // Use this for initialization
    void Start()
    {
        isShowing = false;
        curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        sprite = gameObject.F<Renderer>("bg");
    }
    void Update()
    {
        if (Trigger != null && Trigger.IsOpen)
        {
            isShowing = true;
        }

        if (isShowing)
        {
            hideSprite();
            deleteLpBoxes();
        }
    }

    void deleteLpBoxes()
    {
        lpBoxs = gameObject.GetComponents<LPFixturePoly>();
        foreach(var box in lpBoxs)
        {
            box.Delete();
        }
        if(GetComponent<BoxCollider2D>() != null)
        {
            GetComponent<BoxCollider2D>().enabled = false;
        }
    }
    void hideSprite()
    {
        if (curve != null && sprite != null)
        {
            float per = 0;
            nowtime += Time.deltaTime * mult;
            if (nowtime >= ChangeTime)
            {
                isShowing = false;
                mult = 1f;
            }
            else if (nowtime <= 0)
            {
                mult = 1f;
                isShowing = false;
            }
            // Example with ChangeTime 1: nowtime 0.5 gives curve value 0.5 and alpha 0.5, and at
            // nowtime 1 the value is 1 and the object is switched off.
            per = curve.Evaluate(nowtime / ChangeTime);


            sprite.material.color = new Color(1, 1, 1, 1 - per);
            if (per >= 1)
            {
                gameObject.SetActive(false);
                Destroy(this);
            }

        }
    }
}
