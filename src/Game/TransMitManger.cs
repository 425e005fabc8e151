/*
 * Indexes the teleporter objects tagged "Trans" and keeps at most one active A endpoint and one
 * active B endpoint, linked to each other. init numbers TransItem components 0, 1, 2… in the order
 * FindGameObjectsWithTag returns them, but only while the dictionary is empty. Because of that,
 * clear must run before a new scene's init can re-index; DWSceneManager calls clear before loads
 * and init after them.
 */
using UnityEngine;
using System.Collections.Generic;
using FrameWork;

namespace Game
{
	public class TransMitManger : Singleton<TransMitManger>
	{
		private const string tag = "Trans";
		private Dictionary<int, TransItem> transItems;
		public List<LPParticle> ParticlesA;
		public List<LPParticle> ParticlesB;
		private TransItem	activeTransA;
		private TransItem	activeTransB;

		protected TransMitManger ()
		{
		}

		public void init()
		{
			GameObject [] gameObjects = GameObject.FindGameObjectsWithTag (tag);
			if (transItems == null) {
				transItems = new Dictionary<int, TransItem> ();
			}
			ParticlesA = new List<LPParticle> ();
			ParticlesB = new List<LPParticle> ();
			int index = 0;
			// Repeated init calls without clear keep the old IDs; the particle lists are still
			// recreated.
			if (transItems.Count <= 0 && gameObjects.Length > 0) {
				foreach (GameObject g in gameObjects) {
					TransItem transItem = g.GetComponent<TransItem> ();
					if (transItem != null) {
						transItem.id = index++;
						transItems[transItem.id] = transItem;
					}
				}
			}
		}

		public override void clear ()
		{
			if (transItems != null) {
				transItems.Clear ();
			}
			if (ParticlesA != null) {
				ParticlesA.Clear ();
			}
			if (ParticlesB != null) {
				ParticlesB.Clear ();
			}
			activeTransA = null;
			activeTransB = null;
		}

		/// <summary>
		/// 增删起传送门
		/// </summary>
		/// <param name="id">Identifier.</param>
		public void setActiveTransA(int id)
		{
			// An id already active as B is ignored. Choosing the current A again only reapplies
			// its effect; otherwise the old A is reset before the new one is set.
			if (activeTransB != null && activeTransB.id == id) {
				return;
			}
			if (activeTransA) {
				if (activeTransA.id == id) {
					activeTransA.setEffect (TransState.TRANSA);
					return;
				}
				activeTransA.setTransNone();
			}
			if(transItems == null)
			{
				init();
			}
			if (transItems.ContainsKey(id)) {
				activeTransA = transItems[id];
				activeTransA.setEffect (TransState.TRANSA);
				// Once both endpoints exist they are linked in both directions.
				if (activeTransB) {
					activeTransB.setTransGateB (activeTransA);
					activeTransA.setTransGateA (activeTransB);
				}
			}
		}

		public void setActiveTransB(int id)
		{
			// Mirrors setActiveTransA: an id already active as A is ignored, and the previous B is
			// reset before the new one is linked.
			if(activeTransA && activeTransA.id == id)
			{
				return;
			}
			if (activeTransB) {
				if (activeTransA != null && activeTransA.id == id) {
					return;
				}
				activeTransB.setTransNone();
			}
			if(transItems == null)
			{
				init();
			}
			if (transItems.ContainsKey(id)) {
				activeTransB = transItems[id];
				activeTransB.setEffect (TransState.TRANSB);
				if (activeTransA) {
					activeTransA.setTransGateA (activeTransB);
					activeTransB.setTransGateB (activeTransA);
				}
			}
		}
	}
}
