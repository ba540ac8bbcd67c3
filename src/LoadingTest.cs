/*
 * Waits one second via Invoke, then loads the "Sound Controller" prefab from Resources and
 * instantiates it.
 */
using UnityEngine;

public class LoadingTest : MonoBehaviour {

	void Start () 
	{
		Invoke("DelayedInit", 1);
	}

	void DelayedInit()
	{
        var controller = Resources.Load("Sound Controller") as GameObject;
        Instantiate(controller);

    }

	void Update () 
	{
	
	}
}
