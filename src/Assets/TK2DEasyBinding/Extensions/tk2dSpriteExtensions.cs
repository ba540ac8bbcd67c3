using UnityEngine;

namespace Assets.TK2DEasyBinding.Extensions
{
    public static class tk2dSpriteExtensions
    {
        /// <summary>
        /// Scales the sprite evenly so that its longer side is side units.
        /// </summary>
        public static void AdjustSizeToSquare(this tk2dBaseSprite sprite, int side)
        {
            var size = sprite.GetUntrimmedBounds().size;
            var factor = side / Mathf.Max(Mathf.Abs(size.x), Mathf.Abs(size.y));
            sprite.scale = sprite.scale * factor;
        }
    }
}
