/*
 * Queues log messages and writes them with Debug.Log from Update, on Unity's main thread. Instance
 * finds or creates the single component and initializes it, and Start removes a second copy.
 */
using UnityEngine;
using System.Collections;

public class ThreadSaveLogManager : MonoBehaviour {

    private Queue debugQueue;

    private static ThreadSaveLogManager instance = null;
    public static ThreadSaveLogManager Instance { get { EnsureExistence(); return instance; } }

    public static void EnsureExistence()
    {
        if (instance != null)
            return;
        
        ThreadSaveLogManager logHandler = FindObjectOfType<ThreadSaveLogManager>();
        if (logHandler == null)
        {
            GameObject logObject = new GameObject("ThreadSaveLogManager", typeof(ThreadSaveLogManager));
            logHandler = logObject.GetComponent<ThreadSaveLogManager>();
        }
        instance = logHandler;
        logHandler.Initialize();
    }

	// Use this for initialization
	void Start () {
        if (instance == null)
        {
            instance = this;
            Initialize();
        }
        else if(instance != this)
        {
            Debug.LogWarning("Multiple ThreadSaveLogManagers in scene.");
            // Destroys only this component, not its GameObject.
            Destroy(this);
        }
	}
	
	// Update is called once per frame
	void Update () {
	    // Drains every queued message each frame, in the order they were logged.
	    while(debugQueue.Count > 0)
        {
            Debug.Log(debugQueue.Dequeue());
        }
	}

    private void Initialize()
    {
        DontDestroyOnLoad(this);
        // Queue.Synchronized wraps the queue, so Log calls from other threads and the drain in
        // Update lock the same object.
        debugQueue = Queue.Synchronized(new Queue());
    }

    public void Log(string message)
    {
        debugQueue.Enqueue(message);
    }
}
