/*
 * Extends the UI Button so that hovering plays the bootstrap's menu mouse-over sound, tints any
 * attached SpriteRenderer and its material to the highlighted colour, then passes the button
 * itself to an optional listener. Leaving the pointer restores the normal colour.
 */
using FrameWork;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace Game {
    public class SceneButton : Button {
        [HideInInspector]
        public int index;
        /// <summary>
        /// Optional listener set by the owner. It is called with this instance after the sound and
        /// the tint, so one handler can serve several buttons.
        /// </summary>
        public delegateOnPointerEnter deleOnPointerEnter;

        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
            SoundEvent menuSound = ABootStrap.GetInstance<BootStrap>().menuMouseOverSound;
            if (menuSound != null)
            {
                menuSound.play();
            }
            ChangeColor(colors.highlightedColor);
            base.OnPointerEnter(eventData);
            if (deleOnPointerEnter != null)
            {
                deleOnPointerEnter(this);
            }
        }
        public void setBtnNomalState() {
            // Switches back to the Normal visual state from code, for example to clear a hover
            // look without a pointer event.
            DoStateTransition(SelectionState.Normal, false);
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            ChangeColor(colors.normalColor);
        }

        private void ChangeColor(Color color) {
            SpriteRenderer img = GetComponent<SpriteRenderer>();
            // Tinting only happens when a SpriteRenderer is present; buttons without one keep just
            // the Selectable's own transitions.
            if (img) {
                img.color = color;
                img.material.color = color;
            }
        }

        public delegate void delegateOnPointerEnter(SceneButton obj);

    }
}
