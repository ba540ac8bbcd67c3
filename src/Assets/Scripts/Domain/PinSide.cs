/*
 * Holds which of three pins, 1, 2 and M, are present on one side of a piece, read from strings by
 * their last character. Mirror swaps pins 1 and 2 and keeps M, and SameAs compares all three
 * flags.
 */
using JsonFx.Json;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Assets.Scripts.Domain
{
    public class PinSide
    {
        public bool Pin1;
        public bool Pin2;
        public bool PinM;

        public void Clear()
        {
            Pin1 = false;
            Pin2 = false;
            PinM = false;
        }

        /// <summary>
        /// Only sets flags and never clears them, so call Clear first to replace a state; "L1" sets
        /// Pin1, and a text ending in any other character is ignored.
        /// </summary>
        public void SetPins( IEnumerable<string> list )
        {
            foreach (var pinText in list)
            {
                if (pinText.EndsWith("1"))
                    Pin1 = true;
                if (pinText.EndsWith("2"))
                    Pin2 = true;
                if (pinText.EndsWith("M"))
                    PinM = true;
            }
        }

        public PinSide Mirror()
        {
            // Returns a new object, leaving this side unchanged.
            return new PinSide() { Pin1 = Pin2, Pin2 = Pin1, PinM = PinM };
        }

        public bool SameAs( PinSide pinSide )
        {
            if (Pin1 != pinSide.Pin1)
                return false;
            if (Pin2 != pinSide.Pin2)
                return false;
            if (PinM != pinSide.PinM)
                return false;
            return true;
        }
    }
}
