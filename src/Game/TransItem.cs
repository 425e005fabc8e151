/*
 * Controls one end of a portal pair. It spawns open and closed portal effects around its collider,
 * points its AbsorbsParticle child at the partner gate, and handles clicks by asking
 * TransMitManger to make it gate A or gate B. setTransGateA and setTransGateB change the state and
 * the partner but not the visuals; setEffect is the separate step that switches effects, isOpen
 * and FMOD playback. setTransNone both disables absorption and shows the closed effect.
 */
using UnityEngine;
using FrameWork;
using UnityEngine.EventSystems;
using Steamworks;

namespace Game
{
    //传送装置
    public class TransItem : BaseEntity, ICommand
    {
        public TransState transState;

        public BoxCollider2D box2D;

        public bool isOpen;

        [HideInInspector]
        public int id;

        private AbsorbsParticle absorbsParticle;

        private GameObject effectClose;
        private GameObject effectTransA;
        private GameObject effectTransB;

        protected override void Awake()
        {
            // Taken from the children; most other members dereference it, so a TransItem needs an
            // AbsorbsParticle below it.
            absorbsParticle = this.transform.GetComponentInChildren<AbsorbsParticle>();
            effectClose = ResManager.createSingle("Effect/portal_close");
            BoxCollider2D boxCollider2D = box2D.GetComponentInChildren<BoxCollider2D>();
            // The three effects are created, and isOpen is set, only when a BoxCollider2D exists
            // under box2D; each effect is parented to that collider, given this object's rotation
            // and hidden.
            if (boxCollider2D)
            {
                effectClose.setParent(boxCollider2D.transform, true);

                effectClose.SetActive(false);
                effectClose.transform.eulerAngles = this.transform.eulerAngles;

                effectTransA = ResManager.createSingle("Effect/portal_open_01");
                effectTransA.setParent(boxCollider2D.transform, true);
                effectTransA.transform.eulerAngles = this.transform.eulerAngles;
                effectTransA.SetActive(false);

                effectTransB = ResManager.createSingle("Effect/portal_open_02");
                effectTransB.setParent(boxCollider2D.transform, true);
                effectTransB.SetActive(false);
                effectTransB.transform.eulerAngles = this.transform.eulerAngles;
                isOpen = false;
            }
        }

        public void setTransNone()
        {
            // Calls absorbsParticle.disable() rather than changing the enabled flag that
            // stopAbsobs toggles, and leaves transState as it was.
            this.absorbsParticle.disable();
            setEffect(TransState.NONE);
            Debug.Log(this.gameObject.name + " = none");
        }

        public void setTransGateA(TransItem transB)
        {
            this.transState = TransState.TRANSA;
            this.absorbsParticle.setTransState(transB);
            Debug.Log(this.gameObject.name + " = A");
        }

        /// <summary>
        /// Hides all three effects first, so exactly one is visible afterwards: TRANSA shows effect
        /// A, TRANSB shows effect B, and any other state shows the closed effect with isOpen false.
        /// </summary>
        public void setEffect(TransState state)
        {
            effectTransA.SetActive(false);
            effectTransB.SetActive(false);
            effectClose.SetActive(false);
            switch (state)
            {
                case TransState.TRANSA:
                    effectTransA.SetActive(true);
                    isOpen = true;
                    break;

                case TransState.TRANSB:
                    effectTransB.SetActive(true);
                    isOpen = true;
                    break;

                default:
                    effectClose.SetActive(true);
                    isOpen = false;
                    break;
            }
            // Sound follows visibility: each open effect's emitter plays when its effect is shown
            // and stops when it is hidden, so switching from TRANSA to TRANSB stops A and plays B.
            // The closed effect has no emitter handling.
            FMODUnity.StudioEventEmitter emitterA = effectTransA.Get<FMODUnity.StudioEventEmitter>();
            if (emitterA != null)
            {
                if (effectTransA.activeSelf)
                {
                    emitterA.Play();
                }
                else
                {
                    emitterA.Stop();
                }
            }
            FMODUnity.StudioEventEmitter emitterB = effectTransB.Get<FMODUnity.StudioEventEmitter>();
            if (emitterB != null)
            {
                if (effectTransB.activeSelf)
                {
                    emitterB.Play();
                }
                else
                {
                    emitterB.Stop();
                }
            }
        }
        public void setTransGateB(TransItem transA)
        {
            this.transState = TransState.TRANSB;
            this.absorbsParticle.setTransState(transA);
        }

        public Vector2 getDirector()
        {
            return absorbsParticle.getDirector();
        }
        public Transform getTransGate()
        {
            return this.absorbsParticle.transform;
        }
        public AbsorbsParticle getAbsorbsParticle()
        {
            return this.absorbsParticle;
        }
        /// <summary>
        /// The width is the x component of the AbsorbsParticle size.
        /// </summary>
        public float getWidth()
        {
            return this.absorbsParticle.getSize().x;
        }
        public Vector3 getRotation()
        {
            return Vector3.one;
        }
        public AbsorbsParticle getRelativeAbsorbs()
        {
            return this.absorbsParticle;
        }

        public void startAbsobs()
        {
            absorbsParticle.enabled = true;
        }
        public void stopAbsobs()
        {
            absorbsParticle.enabled = false;
        }
        public void execute(params object[] paramList)
        {
            GameObject obj = paramList[0] as GameObject;
            PointerEventData eventData = paramList[1] as PointerEventData;
            // The id comes from the TransItem on the clicked object's parent, which paramList[0]
            // must have; paramList[1] must be a PointerEventData.
            int id = obj.transform.parent.GetComponent<TransItem>().id;
            // A left click makes this gate A and a right click makes it gate B; other buttons
            // change nothing.
            if(eventData.button == PointerEventData.InputButton.Left)
            {
                transState = TransState.TRANSA;
                Singleton<TransMitManger>.Instance.setActiveTransA(id);
            }
            else if(eventData.button == PointerEventData.InputButton.Right)
            {
                transState = TransState.TRANSB;
                Singleton<TransMitManger>.Instance.setActiveTransB(id);
            }
        }
    }
}
