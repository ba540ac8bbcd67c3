/*
 * Holds the pin state of a piece's four sides and builds rotated or mirrored copies of it. Shift
 * rotates the side order, MirorLR and MirorUD swap one pair of sides and mirror every side's pins,
 * and SameAs compares side by side.
 */
using Gamelogic;
using System.Linq;

namespace Assets.Scripts.Domain
{
    public class Pins
    {
        /// <summary>
        /// SameAs always compares indexes 0 to 3, so both instances need at least four sides.
        /// </summary>
        public PinSide[] sides = new PinSide[] { new PinSide(), new PinSide(), new PinSide(), new PinSide() };

        public Pins Shift( int number )
        {
            var list = sides.ToList();
            // RotateRight is applied number times; zero or a negative number leaves the order as
            // it is.
            for (int i = 0; i < number; i++)
            {
                list = list.RotateRight().ToList();
            }

            return new Pins() { sides = list.ToArray() };
        }

        public void Clear()
        {
            foreach (var item in sides)
                item.Clear();
        }

        public Pins MirorLR()
        {
            return MirorBy(0, 2, 1, 3);
        }

        public Pins MirorUD()
        {
            return MirorBy(1, 3, 0, 2);
        }

        /// <summary>
        /// Sides m1 and m2 swap places, then all four listed indexes are mirrored. For MirorLR,
        /// [a,b,c,d] becomes [c',b',a',d'], where ' means pins 1 and 2 exchanged. Mirror builds new
        /// PinSide objects, so this instance is not changed.
        /// </summary>
        Pins MirorBy( int m1, int m2, int r1, int r2 )
        {
            var list = sides.ToList();
           
            var tmp = list[m1];
            var tmp2 = list[m2];
            list.RemoveAt(m1);
            list.Insert(m1, tmp2);
            list.RemoveAt(m2);
            list.Insert(m2, tmp);

            int[] indexes = { m1, m2, r1, r2 };
            foreach( var index in indexes )
            {
                list[index] = list[index].Mirror();
            }
            
            return new Pins() { sides = list.ToArray() };
        }

        public bool SameAs( Pins pinStates )
        {
            for (int j = 0; j < 4; j++)
            {
                if (!sides[j].SameAs(pinStates.sides[j]))
                    return false;
            }

            return true;
        }
    }
}
