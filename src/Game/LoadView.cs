/*
 * Drives the save-slot window. Start looks up three child SaveItem slots named "1", "2" and "3",
 * binds each one to this view and to its save type, and marks as continuable the slot whose type
 * matches the last scene type in GConfig. When GConfig holds no save info, the first slot is
 * selected by default. OnEnable and reset re-apply each slot's type each time the window is shown
 * or reset. The window hooks set its ID, show mode and background blur.
 */
using System.Collections.Generic;
using FrameWork;
using UIFrameWork;
namespace Game
{
    public class LoadView : UIBaseWindow
    {
        /// <summary>
        /// Start fills this in slot order, so ItemList[0] is the first-save slot that gets
        /// auto-selected when there are no saves.
        /// </summary>
        public List<SaveItem> ItemList;
        public UIButton btnBack;

        void Start()
        {

            ItemList = new List<SaveItem>();
            SaveItem itemSave1 = this.gameObject.F<SaveItem>("1");
            itemSave1.setLoadView(this);
           
            itemSave1.setType(saveType.FIRSSAVE);
            ItemList.Add(itemSave1);

            SaveItem itemSave2 = this.gameObject.F<SaveItem>("2");
            itemSave2.setLoadView(this);
            
            itemSave2.setType(saveType.SCCONDSAVE);
            ItemList.Add(itemSave2);

            SaveItem itemSave3 = this.gameObject.F<SaveItem>("3");
            itemSave3.setLoadView(this);
            
            itemSave3.setType(saveType.THIRDSAVE);
            ItemList.Add(itemSave3);


            foreach(var item in ItemList)
            {
                // Skipping NONE means no slot is marked when no scene has been recorded yet.
                if (item.type == GConfig.GetInstance().lastSceneType && item.type!=saveType.NONE)
                {
                    item.setContinue();
                }
            }
            // With an empty save dictionary the first slot is selected; onSelect is called with
            // null in place of a sender.
            if (GConfig.GetInstance().dictSaveInfo.Count == 0)
            {
                ItemList[0].onSelect(null);
            }

            btnBack = this.gameObject.F<UIButton>("back");
            SetBtnClick(btnBack, onBack);
        }

        void OnEnable()
        {

            foreach (var item in ItemList)
            {
                if (item.type == GConfig.GetInstance().lastSceneType && item.type != saveType.NONE)
                {
                    item.setContinue();
                }
                else
                {
                    // Re-applies the slot's current type, the same call Start used to set the slot
                    // up.
                    item.setType(item.type);
                }
                if (GConfig.GetInstance().dictSaveInfo.Count == 0)
                {
                    ItemList[0].onSelect(null);
                }
            }
        }

        public void reset()
        {
            // On an empty list the loop is skipped and nothing changes.
            if (ItemList.Count > 0)
            {
                foreach (var item in ItemList)
                {
                    item.setType(item.type);
                }
            }
        }

        public void onBack(UIButton obj)
        {
            ViewManager.GetInstance().ReturnWindow();
            // Outside the logo scene, going back also reopens the settings window; on the logo
            // scene only the return happens.
            if (!DWSceneManager.GetInstance().isLogoScene)
            {
                ViewManager.GetInstance().ShowWindow(UIFrameWork.WindowID.WindowID_Setting);
            }
            
        }
        public override void InitWindowOnAwake()
        {
            windowID = UIFrameWork.WindowID.WindowID_Load;
            base.InitWindowOnAwake();
            InitWindowData();

            // Records this window as ViewManager's current local window.
            ViewManager.GetInstance().localWindowID = UIFrameWork.WindowID.WindowID_Load;
        }

        public override void ShowWindow()
        {
            base.ShowWindow();
            // Blur is switched on after the base show, and HideWindow switches it off before the
            // base hide, so the two calls stay paired.
            ViewManager.GetInstance().setBlur(true);
        }

        public override void HideWindow(System.Action action = null)
        {
            ViewManager.GetInstance().setBlur(false);
            base.HideWindow(action);
        }

        public override void InitWindowData()
        {
            base.InitWindowData();

            // Uses the NeedBackHide show mode, the same as the collection window.
            windowData.showMode = UIFrameWork.UIWindowShowMode.NeedBackHide;
            windowData.windowType = UIWindowType.Normal;
            windowData.colliderMode = UIWindowColliderMode.Normal;
        }

    }
}
