/*
 * Static controller for UI states and popups, kept across scene loads. Awake fills a table of the
 * State objects present in the scene, refilled on each scene load, and finds the canvas that
 * spawned UI is parented under. Loading a state first exits the current one, then enters either a
 * scene state from the table or a prefab from Resources. Escape key releases go to the open popup
 * first, and otherwise to the current state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class StateMachine : MonoBehaviour
{
    /// <summary>
    /// Maps each State object's runtime type to that object.
    /// </summary>
    [System.NonSerialized]
    static System.Collections.Hashtable spawnedStates;

    [System.NonSerialized]
    public static State currentState;

    [System.NonSerialized]
    static Canvas canvas;

    [System.NonSerialized]
    static GenericPopup currentPopup;

    public static void LoadSpawnedState(System.Type type)
    {
        // A null table means no Awake has filled it yet, so the StateMachine prefab is
        // instantiated first.
        if(spawnedStates == null)
            Initialise();

        if(currentState != null)
            CloseState();

        // The current state has already been exited at this point, so an unknown type leaves no
        // state open.
        if(!spawnedStates.Contains(type))
            return;

        State state = (State)spawnedStates[type];
        currentState = state;
        state.OnEnter();
    }

    public static State LoadState(System.Type type)
    {
        if(currentState != null)
            CloseState();

        // The prefab's resource path is the type name: typeof(TutorialState) loads
        // "TutorialState".
        GameObject prefab = (GameObject)Resources.Load(type.ToString(), typeof(GameObject));
        GameObject go = (GameObject)Instantiate(prefab);
        // Passing false keeps the prefab's local layout rather than its world position under the
        // canvas.
        go.transform.SetParent(canvas.transform, false);

        currentState = (State)go.GetComponent(typeof(State));
        currentState.OnEnter();

        return currentState;
    }

    public static State LoadStateResource(System.Type type, string resource)
    {
        if(currentState != null)
            CloseState();

        GameObject prefab = (GameObject)Resources.Load(resource, typeof(GameObject));

        GameObject go = (GameObject)Instantiate(prefab);
        go.transform.SetParent(canvas.transform, false);

        currentState = (State)go.GetComponent(typeof(State));
        currentState.OnEnter();

        return currentState;
    }

    public static void SpawnSelfHandledUI(GameObject prefab)
    {
        GameObject go = (GameObject)Instantiate(prefab);
        go.transform.SetParent(canvas.transform, false);
    }

    public static void SpawnGenericPopup(string title, string subText)
    {
        SpawnGenericPopup(title, subText, "OK", false, null);
    }

    public static void SpawnGenericPopup(string title, string subText, string button)
    {
        SpawnGenericPopup(title, subText, button, false, null);
    }

    public static void SpawnGenericPopup(string title, string subText, string button, bool hasCancel, System.Action callback)
    {
        GameObject prefab = (GameObject)Resources.Load("GenericPopup", typeof(GameObject));
        GameObject go = (GameObject)Instantiate(prefab);
        GenericPopup gp = (GenericPopup)go.GetComponent(typeof(GenericPopup));
        gp.Init(title, subText, button, hasCancel, callback);
        go.transform.SetParent(canvas.transform, false);
        // Popups don't replace currentState, and a newer popup replaces this reference.
        currentPopup = gp;
    }

    public static void CloseState()
    {
        if(currentState == null)
            return;

        currentState.OnExit();
        currentState = null;
    }

    public static void Initialise()
    {
        Instantiate( (GameObject)Resources.Load("StateMachine", typeof(GameObject)) );
    }

    public virtual void Awake()
    {
        DontDestroyOnLoad(this);
        GetSpawnedStates();
        SceneManager.sceneLoaded += OnSceneLoaded;

        canvas = (Canvas)GetComponentInChildren(typeof(Canvas));
    }

        //Refill the hashtable on scene load to capture newly spawned states
    public virtual void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Debug.Log("onLevelLoaded");
        GetSpawnedStates();
    }

    public virtual void GetSpawnedStates(){
        // Hashtable.Add throws on a duplicate key, so each State subclass may appear only once
        // among the active objects found.
        spawnedStates = new System.Collections.Hashtable();
        State[] states = (State[])FindObjectsOfType(typeof(State));
        for(int i = 0; i < states.Length; i++){
            spawnedStates.Add(states[i].GetType(), (State)states[i].GetComponent(typeof(State)));
        }
    }

    public virtual void Update()
    {
        // Reacts on key release, once per press.
        if(!Input.GetKeyUp(KeyCode.Escape))
            return;
        if(currentPopup != null){
            currentPopup.Escape();
        }
        else if(currentState != null)
        {
            currentState.Escape();
        }
    }

    /// <summary>
    /// Called by GenericPopup.Close just before it destroys itself.
    /// </summary>
    public static void NotifyClosePopup()
    {
        currentPopup = null;
    }
}
