/*
 * Static data for one culture entry: ID, name, cost, potential values and the short IDs of
 * monsters it makes.
 */
using System.Collections.Generic;

namespace CALMENO
{
    public class CultureData
    {
        public short sID;
        public string strName;

        public int nCost;
        public int nPotential;
        public int nPotentialRate;

        public List<short> listMakeMonster;
    }
}
