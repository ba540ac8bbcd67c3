/*
 * Times 100 instantiations of prefab in Start using DateTime.Now and prints the elapsed
 * milliseconds.
 */
using UnityEngine;
using System;

public class LoadInstanceTest : MonoBehaviour {
	public GameObject prefab;
	void Start ()
	{
        DateTime start = DateTime.Now;
		for (int i = 0; i < 100; i++)
			Instantiate(prefab);
	    DateTime end = DateTime.Now;
	    print("time: " + (end - start).TotalMilliseconds);
    }

	void Update () {

	}
}
