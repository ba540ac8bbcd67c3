using System.Collections.Generic;
using Assets.TK2DEasyBinding.Bindings;
using UnityEngine;

namespace Assets.TK2DEasyBinding.Core
{
    /// <summary>
    /// The bindings under one object, active or not, keyed by their object's name.
    /// </summary>
    public class AllBindings
    {
        private readonly Dictionary<string, List<tk2dBinding>> bindings = new Dictionary<string, List<tk2dBinding>>();

        public void SetUp(GameObject root)
        {
            bindings.Clear();
            foreach (var binding in root.GetComponentsInChildren<tk2dBinding>(true))
            {
                if (!bindings.ContainsKey(binding.name))
                    bindings.Add(binding.name, new List<tk2dBinding>());
                bindings[binding.name].Add(binding);
            }
        }

        /// <summary>
        /// A name with no binding is skipped.
        /// </summary>
        public void SetAll(string name, object value)
        {
            if (!bindings.ContainsKey(name)) return;
            foreach (var binding in bindings[name])
            {
                binding.InitOnce();
                binding.Set(value);
            }
        }
    }
}
