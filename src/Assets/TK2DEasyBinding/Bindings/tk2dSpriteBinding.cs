/*
 * Sets a tk2d sprite from a string "name" or "name,collection", resolving the collection through
 * the static GetCollectionDataFunc, which all instances share.
 */
using Assets.TK2DEasyBinding.Extensions;
using UnityEngine;
using System;

namespace Assets.TK2DEasyBinding.Bindings
{
    public class tk2dSpriteBinding : tk2dBinding
	{
        protected tk2dBaseSprite sprite;

        public bool IsForcedSize;
        /// <summary>
        /// Square size passed to AdjustSizeToSquare when IsForcedSize is set.
        /// </summary>
        public int side = 70; 

        public static Func<string, tk2dSpriteCollectionData> GetCollectionDataFunc = null;

        public override void Init () {
			this.sprite = GetComponent<tk2dBaseSprite>();
		}

        public override void Set(object value)
        {
            Set((string) value);
        }

		public void Set (string value) {
            // Null or empty input leaves the sprite unchanged.
            if (String.IsNullOrEmpty (value))
                return;

            var args = value.Split (',');

            var str = args [0];
            var collection = args.Length > 1 ? args [1] : null;
            tk2dSpriteCollectionData collectionData = null;

            // With no collection part, or no resolver set, the name is looked up in the sprite's
            // current collection instead.
            if (!String.IsNullOrEmpty (collection) && GetCollectionDataFunc != null) {
                collectionData = GetCollectionDataFunc(collection);
                if (collectionData == null)
                {
                    Debug.LogWarning ("[V Warning] Sprite collection is null for " + collection);
                    return;
                }

                // A collection equal to the current one is treated as absent, so the name is
                // checked against it below.
                if (collectionData.Equals (sprite.Collection)) {
                    collectionData = null;
                }
            }
            if (collectionData != null) {
                sprite.SetSprite (collectionData, str);
            } else {
                var spriteId = sprite.Collection.GetSpriteIdByName (str);
                // A name missing from the current collection is ignored silently, and no resizing
                // happens.
                if (spriteId < 0)
                    return;

                sprite.SetSprite (str);
            }

            if (IsForcedSize)
                sprite.AdjustSizeToSquare (side);
        }
	}
}
