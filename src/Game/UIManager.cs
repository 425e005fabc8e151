using FrameWork;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// Shows the localized error message in the ErrorMsg object that BootStrap hands over, for a
    /// few seconds.
    /// </summary>
    public class UIManager
    {
        public static readonly UIManager instance = new UIManager();

        public GameObject ErrorMsg;

        private int _hideTimer;

        private UIManager()
        {
        }

        public void showErrorMsg(int id, float seconds = 3f)
        {
            if (ErrorMsg == null)
            {
                return;
            }
            ErrorMsg.GetComponentInChildren<Text>(true).text = Singleton<LanguageManager>.Instance.getLocalization(id);
            ErrorMsg.SetActive(true);
            Timer.cancelTimer(_hideTimer);
            _hideTimer = Timer.create(() =>
            {
                if (ErrorMsg != null)
                {
                    ErrorMsg.SetActive(false);
                }
            }, seconds);
        }
    }
}
