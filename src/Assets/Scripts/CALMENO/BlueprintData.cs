/*
 * Holds one blueprint's identifier, name and description strings as plain public fields.
 */
using UnityEngine;

namespace CALMENO
{
    public class BlueprintData
    {
        public string strID;
        public string strName;
        public string strDesc;
    }
}
