/*
 * Registers a Unity log callback at Awake and forwards only exception entries to the analytics
 * singleton, as type, message and stack trace joined by underscores.
 */
using Assets.Scripts.Analytics;
using Gamelogic;
using System;
using UnityEngine;

public class ExceptionHandler : MonoBehaviour
{
    void Awake()
    {
        Application.RegisterLogCallback(HandleException);
    }

    void HandleException(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception)
        {
            Singleton<AnalyticsInst>.Instance.LogException(String.Format("{0}_{1}_{2}", type, condition, stackTrace));
        }
    }
}
