/*
 * Shows one console card in a UI list. Awake collects the Image children of Gamecard, wires the
 * Play button to hide the FC game window and load the SceneID_FCGame scene, then fills the cards.
 * For the FC console each card takes the fcCards sprite at the same index, so fcCards needs at
 * least as many entries as there are card images. Other console types leave the cards as they are.
 */
using FrameWork;
using Game;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

public class GameConsoleItem : UIMonoBehaviour
{
    public GameConsoleType consoleType;
    public Sprite noneCard;
    public Sprite[] fcCards;
    
    private Image[] gamecards;
    private Text consoleName;  
    private Text consoleIntro;
    private GameObject gameCardsObj;
    private UIButton playBtn;
	private int[] FCCardIds = new int[]{6, 7, 8, 9};
    // Use this for initialization
    void Awake()
    {
        gameCardsObj = this.gameObject.F("Gamecard");
        gamecards = gameCardsObj.GetChildren<Image>();
        playBtn = this.gameObject.F<UIButton>("Play");
        this.SetBtnClick(playBtn, onPlayGame);
        refreshView();
    }

    void Start()
    {
       
    }

    private void onPlayGame(UIButton obj)
    {
        ViewManager.GetInstance().HideWindow(WindowID.WindowID_FCGame);
        Singleton<DWSceneManager>.Instance.loadScene(UIResourceDefine.SceneInBuild[SceneID.SceneID_FCGame]);
    }

    public void refreshView()
    {
        switch (consoleType)
        {
            case GameConsoleType.FC:
				for (int i = 0; i < gamecards.Length; i++) 
				{
					gamecards[i].sprite = fcCards[i];
				}
                break;
            case GameConsoleType.MD:
                break;
            case GameConsoleType.SFC:
                break;
            default:
                break;
        }
    }
}
