/*
 * Static definition of a rebirth store pack with cost, growth cost, category and detail keys. Its
 * name, total count and icon are looked up on each read through BData and ResourceMgr.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CALMENO
{
    public class RebirthStorePackData
    {
        public ValueKey eKey;
        public int nCost;
        public int nGrowCost;

        public List<ValueKey> listDetail;

        public RebirthStoreCategory eCategory;

        public string strName
        {
            get
            {
                // Forbidden-category packs take their name from the SHOP_ string keys; all others
                // use REBSTOREPACK_ plus the enum name.
                if (eCategory == RebirthStoreCategory.eForbidden)
                    return BData.GetStrings("SHOP_" + eKey.ToString());
                else
                    return BData.GetStrings("REBSTOREPACK_" + eKey.ToString());
            }
        }

        public int nTotalCnt
        {
            get
            {
                // Adds the nMax of each detail's store entry from BData, so detail keys [x, y]
                // with nMax 3 and 2 give 5. listDetail must be non-null.
                int result = 0;
                for (int i = 0; i < listDetail.Count; i++)
                {
                    result += BData.GetRebirthStore(listDetail[i]).nMax;
                }
                return result;
            }
        }

        public Sprite icon
        {
            // The icon is found by the enum name, and ResourceMgr's indexer lookup throws if no
            // icon has that name.
            get { return ResourceMgr.GetRebirthStoreIcon(eKey.ToString()); }
        }
    }
}
