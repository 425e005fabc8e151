/*
 * Routes camera-related events to the CameraView bound as this controller's current entity. Most
 * events change the view's CameraState, in some cases with a string key taken from the second
 * parameter. Some cases also switch the bootstrap's onActionMode, reset the cursor, clear the
 * selected item, or pause and resume the view.
 */
using UnityEngine;
using FrameWork;
using System.Collections.Generic;
using LitJson;


namespace Game
{
    public class CameraController : BaseController
    {
        public override List<int> EventList
        {
            get
            {
                List<int> events = new List<int>();
                events.Add((int)GameEvent.CAMERA_LOGO);
                events.Add((int)GameEvent.CAMERA_MASK);
                events.Add((int)GameEvent.CAMERA_GUIDE);
                events.Add((int)GameEvent.CAMERA_END_IDLE);
                events.Add((int)GameEvent.CAMERA_STATE_CHANGE);
                events.Add((int)GameEvent.CAMERA_MOVE);
                events.Add((int)GameEvent.CHECK_POINT_TOUCH);
                events.Add((int)GameEvent.GAME_OVER);
                events.Add((int)GameEvent.GAME_TO_CONTINUE);
                events.Add((int)GameEvent.CAMERA_FOCUS);
                events.Add((int)GameEvent.INSIDE_MASK);
                events.Add((int)GameEvent.OUTSIDE_MASK);
                return events;
            }
        }

        /// <summary>
        /// This is null when CurrentEntity is not a CameraView, and every case below dereferences
        /// it.
        /// </summary>
        public CameraView View { get { return CurrentEntity as CameraView; } }

        public override void handleEvent(int eventID, params object[] paramList)
        {
            // key stays empty when the optional second parameter is missing; when that parameter
            // is present but not a string, the as-cast makes key null.
            string key = string.Empty;

            switch (eventID)

            {
                case (int)GameEvent.CAMERA_LOGO:
                    View.setState(CameraState.LOGOING);
                    break;
                case (int)GameEvent.CAMERA_MASK:
                    if (paramList.Length > 1)
                    {
                        key = paramList[1] as string;
                    }
                    View.setState(CameraState.MASK, key);

                    break;
                case (int)GameEvent.OUTSIDE_MASK:
                    View.setState(CameraState.INMASK);
                    break;
                case (int)GameEvent.INSIDE_MASK:
                    View.clearState();
                    break;
                case (int)GameEvent.CAMERA_GUIDE:
                    // Guide mode turns action mode on, and the ending state turns it off again at
                    // CAMERA_END_IDLE.
                    View.setState(CameraState.GUIDEING);
                    ABootStrap.GetInstance<BootStrap>().onActionMode = true;
                    break;
                case (int)GameEvent.CAMERA_END_IDLE:
                    if (paramList.Length > 1)
                    {
                        key = paramList[1] as string;
                    }
                    View.setState(CameraState.ENDING, key);
                    ABootStrap.GetInstance<BootStrap>().onActionMode = false;
                    break;

                case (int)GameEvent.CAMERA_STATE_CHANGE:
                    // paramList[0] must be a boxed int, or a boxed enum whose underlying type is
                    // int; any other type throws InvalidCastException on unboxing.
                    CameraState state = (CameraState)(int)paramList[0];
                    View.setState(state);
                    break;
                case (int)GameEvent.CHECK_POINT_TOUCH:
                    // This case has no length check, so it needs at least two parameters. The same
                    // slot is read as a GameObject for logging and then as a string key; an
                    // as-cast gives null for whichever type it is not.
                    GameObject moveObj = paramList[1] as GameObject;
                    if (moveObj != null)
                    {
                        Debug.Log(Utils.getGameobjectPath(moveObj));
                    }
                    key = paramList[1] as string;
                    View.setState(CameraState.MOVE, key);
                    // Resets the cursor to the camera view's icon with its hotspot at the top-left
                    // corner.
                    Cursor.SetCursor(ABootStrap.GetInstance<BootStrap>().CameraView.cursorIcon, Vector2.zero, CursorMode.Auto);
                    ItemController controller = EventManager.getController<ItemController>();
                    // When no ItemController is registered, the selection is left alone.
                    if (controller != null)
                    {
                        controller.unselectItem(controller.CurrentSelectItem);
                    }
                    ABootStrap.GetInstance<BootStrap>().onActionMode = true;
                    break;

                case (int)GameEvent.GAME_OVER:
                    View.IsPause = true;
                    break;

                case (int)GameEvent.GAME_TO_CONTINUE:
                    View.IsPause = false;
                    break;
                case (int)GameEvent.CAMERA_MOVE:
                    if (paramList.Length > 1)
                    {
                        key = paramList[1] as string;
                    }

                    View.setCameraParameter(key, 1.5f);
                    break;
                case (int)GameEvent.CAMERA_FOCUS:
                    View.backToZone();
                    break;

            }


        }
    }
}
