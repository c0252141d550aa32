/*
 * Holds one playthrough's state for the data managers: a seed, a player number, a file name, the
 * ordered indices that Save appends, and extra named values.
 */
using System;
using System.Collections.Generic;

namespace NorviVo.Template.Classic {

    /// <summary>
    /// Data structure organization 
    /// </summary>
    [Serializable]
    public class GameData
    {
        public int seed;
        public int player;
        /// <summary>
        /// Indices in the order they were added, oldest first; both constructors start it empty.
        /// </summary>
        public List<int> path;
        public string file;
        public Dictionary<string, object> additionalFields;

        public GameData()
        {
            path = new List<int>();
            additionalFields = new Dictionary<string, object>();
        }

        public GameData(int seed, int player, string file)
        {
            this.seed = seed;
            this.player = player;
            this.file = file;
            path = new List<int>();
            additionalFields = new Dictionary<string, object>();
        }
    }
}
