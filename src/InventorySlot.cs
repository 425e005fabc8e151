/*
 * One cell of the collection grid. Init binds it to a localization id. A positive id gets a click
 * that dispatches CLICK_OTHER_SLOT, an icon loaded from "Collections/" plus the text after the
 * underscore, and a white or grey tint by collected state. Zero or negative ids give a disabled
 * empty cell. refresh rechecks only the collected tint.
 */
using UnityEngine;
using UnityEngine.UI;

using FrameWork;
using Game;

public class InventorySlot : MonoBehaviour {

    public Button slotBtn;
    public Image itemImage;
    public Image bgImage;

    private int collectionId;
    private Color defaultColor = new Color(0.14f, 0.14f, 0.14f, 0.627f);
    private Color greyColor = new Color(0.3f, 0.3f, 0.3f, 1f);
    /// <summary>
    /// Passed through to CollectionManager as the second argument of checkItemCollected.
    /// </summary>
    private bool isGlobal;


    public void Init(int id,bool isGlobal)
    {

        collectionId = id;
        this.isGlobal = isGlobal;

        // Both -1 and 0 produce an empty, unclickable cell with the dark default background.
        if (id > 0)
        {
            slotBtn.onClick.AddListener(() => {
                
                // The listener reads the collectionId field when clicked.
                EventManager.dispatchEvent(EventKey.CLICK_OTHER_SLOT, collectionId);

            });

            string title = LanguageManager.Instance.getLocalization(id);
            string[] titleAndStr = title.Split('_');

            Texture2D texture = ResManager.loadIcon("Collections/"+ titleAndStr[1]);
            // The sprite covers the whole texture with a centered pivot.
            itemImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            itemImage.enabled = true;
            slotBtn.enabled = true;
            
            bgImage.color = Color.white;

            if (CollectionManager.Instance.checkItemCollected(id,isGlobal))
            {
                itemImage.color = Color.white;
            }
            else
            {
                itemImage.color = greyColor;
            }
        }
        else
        {
            itemImage.enabled = false;            
            slotBtn.enabled = false;
            bgImage.color = defaultColor;
        }
    }

    public void refresh()
    {
        // Also runs for empty cells with their stored id; their tint changes, but the image stays
        // disabled.
        if (CollectionManager.Instance.checkItemCollected(collectionId,isGlobal))
        {
            itemImage.color = Color.white;
        }
        else
        {
            itemImage.color = greyColor;
        }

    }

}
