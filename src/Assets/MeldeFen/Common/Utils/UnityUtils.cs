using UnityEngine;

namespace Assets.MeldeFen.Common.Utils
{
    public class UnityUtils
    {
        /// <summary>
        /// Instantiates the resource of that name, so its Awake runs in the scene.
        /// </summary>
        public static GameObject loadObject(string name)
        {
            return (GameObject)Object.Instantiate(Resources.Load(name));
        }

        public static T createObject<T>() where T : Component, new()
        {
            return new GameObject(typeof(T).Name).AddComponent<T>();
        }
    }
}
