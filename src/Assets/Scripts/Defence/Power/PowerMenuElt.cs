/*
 * Shows one power's icon: SetPower stores the key and copies that power's sprite from BData into
 * the image, and a click does nothing.
 */
using CALMENO;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class PowerMenuElt : MonoBehaviour {

    public PowerKey eID;
    public Image imgPower;
    
    public void SetPower(PowerKey _eID)
    {
        eID = _eID;
        imgPower.sprite = BData.GetPower(eID).sprite;
    }
    
    public void OnClick()
    {
    }
}
