/*
 * Drives one selectable item entry inside an ItemView. initAll fills every field the other methods
 * use, so it must run first. It sets the icon, the tint and the localized tip, and wires the
 * button so a click dispatches ITEM_SELECTED with this game object. onSelect and unSelect swap the
 * tint and shift the entry sideways by the view's clickOffset, so their calls should pair up.
 * Hovering moves the view's shared itemDesc panel next to the entry and shows it.
 */
using UnityEngine;
using UnityEngine.UI;
using FrameWork;
using LitJson;
using UIFrameWork;

namespace Game
{
    public class ItemCmpt : MonoBehaviour
    {

        Image _viewBg;
        Image _viewIcon;
        UIButton _viewBtn;
        
        GameObject _tip;
        /// <summary>
        /// Stays -1 until initAll stores the real id; the tip key is this id plus
        /// Constant.ITEM_TIP_BASE.
        /// </summary>
        int itemId = -1;
        public ItemView ItemView { get; set; }
        public void initAll(Sprite icon, int itemID)
        {
            this.itemId = itemID;

            this.ItemView = transform.GetParent<ItemView>();

            _viewBg = this.gameObject.GetComponent<Image>();
            _viewIcon = gameObject.F<Image>("icon");
            _viewBtn = gameObject.GetComponent<UIButton>();
            _tip = gameObject.F("description");
            // The same grey-blue tint that unSelect restores, marking the unselected look.
            _viewBg.color = new Color(0.6f, 0.6f, 0.7f);
            _viewIcon.sprite = icon;
            gameObject.SetActive(true);

            Localization localization = transform.GetChild<Localization>();
            if (localization != null)
            {
                localization.setLang(itemID + Constant.ITEM_TIP_BASE);
            }

            // The entry's own tip stays hidden; hover text is shown in the view's shared itemDesc
            // instead.
            _tip.SetActive(false);

            _viewBtn.onClick.AddListener(() =>
            {
                EventManager.dispatchEvent((int)EWINDOWS_EVENT.ITEM_SELECTED, this.gameObject);
            });

            _viewBtn.DeleOnPointerEnter += ItemPointerEnter;
            _viewBtn.DeleOnPointerExit += ItemPointerExit;
        }

        public void onSelect()
        {
            
            _viewBg.color = new Color(1,0.7f,0,0.7f);
            Vector3 pos = transform.localPosition;
            // unSelect subtracts the same clickOffset, so two onSelect calls without an unSelect
            // between them leave the entry offset twice.
            pos.x += ItemView.clickOffset;
            transform.localPosition = pos;
        }

        public void unSelect()
        {
            _viewBg.color = new Color(0.6f, 0.6f, 0.7f);
            Vector3 pos = transform.localPosition;
            pos.x -= ItemView.clickOffset;
            transform.localPosition = pos;
            
        }

        /// <summary>
        /// Moves the entry down one row, e.g. from y=0 to y=-40 when rowHeight is 40.
        /// </summary>
        public void arrangePos()
        {
            Vector3 pos = transform.localPosition;
            pos.y -= ItemView.rowHeight;
            transform.localPosition = pos;
        }

        public void ItemPointerEnter(UIButton obj)
        {
            _tip.SetActive(false);
            if (ItemView.itemDesc)
            {
                Localization localization = ItemView.itemDesc.GetChild<Localization>();
                if (localization != null)
                {
                    localization.setLang(itemId + Constant.ITEM_TIP_BASE);
                }
                
                // Places the shared panel 10 units right of and 2 units below this entry, in world
                // space.
                ItemView.itemDesc.transform.position = new Vector3(transform.position.x + 10f, transform.position.y - 2, transform.position.z);
                ItemView.itemDesc.SetActive(true);
            }
        }

        public void ItemPointerExit(UIButton obj)
        {
            _tip.SetActive(false);
            if (ItemView.itemDesc)
            {
                ItemView.itemDesc.SetActive(false);
            }
        }

        public void destroy()
        {
            // Destroys the whole game object, not just this component.
            Destroy(gameObject);
        }
    }
}
