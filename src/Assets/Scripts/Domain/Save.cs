/*
 * Player state saved to save.json through Main.SaveGame: completed levels keyed by names such as
 * "1-12", sound and music flags, a hint count starting at 15, an ad switch and the time of the
 * last free reward. The derived properties parse the number after the dash in each key. The IncTo
 * methods renumber completed levels by fixed offsets. Commit writes Main.Instance.save, which need
 * not be this instance.
 */
using Gamelogic;
using JsonFx.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Domain
{
    public class Save
    {
        public HashSet<string> events = new HashSet<string>();
        public Dictionary<string, LevelState> completed = new Dictionary<string, LevelState>();
        public bool isMusicOff;
        public bool isSoundOff;

        public int hints = 15;
        public bool isRateRequestOff;
        public bool isAdsOff;

        public int gamesPlayed;
        public DateTime lastTimeGotFreeDate;
        
        /// <summary>
        /// True once more than 24 hours have passed since lastTimeGotFreeDate in UTC, so a
        /// never-set default date gives true; each read also writes the hours to the Unity log.
        /// </summary>
        public bool HasFree
        {
            get
            {
                var time = (DateTime.UtcNow - lastTimeGotFreeDate).TotalHours;
                UnityEngine.Debug.Log(time);
                return time > 24;
            }
        }

        public string LastComplete
        {
            get
            {
                // Takes the last key in the dictionary's enumeration order, which need not be the
                // highest level number; "JustStarted" when nothing is completed.
                return completed.IsEmpty() ? "JustStarted" : completed.Last().Key;
            }

        }

        public int BiggestComplete
        {
            get
            {
                return completed.IsEmpty() ? 0 : completed.Max(pair => GetNumber(pair));
            }
        }

        /// <summary>
        /// A key must have an integer after its first dash; "1-12" yields 12, and a key without one
        /// throws.
        /// </summary>
        int GetNumber( KeyValuePair<string, LevelState> pair )
        {
            return int.Parse(pair.Key.Split('-')[1]);
        }

        public int CompletedPercent 
        {
            get
            {
                // Completed entries as a whole percent of the levels in Main's pack, clamped to 0
                // to 100; 30 of 120 gives 25.
                return (int)Mathf.Clamp((float)completed.Count / Main.Instance.pack.levels.Count * 100, 0, 100);
            } 
        }

        public void Commit()
        {
            if (Main.Instance == null) return;

            Main.SaveGame(Main.Instance.save, "save.json");
        }

        /// <summary>
        /// Completed levels above 6 move up by 14, and those above 11 by 20, so 7 becomes 21 and 12
        /// becomes 32. All old keys are removed before any new key is added, so a moved key cannot
        /// clash with one not yet moved. Keys are rebuilt with the prefix "1-".
        /// </summary>
        public void IncTo60()
        {
            var list = new List<int>();
            var numbersAbove11 = new List<int>();
            completed.Where(pair => GetNumber(pair) > 6).ToList().ForEach(pair => list.Add(GetNumber(pair)));
            completed.Where(pair => GetNumber(pair) > 11).ToList().ForEach(pair => numbersAbove11.Add(GetNumber(pair)));

            
            foreach (var item in list)
            {
                completed.Remove("1-" + item);
            }

            foreach (var item in list)
            {
                var inc = numbersAbove11.Contains(item) ? 20 : 14;
                completed.Add("1-" + (item + inc), new LevelState());
            }
        }

        /// <summary>
        /// Levels above 40 move up by 20, so 41 becomes 61, with the same remove-then-add order as
        /// IncTo60.
        /// </summary>
        public void IncTo80()
        {
            var list = new List<int>();

            completed.Where(pair => GetNumber(pair) > 40).ToList().ForEach(pair => list.Add(GetNumber(pair)));
                     
            foreach (var item in list)
            {
                completed.Remove("1-" + item);
            }

            foreach (var item in list)
            {                
                completed.Add("1-" + (item + 20), new LevelState());
            }
        }

        /// <summary>
        /// Levels above 60 move up by 40, so 61 becomes 101.
        /// </summary>
        public void IncTo120()
        {
            var list = new List<int>();
            completed.Where(pair => GetNumber(pair) > 60).ToList().ForEach(pair => list.Add(GetNumber(pair)));


            foreach (var item in list)
            {
                completed.Remove("1-" + item);
            }

            foreach (var item in list)
            {
                completed.Add("1-" + (item + 40), new LevelState());
            }
        }


    }

    /// <summary>
    /// Carries no data; a completed level is recorded by its key alone.
    /// </summary>
    public class LevelState
    {
    }
}
