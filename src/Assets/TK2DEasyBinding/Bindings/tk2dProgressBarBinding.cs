/*
 * Binds a float to the Value of a tk2dUIProgressBar on the same object.
 */
using UnityEngine;

namespace Assets.TK2DEasyBinding.Bindings
{
    public class tk2dProgressBarBinding : tk2dBinding
    {
        private tk2dUIProgressBar bar;

        public override void Init()
        {
            this.bar = GetComponent<tk2dUIProgressBar>();
        }

        public override void Set(object value)
        {
            // Unboxing needs a boxed float; an int or double passed as object throws
            // InvalidCastException.
            Set((float) value);
        }

        public void Set (float value)
        {
            this.bar.Value = value;
        }

        public override object Value()
        {
            return this.bar.Value;
        }
    }
}
