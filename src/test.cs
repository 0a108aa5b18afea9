/*
 * Turns this object and its children off at start, waits one second, logs, and turns them back on.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class test : MonoBehaviour
{
    public virtual IEnumerator Start()
    {
    
        gameObject.SetActiveRecursively(false);
       
        yield return new WaitForSeconds(1);
        
        Debug.Log("ran");
        gameObject.SetActiveRecursively(true);
    }
}
