using UnityEngine;

[System.Serializable]
public class Singleton : MonoBehaviour
{
    [System.NonSerialized]
    private static UnityScript.Lang.Array initializedArray;

    /// <summary>
    /// Only the first object with a given name survives; later ones with the same name destroy
    /// themselves.
    /// </summary>
    public virtual void Awake()
    {
        if(initializedArray == null){
            initializedArray = new UnityScript.Lang.Array();
        }

        //if we're loading one of our other scenes, dont create another instance
        //now check if the current instance already exists in other scenes
        string goname = this.gameObject.name;
        // Compares stored names with object.Equals, so the match is exact string equality.
        foreach(object go in initializedArray){ //For some reason I can't just use Contains
            if(Equals(go, goname)){
                Destroy(gameObject);
                return;
            }
        }
        initializedArray.Add(gameObject.name);
        //if this is the first time we are in the game, we dont have a
        //instance of ourselves so dont destroy
        DontDestroyOnLoad(gameObject);
    }
}
