/*
 * Gimp removes, deactivates or hides this GameObject, chosen by actionToTake, when desiredLevel
 * exceeds deviceLevel.
 */
using UnityEngine;

[System.Serializable]
public class PerformanceGimper : MonoBehaviour
{
    // Private data.
    int deviceLevel = 20;
    int desiredLevel = 3;
    public TargetHardware minimumHardwareRequired;
    public GimpAction actionToTake;

    public virtual void  Awake()
    {
    }

    public virtual void Gimp()
    {
        // Acts only when desiredLevel is above deviceLevel; with 3 and 20 it returns at once.
        if (desiredLevel <= deviceLevel) return;
        if (actionToTake == GimpAction.destroy)
        {
            Destroy(this.gameObject);
        }
        if (actionToTake == GimpAction.disable)
        {
            this.gameObject.active = false;
        }
        if (actionToTake == GimpAction.deactivateRenderer)
        {
            // Without a Renderer, the whole object is deactivated instead.
            if (GetComponent<Renderer>())
            {
                GetComponent<Renderer>().enabled = false;
            }
            else
            {
                this.gameObject.active = false;
            }
        }
    }

}
