using UnityEngine;

namespace Config
{
    /// <summary>
    /// Game-wide tuning: how ball prices grow, and how long a level lasts.
    /// </summary>
    [CreateAssetMenu(menuName = "MasterData/Create GameConfig instance")]
    public class GameConfig : ScriptableObject
    {
        /// <summary>Each owned ball multiplies the next one's price by this.</summary>
        public double PriceIncreaseRate;

        /// <summary>Seconds to clear a level.</summary>
        public float LevelTimeLimit;
    }
}
