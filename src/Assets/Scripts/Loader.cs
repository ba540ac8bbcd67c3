/*
 * Loads the main controller, sound controller and constructor objects by name through
 * UnityUtils.loadObject; EntryPoint calls the first two in separate startup stages.
 */
using Assets.MeldeFen.Common.Utils;
using UnityEngine;

namespace Assets.Scripts
{
    public class Loader : SimpleSingleton<Loader>
    {

        public void LoadMainControllerBundle()
        {
            UnityUtils.loadObject("Main Controller");
        }

        public void LoadSoundControllerBundle()
        {
            UnityUtils.loadObject("Sound Controller");
        }

        public void LoadConsturctorBundle()
        {
            UnityUtils.loadObject("Constructor");
        }
    }
}
