/*
 * Shop entry whose display name and description come from the SHOP_ and SHOPDSC_ string keys built
 * from eID.
 */
using UnityEngine;


namespace CALMENO
{
    public class ShopData
    {
        public ShopID eID;

        public string strName { get { return BData.GetStrings("SHOP_" + eID.ToString()); } }
        public string strDesc { get { return BData.GetStrings("SHOPDSC_" + eID.ToString()); } }
    }
}
