/*
 * Boots the scene in two timed stages. Start shows a single panel under the Canvas and schedules
 * the main controller load 0.05 s later, and that stage schedules the second stage 0.05 s after
 * it. The second stage loads the sound controller and calls its ManualAwake. It prints startup
 * timing when LoadMain recorded a start time, then destroys this object.
 */
using UnityEngine;
using Assets.Scripts;

using Assets.MeldeFen.Common.Utils;
using Gamelogic;
using Assets.Scripts.Domain;
using JsonFx.Json;

public class EntryPoint : MonoBehaviour
{
    void Start()
    {
        InitViews();

        Invoke("LoadBundles", 0.05f);
    }

    void LoadBundles()
    {
        // Scheduled before the load, so the delay runs from this point.
        Invoke("LoadBundlesStage2", 0.05f);

        Loader.Instance.LoadMainControllerBundle();
    }

    static void InitViews()
    {
        var canvas = GameObject.Find("Canvas");
        for (int i = 0; i < canvas.transform.childCount; i++)
        {
            var child = canvas.transform.GetChild(i);
            // In the scene named "Editor" only the child named "Panel" stays active; in any other
            // scene only "TitleView" does.
            child.gameObject.SetActive(child.name == (Application.loadedLevelName.Equals("Editor") ? "Panel" : "TitleView"));
        }
    }

    void LoadBundlesStage2()
    {
        Loader.Instance.LoadSoundControllerBundle();
        Singleton<Assets.Scripts.Controllers.SoundController>.Instance.ManualAwake();
        if (LoadMain.startTime > 0)
        {
            LoadMain.completeTime = System.DateTime.Now.Ticks;
            LoadMain.printResults();
        }

        // Destroying this object also stops Update, so Escape quits the app only until this stage
        // runs.
        Destroy(this.gameObject);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        } 
    }
}
