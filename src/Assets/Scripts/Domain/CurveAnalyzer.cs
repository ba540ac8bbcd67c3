/*
 * Decides whether a curved sprite's curve faces up from three inputs: its name ("Up" or "Down"),
 * its angle from PuzzleCell.Angle, and the signs of its own scale and its world scale. IsUp
 * handles the sprite's own flips, listing two up angles for each sign pair of scale.x and scale.y.
 * Any other case returns false, including a name with neither word, an angle off the four right
 * angles, or a zero scale. IsCurveUpInThePuzzle then inverts that answer at 90 and 270 degrees
 * when the world x scale is negative.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Domain
{
    public class CurveAnalyzer
    {
        public bool IsCurveUpInThePuzzle( tk2dSprite sprite )
        {
            var isUp = IsUp(sprite);

            var angle = PuzzleCell.Angle(sprite);
            // lossyScale includes the parents' scale, so a mirrored parent counts here even when
            // sprite.scale.x is positive.
            var isMirroredX = sprite.transform.lossyScale.x < 0;            
            if( isMirroredX )
            {
                
                // Under world mirroring, 0 and 180 keep IsUp's answer and 90 and 270 invert it; a
                // true IsUp at 90 becomes false. Other angles fall through unchanged.
                if( angle == 0 ) return isUp;
                if( angle == 270 ) return !isUp;
                if( angle == 180 ) return isUp;
                if( angle == 90 ) return !isUp;                
            }            

            return isUp;
        }

        static bool IsUp( tk2dSprite sprite )
        {
            var spriteName = sprite.CurrentSprite.name;
            var angle = PuzzleCell.Angle(sprite);
            var spriteScaleX = sprite.scale.x;
            var spriteScaleY = sprite.scale.y;

            // Example: a "Down" sprite with both scales positive is up at 90 or 180 but not at 0.
            // "Down" is tested first, so a name containing both words takes this branch.
            if( spriteName.Contains("Down") )
            {
              if( spriteScaleX > 0 && spriteScaleY > 0)
              {
                  if( angle == 90 || angle == 180 )
                  {
                      return true;
                  }
              }
              if( spriteScaleX > 0 && spriteScaleY < 0)
              {
                  if( angle == 90 || angle == 0 )
                  {
                      return true;
                  }
              }
              if( spriteScaleX < 0 && spriteScaleY > 0)
              {
                  if( angle == 180 || angle == 270 )
                  {
                      return true;
                  }
              }
              if( spriteScaleX < 0 && spriteScaleY < 0)
              {
                  if( angle == 0 || angle == 270)
                  {
                      return true;
                  }
              }
            }
            else
            if( spriteName.Contains("Up") )
            {
                    // Each flip combination shifts the pair of up angles; an unflipped "Up" sprite
                    // is up at 0 and 90, one flipped on y at 90 and 180.
                    if( spriteScaleX > 0 && spriteScaleY > 0)
                    {
                        if( angle == 0 || angle == 90 )
                        {
                            return true;
                        }
                    }
                    if( spriteScaleX > 0 && spriteScaleY < 0)
                    {
                        if( angle == 90 || angle == 180 )
                        {
                            return true;
                        }
                    }
                    if( spriteScaleX < 0 && spriteScaleY > 0)
                    {
                        if( angle == 0 || angle == 270 )
                        {
                            return true;
                        }
                    }
                    if( spriteScaleX < 0 && spriteScaleY < 0)
                    {
                        if( angle == 180 || angle == 270)
                        {
                            return true;
                        }
                    }
            }


            return false;
        }
    }
}
