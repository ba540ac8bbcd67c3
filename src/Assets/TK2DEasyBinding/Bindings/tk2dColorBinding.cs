/*
 * Applies a Color to a tk2d text mesh and a sprite on the same object, to whichever exist, both
 * when both are present.
 */
using UnityEngine;

#pragma warning disable 108

namespace Assets.TK2DEasyBinding.Bindings
{
	public class tk2dColorBinding : tk2dBinding
    {
        private tk2dTextMesh textMesh;
        private tk2dBaseSprite sprite;

        public override void Init()
        {
            textMesh = GetComponent<tk2dTextMesh>();
            sprite = GetComponent<tk2dBaseSprite>();
    	}

        public override void Set(object value)
        {
            // Unboxing needs a boxed Color; any other type throws InvalidCastException.
            Set((Color) value);
        }

        public void Set(Color value)
        {
            if (textMesh != null)
            {
                textMesh.color = value;
            }

            if (sprite != null)
            {
                sprite.color = value;
            }
        }
	}
}
