/*
 * Defines the per-platform service hooks. Every init, notification, room, player and purchase
 * method here is a no-op, and the properties and queries return fixed defaults. A subclass
 * therefore only overrides what its platform supports.
 */
using UnityEngine;
using Prime31;

namespace Assets.Scripts.Controllers.Platform
{
	public abstract class AbstractPlatform
	{
		protected AbstractPlatform()
		{
		}


		public virtual string PlayerId
		{
			get { return "not_implemented"; }
		}

		/// <summary>
		/// Falls back to PlayerId, so a subclass that only overrides PlayerId also gets a name.
		/// </summary>
		public virtual string MyName
		{
			get { return PlayerId;  }
		}

		public virtual string MyPictureUrl
		{
			get { return "https://images.example/avatars/default_player.jpg"; }
		}

		public virtual string AppUrl
		{
			get { return S.GoogleAppUrl; }
		}

		public virtual string GetPriceByProductId(string productId)
		{
			return string.Empty;
		}

		public virtual void InitPlatform()
		{
		}

		public virtual void InitGameServices()
		{
		}

		public virtual void InitPaymentServices()
		{
		}

		public virtual void loadPlayer(string playerId)
		{
		}

		public virtual void leaveRoom()
		{
		}

		public virtual void InitAnalytics()
		{
		}

		public virtual void unRegisterFromNotifications()
		{
		}

		public virtual void registerForNotifications()
		{
		}

		public virtual void purchaseProduct(string productId)
		{
		}

		/// <summary>
		/// Reports being online by default.
		/// </summary>
		public virtual bool NotOnline()
		{
			return false;
		}

		public virtual void CheckPrerequisites()
		{
		}
	}
}
