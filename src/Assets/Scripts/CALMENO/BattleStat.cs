/*
 * Plain data holder for a character's battle numbers, exposed as public fields; the empty
 * constructor leaves every field at 0.
 */
using UnityEngine;

namespace CALMENO
{
    /// <summary>
    /// キャラクターの戦闘に関するステータスを保持する。
    /// </summary>
    public class BattleStat
    {
        public float fCalcHP;
        public float fCalcAtk;
        public float fCalcDef;

        public float fActionSpd;
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BattleStat() 
        {
            
        }
    }
}
