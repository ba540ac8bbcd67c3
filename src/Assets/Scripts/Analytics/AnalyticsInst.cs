/*
 * Wraps a GoogleAnalyticsV3 component in a singleton. ManualStart opens a session and logs a first
 * screen, the log methods forward to the component, and on destroy pending hits are dispatched
 * before the session stops and the component is disposed.
 */
using Gamelogic;
using UnityEngine;

namespace Assets.Scripts.Analytics
{
    public class AnalyticsInst : Singleton<AnalyticsInst>
    {
        public GoogleAnalyticsV3 googleAnalytics;

        public void ManualStart()
        {
            if (googleAnalytics != null)
            {
                googleAnalytics.StartSession();
                LogScreen("Analytics Init");        
            }
        }

        void OnDestroy()
        {
            Stop();
        }

        void Stop()
        {
            if (googleAnalytics != null)
            {
                googleAnalytics.DispatchHits();
                googleAnalytics.StopSession();
                googleAnalytics.Dispose();
            }
        }

        /// <summary>
        /// Unlike ManualStart and Stop, these two do not check for null, so googleAnalytics must be
        /// assigned before they run.
        /// </summary>
        public void LogScreen(string screenName)
        {
            googleAnalytics.LogScreen(screenName);
        }

        public void LogException(string description)
        {
            // An "Exception" screen is logged first, then the description as a non-fatal
            // exception.
            googleAnalytics.LogScreen("Exception");
            googleAnalytics.LogException(description, false);
        }
    }
}
