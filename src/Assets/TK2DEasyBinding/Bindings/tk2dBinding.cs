using UnityEngine;

namespace Assets.TK2DEasyBinding.Bindings
{
	/// <summary>
	/// Base of every binding: Init finds the bound component, Set hands it a value. Init runs once,
	/// from Awake or from the first caller that finds the binding before its object was active.
	/// </summary>
	public abstract class tk2dBinding : MonoBehaviour
	{
		private bool isInitialized;

		protected void Awake()
		{
			InitOnce();
		}

		public void InitOnce()
		{
			if (isInitialized) return;
			isInitialized = true;
			Init();
		}

		public abstract void Init();

		public abstract void Set(object value);

		public virtual object Value()
		{
			return null;
		}
	}
}
