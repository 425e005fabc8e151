/*
 * Defines serializable containers for a scene's saved state: camera transform values, object
 * positions, particle snapshots, trigger and placed-item states, and assorted flags. Fields marked
 * NonSerialized hold runtime-only data in dictionaries that clear empties, while the other fields
 * go through serialization.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Game
{
    [System.Serializable]
    public struct CameraData
    {
        /// <summary>
        /// Each Vector3 is stored as three plain floats and rebuilt by a property, which keeps the
        /// struct to primitive fields.
        /// </summary>
        private float posX;
        private float posY;
        private float posZ;

        private float localPosX;
        private float localPosY;
        private float localPosZ;

        private float rotX;
        private float rotY;
        private float rotZ;

        public int fieldofView;

        /// <summary>
        /// The getter returns a fresh Vector3, so editing that copy does not write back; assign a
        /// whole vector instead, for example postion = new Vector3(1, 2, 3).
        /// </summary>
        public Vector3 postion
        {
            set
            {
                posX = value.x;
                posY = value.y;
                posZ = value.z;
            }
            get
            {
                return new Vector3(posX, posY, posZ);
            }
        }

        public Vector3 localPostion
        {
            set
            {
                localPosX = value.x;
                localPosY = value.y;
                localPosZ = value.z;
            }
            get
            {
                return new Vector3(localPosX, localPosY, localPosZ);
            }
        }

        public Vector3 rotation
        {
            set
            {
                rotX = value.x;
                rotY = value.y;
                rotZ = value.z;
            }
            get
            {
                return new Vector3(rotX, rotY, rotZ);
            }
        }
    }

    [System.Serializable]
    public class BaseState
    {
        /// <summary>
        /// Uses the same three-float layout as CameraData, exposed through postion.
        /// </summary>
        private float posX;
        private float posY;
        private float posZ;

        private bool active;

        public Vector3 postion
        {
            set
            {
                posX = value.x;
                posY = value.y;
                posZ = value.z;
            }
            get
            {
                return new Vector3(posX, posY, posZ);
            }
        }

    }

    /// <summary>
    /// FishState and carState add no fields; they reuse BaseState's position and active flag under
    /// distinct types.
    /// </summary>
    [System.Serializable]
    public class FishState : BaseState
    {
    }

    // 车子
    [System.Serializable]
    public class carState : BaseState
    {
    }

    [System.Serializable]
    public class ParticleInfo
    {
        public int Index;
        public int puarticleNum;
        public LPParticle[] Particles;
        public List<LPParticle> listParticles;
    }

    [System.Serializable]
    public class SceneData
    {
        //场景名字
        public string sceneName;
        //保存的cameraInfo
        public string cameraInfo;
        //存在物理内存中保存的粒子信息
        public List<ParticleInfo> particleInfoList;
        //创建的墙体
        public string wallZone;
        //场景中触发时间的状态保存
        public TriggerData[] AllTriggerState;
        //场景中物体地点的状态保存
        public PlaceItemData[] AllPlaceItemState;
        //保存的触发事件
        public List<int> saveTriggerIndex;
        //保存水斗倒水状态
        public bool LadleState;

        //临时保存数据
        [System.NonSerialized]
        public Dictionary<string, string> savaObjs = new Dictionary<string, string>();

        /// <summary>
        /// savetype is serialized and stays NONE until something sets it.
        /// </summary>
        public saveType savetype = saveType.NONE;

        //保存门的状态
        [System.NonSerialized]
        public Dictionary<string, bool> AllGateState = new Dictionary<string, bool>();

        // 摆设物的状态
        [System.NonSerialized]
        public Dictionary<string, bool> ShowSprite = new Dictionary<string, bool>();

        /// <summary>
        /// Keyed by string like ShowSprite; these colors are runtime-only and are not kept when the
        /// data is serialized.
        /// </summary>
        [System.NonSerialized]
        public Dictionary<string, Color> showSpriteColor = new Dictionary<string, Color>();

        /// <summary>
        /// fishState is a class reference with no initializer, so it is null until assigned.
        /// </summary>
        public FishState fishState;

        // carstate
        public float percent;

        /// <summary>
        /// Empties only the four NonSerialized dictionaries and null-checks each, so a missing one
        /// is skipped. Serialized fields such as particleInfoList, saveTriggerIndex, fishState and
        /// percent keep their values.
        /// </summary>
        public void clear()
        {
            if (null != this.savaObjs)
                this.savaObjs.Clear();

            if (null != AllGateState)
                AllGateState.Clear();

            if (null != ShowSprite)
                ShowSprite.Clear();

            if (null != showSpriteColor)
                showSpriteColor.Clear();
        }
    }
}
