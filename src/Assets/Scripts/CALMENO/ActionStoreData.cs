/*
 * Holds an action store key with its price and nInc value.
 */
using UnityEngine;

namespace CALMENO
{
    public class ActionStoreData
    {
        public ActionStoreKey eKey;
        public int nPrice;
        public int nInc;
    }
}
