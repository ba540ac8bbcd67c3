using UnityEngine;
using System;

/// <summary>
/// Times 100 synchronous Instantiate calls of the prefab and prints the elapsed milliseconds.
/// </summary>
public class LoadInstanceTest : MonoBehaviour {
	public GameObject prefab;
	void Start ()
	{
        DateTime a = DateTime.Now;
		for (int i = 0; i < 100; i++)
			Instantiate(prefab);
	    DateTime b = DateTime.Now;
	    print("time: " + (b - a).TotalMilliseconds);
    }

	void Update () {

	}
}
