/*
 * Serializable user settings for volumes, language, mute, auto attack, stun HP recovery, damage
 * text and one more flag. The auto-attack toggle only takes effect once the eAutoPower rebirth
 * store item is bought.
 */
using System;
using UnityEngine;

namespace CALMENO
{
    [System.Serializable]
    public class SaveOption
    {
        // 사운드 볼륨 [01]
        public float fBgmVolume = 1.0f;
        public float fEffectVolume = 1.0f;

        public int nLanguage = 0;               // 언어
        public bool bMute;                      // 음소거
        public bool bAutoMWAtk = false;         // 자동 공격 토글 [01]
        public float fRecoverStanHP = 0.1f;     // 경직시 HP 회복량 [01]
        public bool bShowDmageText = true;      // 데미지 텍스트 표시 여부 [01]
        public bool bGentleman = false;

        /// <summary>
        /// Reads return false while eAutoPower is not bought, even if bAutoMWAtk holds true. Writes
        /// store false in that case, so turning it on needs the purchase first.
        /// </summary>
        public bool isAutoMWAtk
        {
            get { return GC.CheckBuyRebirthStoreItem(ValueKey.eAutoPower) ? bAutoMWAtk : false; }
            set
            {
                if (GC.CheckBuyRebirthStoreItem(ValueKey.eAutoPower))
                    bAutoMWAtk = value;
                else
                    bAutoMWAtk = false;
            }
        }
    }
}
