/*
 * Binds a string to a Unity UI Text on the same object; Init must run first to find the component.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.TK2DEasyBinding.Bindings
{
	public class UnityUITextBinding : tk2dBinding
    {
        protected Text textMesh;

        public override void Init()
        {
            textMesh = GetComponent<Text>();
	    }

        public override void Set(object value)
        {
            Set((string) value);
        }

        public void Set(string value)
        {
            // A null value clears the text instead of being passed through.
            textMesh.text = value ?? string.Empty;
        }
	
	    public override object Value()
	    {
            return textMesh.text;
	    }

    }
}
