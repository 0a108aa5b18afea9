using System;
using UnityEngine;

/// <summary>
/// While enabled, keeps one instance of a Resources prefab as a child of this object.
/// </summary>
[Serializable]
public class AutoSpawn : MonoBehaviour
{
    public string spawnName;

    private Transform spawned;

    public bool isCar;

    public float delay;

    public AutoSpawn()
    {
        this.spawnName = "prefab";
    }

    public virtual void OnEnable()
    {
        // Each enable schedules one spawn after delay seconds. spawnName is a path under a
        // Resources folder.
        this.Invoke("Spawn", this.delay);
    }

    public virtual void OnDisable()
    {
        // Only the most recent instance is tracked, so only that one is destroyed here; a spawn
        // still pending is called off.
        this.CancelInvoke();
        if (((bool) this.spawned && (bool) this.spawned.gameObject))
        {
            UnityEngine.Object.Destroy(this.spawned.gameObject);
        }
    }

    public virtual void Spawn()
    {
        this.spawned = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(this.spawnName, typeof(Transform))) as Transform;
        this.spawned.position = this.transform.position;
        if (this.isCar)
        {
            // Only cars take this object's rotation; other prefabs keep their own.
            this.spawned.rotation = this.transform.rotation;
        }

        this.spawned.parent = this.transform;
    }
}
