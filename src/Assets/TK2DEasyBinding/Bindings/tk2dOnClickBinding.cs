/*
 * Binds an Action to a tk2dUIItem's OnClick on the same object; Value returns the latest action.
 */
using System;
using System.Collections.Generic;

namespace Assets.TK2DEasyBinding.Bindings
{
	public class tk2dOnClickBinding : tk2dBinding
    {
        private tk2dUIItem tk2dUiItem;
        private Action currentValue;

        private readonly List<Action> delegates = new List<Action>();

        public override void Init()
        {
            this.tk2dUiItem = GetComponent<tk2dUIItem>();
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
            // The list keeps every action ever added and all are detached on each Set, so only the
            // newest stays attached through this binding.
            this.delegates.ForEach(a => this.tk2dUiItem.OnClick -= a);

            this.tk2dUiItem.OnClick += action;
            this.delegates.Add(action);

            currentValue = action;
        }
	}
}
