/*
 * Moves liquid and boxes from this sensor box to the gate of a linked TransItem. Once
 * setTransState has linked an item, each physics step reads the particles inside this fixture's
 * shape from the native particle system and copies their data into managed LPParticle objects. It
 * then destroys them and re-creates the same number at the gate, laid out in rows across the exit
 * direction and moving along it at their old speed. Objects tagged "Box" that stay in the trigger
 * are cloned at the gate, launched along the same direction, and the original is removed, with its
 * save-list entry swapped for the clone. Start must run first, because it caches the native
 * pointers and read flags; disable stops both transfers.
 */
using UnityEngine;
using FrameWork;
using Game;
using System.Collections.Generic;

/// <summary>
/// Awake and every particle query read this fixture, so the component must be present.
/// </summary>
[RequireComponent(typeof(LPFixtureBox))]
public class AbsorbsParticle : MonoBehaviour {

    // Which ParticleSystem you want to clear.
    public int ParticleSystemImIn;
    //选择被吸收后会转换的液体
    public LPParticleMaterial DebrisMaterial;
    /// <summary>
    /// Start and getDirector take the normalized vector from this object towards target, so it must
    /// be assigned before Start.
    /// </summary>
    public GameObject target;
    /// <summary>
    /// Its isOpen follows isActive in setTransState and disable; when it is unset, that step is
    /// skipped.
    /// </summary>
    public  Target pumpTarget;
    // The instance of ParticleSystem.
    private LPParticleSystem sys;
    // The ptr of LPFixture Shape.
    private System.IntPtr Shape;
    private LPFixtureBox fixtureBox;
    private LPBody body;

    private LPManager lpman;
    // This are about arguments for DestroyParticle.
    private float[] particleData;
    /// <summary>
    /// These flags choose which per-particle data blocks the native detail call returns; Start
    /// copies them from the particle system, except positions, which it forces on.
    /// </summary>
    private bool GetPositions = true;
    private bool GetColors = true;
    private bool GetLifeTimes;
    private bool GetWeights;
    private bool GetVelocities;
    private bool GetUserData;
    private bool GetGroupData;

    /// <summary>
    /// A reusable buffer that is only grown; after DestroyParticles only the first partsNum entries
    /// hold current data.
    /// </summary>
    private List<LPParticle> Particles;

    //发射物体的激光条是否可用
    private bool isActive=false;

    public float ExplosionStrenght = 30.0f;

    public AbsorbsParticle relativeAbsorbs;
    //衍生激光射出的位置与box发出的位置的差值
    private Vector2 diff = Vector2.zero;

    /// <summary>
    /// Recomputed in Start and getDirector from the target position.
    /// </summary>
    [HideInInspector]
    public Vector2 director;

    private  System.IntPtr partsysptr;
    private  System.IntPtr worldPtr;

    private Vector2 relativeDirector;
    private Vector2 relativeBoxDirector;

    /// <summary>
    /// Set by setTransState; FixedUpdate and OnTriggerStay2D use its gate position and direction
    /// while active.
    /// </summary>
    private TransItem relativeTrans;
    /// <summary>
    /// Length limit for the first row of re-emitted particles, taken from the linked item.
    /// </summary>
    private float width;
    /// <summary>
    /// Number of particles found by the last DestroyParticles call; FixedUpdate reads it straight
    /// after that call.
    /// </summary>
    private int partsNum=0;

    private void Awake()
    {
        fixtureBox = GetComponent<LPFixtureBox>();
        body = GetComponent<LPBody>();
        // A sensor fixture reports the particles inside it without pushing them.
        fixtureBox.IsSensor = true;
        // Add BoxCollider2D for OnCollisionEnter2D.
        BoxCollider2D box = this.gameObject.AddComponent<BoxCollider2D>();
        // The Unity trigger copies the fixture's size and offset, so OnTriggerStay2D covers the
        // same area as the particle query.
        box.size = fixtureBox.Size;
        box.isTrigger = true;
        box.offset = fixtureBox.Offset;

    }

    // Use this for initialization
    void Start()
    {
        lpman = MonoExtension.Boot<BootStrap>(this).LpManager;

        diff = Vector2.zero;
        width = 0;
        partsNum = 0;
        // Defaults that hold until setTransState supplies the linked item's direction.
        relativeDirector=Vector2.up;
        relativeBoxDirector=Vector2.left;
        sys = lpman.getParticle(ParticleSystemImIn);
        Shape = this.GetComponent<LPFixture>().GetShape();
        Particles = new List<LPParticle>();
        // Starts empty; DestroyParticles grows it when the first particles are found.
        particleData = new float[0];

        // Native handles are cached once, so each step avoids looking them up again.
        partsysptr = sys.GetPtr();
        worldPtr = lpman.GetPtr();
        GetPositions = true;
        GetColors = sys.GetColors;
        GetLifeTimes = sys.GetLifeTimes;
        GetWeights = sys.GetWeights;
        GetVelocities = sys.GetVelocities;
        GetUserData = sys.GetUserData;
        GetGroupData = sys.GetGroupData;
        // Throws if target is unset, since its transform is read here.
        director = (target.transform.position - transform.position).normalized;
        // Falls back to a default material so particle creation always has a material value.
        if (DebrisMaterial == null)
        {
            DebrisMaterial = new LPParticleMaterial();
        }
		TransMitManger.Instance.init ();
    }

    /// <summary>
    /// Recomputes on each call, so the result follows both objects if they move.
    /// </summary>
    public Vector2 getDirector()
    {
        director = (target.transform.position - transform.position).normalized;
        return director;
    }
    public List<Vector3> getPoint() {
        return fixtureBox.GetPoints();
    }
    public LPFixtureBox getLPFixtureBox() {
        return fixtureBox;
    }
    public Vector2 getSize() {
        return fixtureBox.Size;
    }


    // Use this function for clear ParticleSystem.
    public void DestroyParticles()
    {
        // Get the particle in the current shape.
        
        System.IntPtr getparticlesPtrs = LPAPIParticleSystems.GetParticlesInShape(worldPtr, partsysptr, fixtureBox.GetShape(), this.transform.position.x, this.transform.position.y, 0.0f);
        // Allocate memory for the return value. The first value is the number of particles. 
        int[] managedArray = new int[1];
        // Copy memory from unmanaged memory.
        System.Runtime.InteropServices.Marshal.Copy(getparticlesPtrs, managedArray, 0, 1);
        // The native result starts with the particle count, followed by that many particle
        // indices.
        partsNum = managedArray[0];
        // When nothing is inside, the buffers stay untouched and nothing is destroyed.
        if (partsNum > 0)
        {
            // Allocate new int[] with partsNum more.
            int[] managed = new int[partsNum + 1];
            // The leading count is kept in the array, because the detail and destroy calls both
            // take this whole array.
            System.Runtime.InteropServices.Marshal.Copy(getparticlesPtrs, managed, 0, partsNum + 1);

            // Copy the essential data, which not in managedArray, such as particle position, color...
            System.IntPtr partPtr = LPAPIParticles.GetSelectedParticlesDetails(partsysptr, managed, GetPositions, GetColors, GetLifeTimes, GetWeights, GetVelocities, GetUserData);

            // Make sure size of List<LPParticle> equal partsNum.
            if (Particles.Count < partsNum)
            {
                while (Particles.Count < partsNum)
                    Particles.Add(new LPParticle());
            }

            // Allocate total length of data in memory.
            int PointSize = 0;
            // Floats per particle for the enabled blocks; with positions and colors only, this is
            // 2 + 4 = 6.
            if (GetPositions) PointSize += 2;
            if (GetColors) PointSize += 4;
            if (GetLifeTimes) PointSize += 1;
            if (GetWeights) PointSize += 1;
            if (GetVelocities) PointSize += 2;
            if (GetUserData) PointSize += 1;
            // One leading float plus every block; for example, 10 particles at 6 floats each need
            // 10 * 6 + 1 = 61.
            int ArraySize = partsNum * PointSize + 1;
            // Assign enough data about managedArray.
            if (particleData.Length < ArraySize)
                particleData = new float[(int)(ArraySize * 1.5f)];

            // Point the position of "particleData[]" to the Particle Details.
            System.Runtime.InteropServices.Marshal.Copy(partPtr, particleData, 0, ArraySize);

            // Assign the essential data to ManagedParticles.
            int m = 1;
            // The data comes block by block (all positions, then all colors, and so on), and m
            // starts at 1 to skip the leading float; with 10 particles the colors begin at 1 + 20
            // = 21.
            if (GetPositions)
            {
                for (int i = 0; i < partsNum; ++i)
                    Particles[i].Position = new Vector3(particleData[m + i * 2 + 0], particleData[m + i * 2 + 1]);

                // Each block advances m past itself; the flag order here must match the native
                // layout.
                m += partsNum * 2;
            }

            if (GetColors)
            {
                for (int i = 0; i < partsNum; ++i)
                    Particles[i]._Color = new Color(particleData[m + i * 4 + 0], particleData[m + i * 4 + 1], particleData[m + i * 4 + 2], particleData[m + i * 4 + 3]);
                m += partsNum * 4;
            }

            if (GetLifeTimes)
            {
                for (int i = 0; i < partsNum; ++i)
                    Particles[i].LifeTime = particleData[m + i];
                m += partsNum;
            }

            if (GetWeights)
            {
                for (int i = 0; i < partsNum; ++i)
                    Particles[i].Weight = particleData[m + i];

                m += partsNum;
            }

            if (GetVelocities)
            {
                for (int i = 0; i < partsNum; ++i)
                    Particles[i].Velocity = new Vector3(particleData[m + i * 2 + 0], particleData[m + i * 2 + 1]);

                m += partsNum * 2;
            }

            if (GetUserData)
            {
                for (int i = 0; i < partsNum; ++i)
                    Particles[i].UserData = (int)particleData[m + i];
            }


            if (GetUserData)
            {
                for (int i = 0; i < partsNum; ++i)
                    Particles[i].UserData = (int)particleData[m + i];
            }

            // Destroy the particles which get before.
            LPAPIParticles.DestroySelectedParticles(partsysptr, managed);

        }

    }

    /// <summary>
    /// While active, each physics step absorbs the particles inside the box, refreshes the exit
    /// direction and re-emits the particles at the gate.
    /// </summary>
    void FixedUpdate()
    {
        if (isActive)
        {
            // Update Shape and Destroy ParticleSystem
            DestroyParticles();
            // Runs before emitting, so the row step and direction match the linked item's current
            // heading.
            initRelativeItem();
            if (partsNum > 0)
            {

                // side flips on each particle, so successive particles land on alternate sides of
                // the gate.
                int side = 1;
                int index = 0;
                Vector2 offsetIndicator;
                bool isCreated = false;
                for (int i = 0; i < partsNum; i++)
                {
                    float particleSpeed = Particles[i].Velocity.magnitude;
                    // The first row grows by one step per particle for as long as the offset stays
                    // within width; index counts how many fit.
                    offsetIndicator = side * i * relativeBoxDirector;
                    // After the first particle that overshoots, every later particle is placed on
                    // rows of length index, and each row is moved 0.02 further along the exit
                    // direction. Example with step 0.05 and width 0.12: i = 0, 1, 2 fit, so index
                    // is 3; then i = 3 goes to row 1, column 0, and i = 7 goes to row 2, column 1.
                    if (offsetIndicator.magnitude > width || isCreated)
                    {
                        int rowIndex = i / index;
                        offsetIndicator = (i - index * rowIndex) * side * relativeBoxDirector;
                        offsetIndicator += rowIndex * relativeDirector * 0.02f;
                        isCreated = true;
                    }
                    else
                    {
                        index++;
                    }
                    // The new particle moves along the exit direction at the absorbed particle's
                    // speed, and keeps its color channels (cast to int) and its lifetime.
                    LPAPIParticles.CreateParticleInSystem(partsysptr, DebrisMaterial.GetInt(), relativeTrans.getTransGate().position.x + offsetIndicator.x, relativeTrans.getTransGate().position.y + offsetIndicator.y, relativeDirector.x * particleSpeed, relativeDirector.y * particleSpeed, (int)(Particles[i]._Color.r), (int)(Particles[i]._Color.g), (int)(Particles[i]._Color.b), (int)(Particles[i]._Color.a), Particles[i].LifeTime);

                    side = -side;

                }
            }
        }
      
    }

    /// <summary>
    /// Stops the particle transfer in FixedUpdate and the box cloning in OnTriggerStay2D.
    /// </summary>
    public void disable()
    {
        isActive = false;
        if (pumpTarget)
        {
            pumpTarget.isOpen = isActive;
        }
    }

    //更新本身的滴落方向位置以及大小
    public  void initRelativeItem(){
        // Work is redone only when the linked direction has changed; Unity's Vector2 inequality
        // uses an approximate comparison.
        if(relativeDirector!=relativeTrans.getDirector())
        {
            relativeTrans.getAbsorbsParticle().getLPFixtureBox().Initialise(this.body);
            relativeDirector = relativeTrans.getDirector();
            diff = relativeTrans.getTransGate().position - transform.position;
            //平移移动方向
            relativeBoxDirector = new Vector2(-relativeDirector.y, relativeDirector.x).normalized * 0.05f;
        }
    }

    /// <summary>
    /// Links the item and activates the transfer, doing the same setup as initRelativeItem but
    /// without the change check.
    /// </summary>
    public  void setTransState(TransItem trans){
        relativeTrans = trans;
        width = relativeTrans.getWidth();
        isActive = true;
        //初始化关联物体位置
        relativeTrans.getAbsorbsParticle().getLPFixtureBox().Initialise(this.body);
        relativeDirector = relativeTrans.getDirector();
        diff = relativeTrans.getTransGate().position - transform.position;
        relativeBoxDirector = new Vector2(-relativeDirector.y, relativeDirector.x).normalized * 0.05f;
        if (pumpTarget)
        {
            pumpTarget.isOpen = isActive;
        }
    }

    void createBoxCollider2D()
    {
        
    }

	/// <summary>
	/// Only boxes that are still inside the trigger while it is active and linked are moved.
	/// </summary>
	void OnTriggerStay2D(Collider2D collidedObject)
	{
		if(isActive&&relativeTrans!=null&&collidedObject.gameObject.tag=="Box")
		{
            var body = collidedObject.gameObject.GetComponent<LPBody>();
			// The native velocity comes back as two floats, x then y.
			var ptr= LPAPIBody.GetBodyLinearVelocity(body.GetPtr());
			float[] parameter = new float[2];
			System.Runtime.InteropServices.Marshal.Copy(ptr, parameter, 0, 2);
			Vector2 velocity =new Vector2(parameter[0],parameter[1]);
			float speed =velocity.magnitude;
			// A minimum exit speed of 1 makes a box that was at rest still leave the gate.
			if(speed<1)
				speed = 1;
			var go=GameObject.Instantiate( collidedObject.gameObject);
			go.transform.SetParent(collidedObject.transform.parent);
			
			go.transform.localScale=collidedObject.transform.localScale;
			var bd= go.GetComponent<LPBody>();
			go.name = collidedObject.gameObject.name;
            Vector2 exitPosition = relativeTrans.getTransGate().position;
            //修正两次的摆放位置长度，防止摆放的距离过近
            exitPosition += go.GetComponent<BoxCollider2D>().size.x * relativeDirector;
			go.transform.position = new Vector3(exitPosition.x,exitPosition.y, collidedObject.transform.position.z);
			// Clearing the flag lets Initialise run again for the clone, instead of treating the
			// copied state as already set up.
			bd.Initialised = false;
			bd.Initialise(lpman);
			LPAPIBody.SetBodyLinearVelocity(bd.GetPtr(),relativeDirector.x*speed,relativeDirector.y*speed);

			// The original's fixture is deleted before its GameObject is destroyed.
			collidedObject.gameObject.GetComponent<LPFixtureBox>().Delete();
			
			var save=GameObject.FindObjectOfType<SaveGameObject>();
			// Swapping the entry makes the save list refer to the clone instead of the destroyed
			// original.
			if(save.saveObjList.Contains(collidedObject.gameObject))
			{
				save.saveObjList.Remove(collidedObject.gameObject);
				save.saveObjList.Add(go);
			}
			
			Destroy (collidedObject.gameObject);
		}
	}
}
