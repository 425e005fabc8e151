/*
 * Recolors this TextMesh when an "OnAchieveColor" notification carries the achievement set in
 * AchieveType.
 */
using UnityEngine;

namespace Game
{
	public class AchieveTextColor : MonoBehaviour {

		public Steamworks.Achievement AchieveType;
		public Color AchieveColor=new Color(1,200/255f,0);
		TextMesh _text;
		// Use this for initialization
		void Awake () {
			_text = gameObject.GetComponent <TextMesh> ();
		}
		
		void Start () {
			NotificationCenter.DefaultCenter().AddObserver(this,"OnAchieveColor");
		}

		protected void OnAchieveColor(Notification note){
			// The data arrives as a boxed int and is cast to the achievement enum.
			Steamworks.Achievement achieve=(Steamworks.Achievement)((int)note.data);
			if(achieve == AchieveType){
				if(_text!=null)
				{
					_text.color = AchieveColor;
				}
			}
		}
	}
}
