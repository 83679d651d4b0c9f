using System.Collections.Generic;
using UnityEngine;

namespace Balls
{
    /// <summary>
    /// ボール作成に使用するマスターデータ
    /// BallMaster -> BallMasters -> BallsController
    /// 
    /// BallMasters.assetの作成方法
    /// ツールバー上部の
    /// MasterData -> [Create BallMasters instance]
    /// からScriptableObjectのオブジェクトを作ることができる
    /// </summary>
    [CreateAssetMenu(menuName = "MasterData/Create BallMasters instance")]
    public class BallMasters : ScriptableObject
    {
        /// <summary>
        /// Holds the assets in the order they were authored. Nothing here sorts them or removes
        /// duplicates.
        /// </summary>
        public List<BallMaster> Items;
    }
}
