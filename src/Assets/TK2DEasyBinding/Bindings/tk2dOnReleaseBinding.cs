/*
 * Binds an Action to a tk2dUIItem's OnRelease, first detaching each action this binding attached
 * before, so only the newest stays attached.
 */
using System;
using System.Collections.Generic;

namespace Assets.TK2DEasyBinding.Bindings
{
	public class tk2dOnReleaseBinding : tk2dBinding
	{
		private tk2dUIItem tk2dUiItem;
		private readonly List<Action> delegates = new List<Action>();

		public override void Init()
		{
			tk2dUiItem = GetComponent<tk2dUIItem>();
		}

		public override void Set(object value)
		{
			Set((Action) value);
		}

		public void Set(Action action)
		{
			this.delegates.ForEach(a => this.tk2dUiItem.OnRelease -= a);

			this.tk2dUiItem.OnRelease += action;
			this.delegates.Add(action);
		}
	}
}
