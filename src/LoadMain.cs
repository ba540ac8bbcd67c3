/*
 * Stores the start time in ticks and loads the "Main" scene. printResults logs how long that
 * loading took.
 */
using UnityEngine;
using System;
using Debug = UnityEngine.Debug;

public class LoadMain : MonoBehaviour {

	void Start () {
        startTime = DateTime.Now.Ticks;
        Application.LoadLevel("Main");
    }

    /// <summary>
    /// These are static, so the values survive the scene load.
    /// </summary>
    public static long startTime = 0;
    public static long completeTime = 0;

    public static void printResults()
    {
        // One tick is 100 ns, so dividing by 1000 gives tenths of a millisecond: 1 s is 10,000,000
        // ticks and logs 10000. completeTime stays 0 unless it is set before this call.
        Debug.Log("Loading time: " + (completeTime - startTime)/1000.0f);
    }
}
