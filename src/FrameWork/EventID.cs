/*
 * Integer event IDs grouped by numeric range. General game, scene and liquid events use 0 to 23,
 * item handling uses 100 to 111, and camera state uses 501 to 516. The arcade mini-games use 600
 * to 644, achievements use 20001 to 20033, and tests use 100000 and 100001. An event is identified
 * by its value alone, so two names that share a value are the same event.
 */
namespace FrameWork
{
    public class EventID
    {
        /// <summary>
        /// Values 8 and 9 are not assigned here, so MUTE_SOUND at 7 is followed directly by
        /// EV_SHOW_BG at 10.
        /// </summary>
        public const int SHOW_SETTING = 0;
        public const int RESTART_GAME = 1;
        public const int EXIT_GAME = 2;

        public const int COUNT_DOWN_BEGIN = 3;
        public const int COUNT_DOWN_END = 4;

        public const int EV_STOP_TIMER = 5;
        public const int EV_GAME_OVER = 6;

        public const int MUTE_SOUND = 7;
        public const int EV_SHOW_BG = 10;
        public const int EV_SHOW_SPITE = 11;
        public const int EV_SHOW_TEXT = 12;
        public const int EV_PUMP_WATAR = 13;
        public const int EV_EMMIT_LIQUID = 14;
        public const int EV_DRAIN_LIQUID = 15;
        public const int EV_DESTROY_LIQUID = 16;
        public const int EV_MIX_COLOR = 17;
        public const int EV_DESTROY_PARTICLE_1 = 18;//销毁一半的颗粒
        public const int EV_RESUME_SCENE = 19;//恢复场景
        public const int EV_RESUME_PORTAL = 20;//恢复传送门
        public const int EV_HIDE_BG = 21;
        public const int EV_BLOCK_KEYBOARD_INPUT = 22;
        public const int EV_TRIGGER_HIDE_ITEM = 23;//触发通知该隐藏道具
        
        //道具使用相关
        public const int EV_PICK_ITEM = 100;
        /// <summary>
        /// The item range runs 100 to 107, then 109 and 111; 108 and 110 are not assigned in this
        /// class.
        /// </summary>
        public const int EV_SELECT_ITEM = 101;
        public const int EV_USE_ITEM = 102;
        public const int EV_USE_OVER = 103;
        public const int EV_UNSELECT_ITEM = 104;
        public const int EV_HIDE_ITEM = 105;//隐藏或显示所有拾取的道具或者不可移动状态
        public const int EV_DESTROY_ALL_ITEM = 106;//销毁所有拾取的道具
        public const int EV_DESTROY_ITEM = 107;//销毁制定道具
        public const int EV_PICK_ERROR = 109;//道具拾取到错误想点击
        public const int EV_PLACE_ERROR = 111;//道具拾取到错误点击
        
        /// <summary>
        /// Camera IDs run from 501 to 516 with no gaps.
        /// </summary>
        public const int EV_CAMERA_LOGOING = 501;//摄像机跟随中
        public const int EV_CAMERA_MASK = 502;//遮罩
        public const int EV_CAMERA_GUIDEING = 503;//移动中机器人变大过程中
        public const int EV_CAMERA_ENDING = 504;//动画结束

        /// <summary>
        /// Referencing either obsolete constant raises a compiler warning with the given message,
        /// but 505 and 506 stay taken and should not be reused for new events.
        /// </summary>
        [System.Obsolete("EV_CAMERA_PINCH is obsolete")]
        public const int EV_CAMERA_PINCH = 505;//放大
        [System.Obsolete("EV_CAMERA_DRAG is obsolete")]
        public const int EV_CAMERA_DRAG = 506;//拖拽
        public const int EV_CAMERA_SET_STATE = 507;//设置摄像机状态
        public const int EV_CAMER_PAUSE = 508;//摄像机暂停
        public const int EV_CAMER_RESUME = 509;//摄像机开始
        public const int EV_CAMERA_MOVE = 510;//摄像机移动
        public const int EV_CAMERA_PARAMETER= 511;//设置摄像机参数
        public const int EV_CAMERA_MAINZONE = 512;//摄像机参数
        public const int EV_CAMERA_BEFORE = 513;//摄像机参数
        public const int EV_CAMERA_END = 514;//摄像机参数
        public const int EV_CAMERA_INMASK = 515;//摄像机参数
        public const int EV_CAMERA_CLEARSTATE = 516;//摄像机参数

        public const int EV_PLAY_TETRIS = 600;
        public const int EV_ARCADE_BALL = 601;
        /// <summary>
        /// An alias with the value 601, so it cannot be told apart from EV_ARCADE_BALL.
        /// </summary>
        public const int UP_CHAPTER_BALL = EV_ARCADE_BALL;

        //游戏中事件
        public const int EV_PLAY_GAME = 620;
        public const int EV_END_GAME = 621;
        public const int EV_FCGAME_GAMEOVER = 622;
        /// <summary>
        /// Declaration order here is not numeric: 626 and 627 come before 623 to 625, and 640 to
        /// 644 are scattered further down. Check the whole block before picking a new value.
        /// </summary>
        public const int EV_REPLAY_GAME = 626;//重新开始
        public const int EV_FINSH_PLAY_TETRIS = 627;

		public const int EV_MARIOBROS_EMITTER = 623;//MARIOBROS信号
        public const int EV_MARIOBROS_GAMEOVER = 624;//MARIOBROS信号
        public const int EV_MARIOBROS_DESTROY_SLIME = 625;//MARIOBROS信号

        public const int EV_BALLOON_FIGHT_GAMEOVER = 630;//气球
        public const int EV_BALLOON_FIGHT_BOMB = 631;//气球

        /// <summary>
        /// 643 is declared between 631 and 632; 640 to 642 and 644 appear elsewhere in this block.
        /// </summary>
        public const int EV_BALLOON_DESTROY_BOWL = 643;//气球

        public const int EV_TWINBEE_GENERATE_BELL = 632;
        public const int EV_TWINBEE_SHOT_THUNDER = 633;
        public const int EV_TWINBEE_UPGRADE_SHOT_LV = 634;
        public const int EV_TWINBEE_UPGRADE_MOVE_LV = 635;
        public const int EV_TWINBEE_GAMEOVER = 636;
        public const int EV_TWINBEE_DESTROY_THUNDER = 637;
        public const int EV_TWINBEE_DESTROY_BELL = 638;
        public const int EV_TWINBEE_DESTROY_CLOUD = 639;
        public const int EV_FC_WRONG_TAG = 644;

        public const int EV_RINGGAME_ACTIVE = 640;

        public const int EV_COLLECTION_INFOMATION = 641;

        

        /// <summary>
        /// Test IDs sit far above every other range, so they cannot collide with game events.
        /// </summary>
        public const int EV_TEST1 = 100000;
        public const int EV_TEST2 = 100001;

        //成就相关
        public const int USE_SMOKER = 20001;                        //用吸烟容器拾取了吸烟容器
        /// <summary>
        /// Achievement IDs run 20001 to 20033, with 20015 and 20019 unassigned. USE_SMOKER takes
        /// 20001.
        /// </summary>
        public const int ACHIEVE_NONSMOKER = 20002;                 //拾获场景中数量多份的拒绝吸烟相关拾取（红包或红包信）
        public const int ACHIEVE_LOVE_EXERCISE = 20003;             //用户选择爹满足的运动相关拾起
        public const int ACHIEVE_GIVE_UP_PORTAL = 20004;            //玩家放弃使用元气传送门
        public const int ACHIEVE_RESCUE_BOX = 20005;                //玩家拯救阿钳
        /// <summary>
        /// 20027 is declared out of numeric order, between 20005 and 20006.
        /// </summary>
        public const int ACHIEVE_DIFFICULT_CHALLENGES = 20027;      //玩家挑战多次失败但依然勇于挑战
        public const int ACHIEVE_FLOWER = 20006;                    //玩家尝试用花浇灭小火苗
        public const int ACHIEVE_Pink_TOYCAR = 20007;               //玩家选择小小车车从而实现淑娴的梦想
        public const int ACHIEVE_DINO_EAT_FISH = 20008;             //玩家尝试使用恐龙吃掉小小台灯内闪烁的鱼
        public const int ACHIEVE_RESCUE_FISH = 20009;               //小小台灯内扑腾鱼被恐龙吃掉后，玩家再次前去营救
        public const int ACHIEVE_BLUE_WHALE = 20010;                //玩家拾取小小台灯内扑腾的鱼随意切换情绪
        public const int ACHIEVE_LONG_SHAPE = 20011;                //向少女左轻岚提供一个长方体
        public const int ACHIEVE_PLAY_RING_GAME = 20012;            //玩家成功进入游戏三和二+
        public const int ACHIEVE_STEAL_GAME_CURRENCY = 20013;       //玩家偷了游戏币之后在不可使用的道具上点击
        public const int ACHIEVE_USE_NAIL = 20014;                  //拯救多多鱼后，玩家选择用锋利的指甲给多多鱼减腮
        public const int ACHIEVE_NO_COPY_HOMEWORK = 20016;          //放弃利用投机取巧的手段，选择幺鸡的答案完成作业。
        public const int ACHIEVE_PLAY_FC_GAME = 20017;              //玩家开始游戏怪物世界
        public const int ACHIEVE_NO_RING_GAME = 20018;              //慎重选择，选择空着的宝箱
        public const int ACHIEVE_COPY_HOMEWORK = 20020;             //抄袭别人的作业
        public const int ACHIEVE_DRAGON_EGG_HEART = 20021;          //恐龙蛋怪物开启天赋技能
        public const int ACHIEVE_FISH_IN_HEART = 20022;             //开启天赋技能后为扑腾鱼提供帮助
        /// <summary>
        /// 20023, 20024 and 20025 share one description and differ only in their numeric suffix.
        /// </summary>
        public const int ACHIEVE_COLLECTIONDIARY_1 = 20023;         //购买游戏币算法解析
        public const int ACHIEVE_COLLECTIONDIARY_2 = 20024;         //购买游戏币算法解析
        public const int ACHIEVE_COLLECTIONDIARY_3 = 20025;         //购买游戏币算法解析
        public const int ACHIEVE_COLLECTIONDIARY = 20026;           //图鉴收集成就
        public const int ACHIEVE_GOLD_FC_GAME = 20028;              //金币成就
        public const int ACHIEVE_TETRIS_FC_GAME = 20029;              //俄罗斯方块成就
        public const int ACHIEVE_MARIOBROS_FC_GAME = 20030;              //粘粘乐成就
        public const int ACHIEVE_BALLOONFIGHT_FC_GAME = 20031;              //打气球成就
        public const int ACHIEVE_TWINBEE_FC_GAME = 20032;              //双子星成就
        public const int ACHIEVE_FC_GAME = 20033;                   //通关魔王关成就
    }
}
