/*
 * Collection panel with a 25-cell grid and a title and description area. init creates one slot per
 * InventoryShow id and fills the rest of the 25 cells with empty slots. Every slot is refreshed
 * each time the panel is enabled. A CLICK_OTHER_SLOT event from a slot fills in the title and
 * either the item's description or a placeholder text.
 */
using System.Collections.Generic;
using System;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using FrameWork;
using Game;

public class InventoryCollectionUI :BaseEntity
{
    public Text m_textTitle;
    public Text m_textDesc;

    public ScrollRect m_scroll;
    public RectTransform m_scrollContent;
    public GameObject m_grid;

    /// <summary>
    /// Description ids are derived as id - baseTitleId + baseDescId, so 603 maps to 653.
    /// </summary>
    public int baseTitleId = 600;
    public int baseDescId = 650;

    /// <summary>
    /// Localization ids of the items shown in order; each string has the form title_iconName.
    /// </summary>
    public int[] InventoryShow = new int[6] { 600, 601, 602, 603, 604, 605 };

    List<InventorySlot> allSlotList = new List<InventorySlot>();
    public bool isLogo = false;
    

    public override void init()
    {
        m_textTitle.text = string.Empty;
        m_textDesc.text = string.Empty;

        // Always exactly 25 slots; empty ones get -1, and ids past index 24 get no slot.
        for (int i = 0; i < 25; i++ )
        {
            if (i < InventoryShow.Length)
            {
                createSlot(InventoryShow[i]);
            }
            else
            {
                createSlot(-1);
            }
        }

        // With 25 or fewer entries, scrolling is turned off and the content is fixed at 650 high.
        if (InventoryShow.Length <= 25) 
        {
            m_scroll.vertical = false;
            m_scrollContent.localPosition = Vector3.zero;
            m_scrollContent.sizeDelta = new Vector2(0f, 650f);
        }

    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Before init, allSlotList is empty and this does nothing.
        refreshAllSlot();
    }

    void createSlot(int id)
    {
        GameObject obj = ResManager.createSingle("Prefab/UI/InventorySlot");
        obj.transform.parent = m_grid.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.one;

        InventorySlot slot = obj.GetComponent<InventorySlot>();
        slot.Init(id, isLogo);

        allSlotList.Add(slot);
    }

    void refreshAllSlot()
    {
        for (int i = 0; i < allSlotList.Count; i++)
		{
		    allSlotList[i].refresh();
		}
    }


	#region EventHandler
	
	public override List<int> EventList
	{
		get
		{
			List<int> list = new List<int>();
			
			list.Add(EventKey.CLICK_OTHER_SLOT);
			
			return list;
		}
	}
	
	public override void handleEvent(int eventID,params object[] paramList)
	{
		if (eventID == EventKey.CLICK_OTHER_SLOT)
		{
			int id = (int)paramList[0];

            string title = LanguageManager.Instance.getLocalization(id);
            // The part before the underscore is the title; InventorySlot uses the second part as
            // the icon name.
            string[] titleAndStr = title.Split('_');
            
            m_textTitle.text = titleAndStr[0];


            if (CollectionManager.Instance.checkItemCollected(id, isLogo))
            {
                m_textDesc.text = LanguageManager.Instance.getLocalization(id - baseTitleId + baseDescId).Replace("\\n","\n");
            }
            else
            {
                // Uncollected items show localization string 700 instead of their description.
                m_textDesc.text = LanguageManager.Instance.getLocalization(700);
            }
            

		}




        
	}
	
	#endregion
}
