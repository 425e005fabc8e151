/*
 * Base MonoBehaviour for UI scripts, with helpers that attach click listeners to buttons. The
 * listeners play the bootstrap's menu sound before invoking the caller's callback; the helpers can
 * also install a double-click handler on a UIButton.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UIFrameWork;
using Game;

namespace FrameWork
{
    public class UIMonoBehaviour : MonoBehaviour
    {
        protected delegate void ObjCallBack(GameObject obj);
        protected delegate void BtnCallBack(UIButton obj);
        
        protected void SetBtnClick(GameObject btnObj, ObjCallBack onClick)
        {
            // An object without a Button component silently gets no listener.
            Button btn = btnObj.GetComponent<Button>();
            if (btn != null)
            {
                btn.onClick.AddListener(() => {
                    // The sound is looked up on each click, not at registration.
                    SoundEvent sound = ABootStrap.GetInstance<BootStrap>().menuClickSound;
                    if (sound != null)
                    {
                        sound.play();
                    }
                    onClick(btnObj); 
                });
            }
        }

        protected void SetBtnClick(UIButton btnObj, BtnCallBack onClick,bool isEnterGame=false)
        {
            if (btnObj != null)
            {
                btnObj.onClick.AddListener(() => 
                {
                   
                    SoundEvent sound = ABootStrap.GetInstance<BootStrap>().menuClickSound;
                    // Enter-game buttons use the enter-game sound in place of the click sound; if
                    // that is null, nothing plays.
                    if (isEnterGame)
                    {
                        sound = ABootStrap.GetInstance<BootStrap>().menuEnterGameSound;
                    }
                    
                    if (sound != null)
                    {
                        sound.play();
                    }
                    
                    onClick(btnObj);
                });
            }
        }

        protected void SetBtnDoubleClick(UIButton btnObj, UIButton.DelegateBtnCallback onDoubleClick)
        {
            if (btnObj != null)
            {
                // This replaces any earlier handler. UIButton.Start only hooks its update when
                // this is already set, so assign it before Start runs.
                btnObj.onDoubleClick = onDoubleClick;
            }
        }
    }
}
