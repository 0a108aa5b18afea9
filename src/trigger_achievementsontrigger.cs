using UnityEngine;


[System.Serializable]
public class trigger_achievementsontrigger : MonoBehaviour{
	
	public bool flyMeToMoon = false;
	public bool jumpIsland = false;
	
	public void OnTriggerEnter(Collider other){
		
		// Looks for a LogicCollider child under an object with the entering collider's name. When
		// none is found, the entering collider's own tag is checked instead.
		GameObject logicParent = GameObject.Find(other.gameObject.name + "/LogicCollider");
		
		
		if (flyMeToMoon){
			if (!logicParent)
				logicParent = other.gameObject;
			
			if (logicParent.tag == "PlayerCar")
				SocialKit.UnlockAchievement("FlyMeToTheMoon");
		}
		
		if (jumpIsland){
			if (!logicParent)
				logicParent = other.gameObject;
			
			if (logicParent.tag == "PlayerCar")
				SocialKit.UnlockAchievement("UpNOver");
		}
	}

	
}
