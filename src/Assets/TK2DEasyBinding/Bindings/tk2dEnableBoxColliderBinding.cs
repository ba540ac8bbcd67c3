/*
 * Binds a bool to the enabled state of a BoxCollider on the same object, optionally inverted.
 */
using UnityEngine;

namespace Assets.TK2DEasyBinding.Bindings
{
	public class tk2dEnableBoxColliderBinding : tk2dBinding
    {
        private bool currentValue;
        private BoxCollider component;

        public bool Inverted;

        public void Set(bool value)
        {
            if (Inverted) {
                value = !value;
            }
            component.enabled = value;
            // The stored value is the one after inversion: with Inverted set, Set(true) disables
            // the collider and Value returns false.
            currentValue = value;
        }
        public override void Init()
        {
            component = this.gameObject.GetComponent<BoxCollider>();
        }
        public override object Value()
        {
            return currentValue;

        }
	
        public override void Set(object value)
        {
            Set((bool) value);
        }
	}
}
