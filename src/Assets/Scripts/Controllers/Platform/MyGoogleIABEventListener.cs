using Prime31;
using UnityEngine;

namespace Assets.Scripts.Controllers.Platform
{
	/// <summary>
	/// Hands the billing's purchase-succeeded event to AndroidPlatform while it lives.
	/// </summary>
	public class MyGoogleIABEventListener : MonoBehaviour
	{
		void Awake()
		{
			GoogleIABManager.purchaseSucceededEvent += AndroidPlatform.OnPurchaseComplete;
		}

		void OnDestroy()
		{
			GoogleIABManager.purchaseSucceededEvent -= AndroidPlatform.OnPurchaseComplete;
		}
	}
}
