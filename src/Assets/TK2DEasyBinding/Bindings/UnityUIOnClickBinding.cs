/*
 * Binds an Action to a Unity UI Button on the same object, playing a click sound before each call.
 */
using System;
using Assets.Scripts.Controllers;
using UnityEngine.UI;

namespace Assets.TK2DEasyBinding.Bindings
{
	public class UnityUIOnClickBinding : tk2dBinding
    {
        private UnityEngine.UI.Button button ;
        private Action currentValue;

        public override void Init()
        {
            button = GetComponent<UnityEngine.UI.Button>();
	    }

        public override void Set(object value)
        {
            Set((Action) value);
        }

	    public override object Value()
	    {
	        return currentValue;
	    }

	    public void Set(Action action)
        {
            // Clearing the listeners first keeps a single action bound; Value returns the action
            // without the sound wrapper.
            button.onClick.RemoveAllListeners ();
            button.onClick.AddListener(() =>
            {
                SoundController.Instance.Play("click", 0.3f);
                action();
            });
            currentValue = action;
        }
	}
}
