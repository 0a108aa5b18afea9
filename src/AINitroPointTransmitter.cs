using UnityEngine;

[System.Serializable]
public class AINitroPointTransmitter : MonoBehaviour
{
    public float nitroModifier;
    public bool forwardRaceOnly;
    public bool reverseRaceOnly;

    public virtual void Awake()
    {
        //We added boosts for the reverse track aswell
        if((GameManager.race_Reverse && forwardRaceOnly) || (GameManager.race_Reverse != true && reverseRaceOnly))
            gameObject.active = false;
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        // Boosts apply only to AI cars and never in multiplayer.
        if(GameManager.game_Mode == gameMode.multiplayer) //AI dont exist in MP.  player exits :P
            return;
        if(other.tag == "PlayerCar")
            return;
        ((CarController_AI)other.transform.parent.GetComponent(typeof(CarController_AI))).AddNitroModifier(nitroModifier);
    }
}
