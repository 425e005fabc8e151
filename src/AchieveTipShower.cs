/*
 * Shows a tip or achievement popup that opens on hover or automatically, and otherwise collapses
 * to a small icon. Start localizes both texts, lays them out by tip type and subscribes to two
 * achievement notifications. Update first waits on the linked triggerEvent: it either auto-opens
 * the popup and schedules delayHideTips, or silently switches to hover mode. After that, the
 * pointer callbacks only set isEnter and isExit, and Update turns them into showDetail or
 * hideDetail calls. showDetail enlarges the collider to cover the opened background, so the
 * pointer stays inside it; hideDetail shrinks it back.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using FrameWork;
using Steamworks;
using Game;
using System;

public class AchieveTipShower : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    const float delayTime = 5f;

    public int textId;
    public int titileId;

    public GameObject defaultIcon;
    public GameObject detailPart;

    public GameObject achieveIcon;

    public RectTransform bgRect;

    public Text achieveTipText;
    public Text achieveTipTitleText;

    public AchieveTipType type = AchieveTipType.Tip;

    /// <summary>
    /// While true, OnPointerEnter does nothing and OnPointerExit never requests a hide;
    /// delayHideTips and the resume path in Update clear it.
    /// </summary>
    public bool inAutoStatus = true;

    BoxCollider2D m_collider;

    public bool isActive = false;

    public Achievement AchieveType;

    public TriggerEvent triggerEvent;

    /// <summary>
    /// Divisor that turns the background's sizeDelta into collider units in showDetail.
    /// </summary>
    float unit = 230f;
    /// <summary>
    /// Collider offset and size used while collapsed; hideDetail applies them.
    /// </summary>
    Vector2 hideOffset = new Vector4(0f, 0.56f);
    Vector2 hideSize = new Vector2(0.24f, 0.24f);

    /// <summary>
    /// isEnter and isExit are set by the pointer callbacks and consumed in Update; enterSecond
    /// counts hover time; inTween stops showDetail from firing again until an exit or auto hide
    /// resets it.
    /// </summary>
    bool isEnter = false;
    bool isExit = false;
    float enterSecond = 0f;
    bool inTween = false;

    bool isShow = false;

    /// <summary>
    /// Once true, Update stops polling triggerEvent; setActive can set it from outside.
    /// </summary>
    bool isActivated = false;

    public SoundEvent achieveOpenSound;
    public SoundEvent tipOpenSound;
    public SoundEvent tipCloseSound;

    void Start()
    {
        m_collider = this.GetComponent<BoxCollider2D>();
        isEnter = false;
        enterSecond = 0f;
        inTween = false;
        isShow = false;
        isActivated = false;
        // Localized strings hold line breaks as a backslash followed by n, and Replace turns each
        // into a real newline.
        achieveTipText.text = Singleton<LanguageManager>.Instance.getLocalization(textId).Replace("\\n","\n");
        achieveTipText.font = BootStrap.GetInstance<BootStrap>().getFont();
        achieveTipTitleText.text = Singleton<LanguageManager>.Instance.getLocalization(titileId).Replace("\\n", "\n");
        achieveTipTitleText.font = BootStrap.GetInstance<BootStrap>().getFont();
        // A Tip has no title, so its text sits higher at -25; an Achieve drops the text to -80
        // below the visible title.
        if (type == AchieveTipType.Tip)
        {
            
			 achieveTipText.rectTransform.localPosition = new Vector3(0f, -25f, achieveTipText.rectTransform.localPosition.z);
            achieveTipText.gameObject.SetActive(true);
            achieveTipTitleText.gameObject.SetActive(false);
        }
        else if (type == AchieveTipType.Achieve)
        {
            achieveTipText.rectTransform.localPosition = new Vector3(0f, -80f, achieveTipText.rectTransform.localPosition.z);
            achieveTipText.gameObject.SetActive(true);
            achieveTipTitleText.gameObject.SetActive(true);
        }

		// The notification names are the same as the two handler methods below.
		NotificationCenter.DefaultCenter().AddObserver(this, "OnAchieveColor");
		NotificationCenter.DefaultCenter().AddObserver(this, "ResumeAchieveColor");

        // Collapses silently, which enables one icon; the next two lines then hide both, so
        // nothing shows until Update opens or collapses the widget again.
        hideDetail(false);

        defaultIcon.SetActive(false);
        achieveIcon.SetActive(false);
    }

	protected void OnAchieveColor(Notification note)
	{
		// note.data carries a boxed int, and only the widget whose AchieveType matches reacts;
		// this handler also asks AchieveEffectManager to play the achievement effect, while the
		// resume one only relights the "bg" child.
		Achievement type = (Achievement)(int)note.data;
		if (type == AchieveType)
		{
			GameObject lightObj = achieveIcon.F("bg");
			AchieveEffectManager.getInstance().showAchievement(titileId);
			if (lightObj)
			{
				lightObj.SetActive(true);
			}
		}
	}

	protected void ResumeAchieveColor(Notification note)
	{
		Achievement type = (Achievement)(int)note.data;
		if (type == AchieveType)
		{
			GameObject lightObj = achieveIcon.F("bg");
			if (lightObj)
			{
				lightObj.SetActive(true);
			}
		}
	}

    void Update()
    {
        // With no triggerEvent assigned, this gate is skipped and hover works at once.
        if (!isActivated && triggerEvent)
        {
            if (triggerEvent.isCanShowTips)
            {
                showDetail();
                // The auto-opened popup closes after BootStrap's tipAutoHideTime.
                Invoke("delayHideTips", BootStrap.GetInstance<BootStrap>().tipAutoHideTime);
                isActivated = true;
                return;
            }
            else if(triggerEvent.IsResumeActive)
            {
               	// Resume path: collapse without sound and allow hover; there is no return, so
               	// hover handling also runs this frame.
               	isActivated = true;
				hideDetail(false);
				inAutoStatus = false;
            }
            else
            {
                return;
            }
        }

        if (isEnter)
        {
            if (isShow)
            {
                return;
            }

            // Hover must last over 0.3 s; at 60 fps that is the 19th frame, since 18 × 0.0167 is
            // just 0.3.
            enterSecond += Time.deltaTime;
            if (enterSecond > 0.3f && !inTween)
            {
                inTween = true;
                showDetail();
            }
        }

        if (isExit)
        {
            isExit = false;
            hideDetail();
        }
    }

    void showDetail()
    {
        defaultIcon.SetActive(false);
        isShow = true;

        // Texts start fully transparent and fade in at 0.4 s, after the two-stage scale-up has
        // finished.
        achieveTipText.color = new Color(1f, 1f, 1f, 0f);
        achieveTipTitleText.color = new Color(0.64f, 0.92f, 1f, 0f);

        if (type == AchieveTipType.Tip)
        {
            // The background is 700 wide; its height is the text's preferred height plus 60 for a
            // Tip, or plus 110 for an Achieve to leave room for the title.
            bgRect.sizeDelta = new Vector2(700f, achieveTipText.preferredHeight + 60f);

            if (tipOpenSound != null)
            {
                tipOpenSound.play();
            }
        }
        else if (type == AchieveTipType.Achieve)
        {
            bgRect.sizeDelta = new Vector2(700f, achieveTipText.preferredHeight + 110f);

            if (achieveOpenSound != null)
            {
                achieveOpenSound.play();
            }
        }
       
        // Starting from zero scale, the first tween grows only Y to 0.0025 over 0.2 s, then the
        // second grows X and Z over the next 0.2 s.
        bgRect.localScale = Vector3.zero;
        detailPart.SetActive(true);
        iTween.ScaleTo(bgRect.gameObject, iTween.Hash("time", 0.2f, "easeType", iTween.EaseType.linear, "islocal", true, "scale", new Vector3(0f, 0.0025f, 0f)));
        iTween.ScaleTo(bgRect.gameObject, iTween.Hash("delay", 0.2f, "time", 0.2f, "easeType", iTween.EaseType.linear, "islocal", true, "scale", new Vector3(0.0025f, 0.0025f, 0.0025f)));

        iTween.ColorTo(achieveTipText.gameObject, iTween.Hash("delay", 0.4f, "time", 0.2f, "easeType", iTween.EaseType.linear, "islocal", false, "color", new Color(1f, 1f, 1f, 1f)));
        iTween.ColorTo(achieveTipTitleText.gameObject, iTween.Hash("delay", 0.4f, "time", 0.2f, "easeType", iTween.EaseType.linear, "islocal", false, "color", new Color(0.64f, 0.92f, 1f, 1f)));

        // Example: a Tip with preferredHeight 170 gives a height of 230, so the collider height is
        // 230/230/2+0.2 = 0.7 and offsetY is 0.5-0.25+0.06 = 0.31.
        float colliderHeight = ((bgRect.sizeDelta.y / unit) / 2) + 0.2f;
        float colliderWidth = 1.75f;
        float offsetX = 0f;
        float offsetY = 0.5f - (bgRect.sizeDelta.y / unit / 4) + 0.06f;

        m_collider.offset = new Vector2(offsetX, offsetY);
        m_collider.size = new Vector2(colliderWidth, colliderHeight);
    }

    void hideDetail(bool isWithSound = true)
    {
        isShow = false;
        detailPart.SetActive(false);

        if (type == AchieveTipType.Tip)
        {
            defaultIcon.SetActive(true);
            achieveIcon.SetActive(false);
        }
        else if (type == AchieveTipType.Achieve)
        {
            defaultIcon.SetActive(false);
            achieveIcon.SetActive(true);
        }

        if (tipCloseSound != null && isWithSound)
        {
            tipCloseSound.play();
        }

        m_collider.offset = hideOffset;
        m_collider.size = hideSize;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // An enter that happens in the same frame as a left mouse press is ignored.
        if (Input.GetMouseButtonDown(0))
        {
            return;
        }
        if (!inAutoStatus)
        {
            showTips();
        }
    }

    public void setActive()
    {
        isActivated = true;
    }

    /// <summary>
    /// Only raises isEnter, so showDetail still waits for the 0.3 s hover in Update; autoHide also
    /// schedules delayHideTips.
    /// </summary>
    public void showTips(bool autoHide = false)
    {
        Debug.Log("Tip In");
        isEnter = true;
        isExit = false;

        if (autoHide)
        {
            Invoke("delayHideTips", BootStrap.GetInstance<BootStrap>().tipAutoHideTime);
        }
        
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isEnter = false;
        enterSecond = 0f;

        // A hide is requested only when the popup is open and hover mode is on; resetting inTween
        // lets the next hover reopen it.
        if (!inAutoStatus && isShow)
        {
            Debug.Log("Tip Out");
            isExit = true;
            inTween = false;
        }
    }

    /// <summary>
    /// Ends auto mode: collapses with the close sound and hands control to hover.
    /// </summary>
    void delayHideTips()
    {
        hideDetail();
        inAutoStatus = false;
        inTween = false;
    }
}
