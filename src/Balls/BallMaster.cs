using UnityEngine;

namespace Balls
{
    /// <summary>
    /// ボール作成に使用するマスターデータ
    /// BallMaster -> BallMasters -> BallsController
    /// 
    /// BallMaster.assetの作成方法
    /// ツールバー上部の
    /// MasterData -> [Create BallMaster instance]
    /// からScriptableObjectのオブジェクトを作ることができる
    /// </summary>
    [CreateAssetMenu(menuName = "MasterData/Create BallMaster instance")]
    public class BallMaster : ScriptableObject
    {
        /// <summary>
        /// ボールのID, ソートキーに使われる
        /// </summary>
        public string Id;
        /// <summary>
        /// ボール画像
        /// </summary>
        public Sprite Image;
        /// <summary>
        /// 大きさを決める半径(-> 対応するCircleColliderの転送に使う・フィールドの占有含む)
        /// </summary>
        public float Radius;
        /// <summary>
        /// ボールの速さ
        /// </summary>
        public float Speed;
        /// <summary>
        /// ボールの色
        /// </summary>
        public Color Color;
        /// <summary>
        /// ボールの質量
        /// </summary>
        public float Mass;
        /// <summary>
        /// 初期状態での値段と威力を表示します。
        /// Power(威力)の初期値が無いと0で表示されてしまうので、初期値を設定しました。
        /// </summary>
        public double InitialPrice = 1;
        /// <summary>
        /// These defaults apply only to newly created assets. Existing assets keep their serialized
        /// values.
        /// </summary>
        public double InitialPower = 1;
    }
}
