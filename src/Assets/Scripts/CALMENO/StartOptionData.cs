/*
 * Holds an event key with the command strings and follow-up event keys of one start option.
 */
using UnityEngine;

namespace CALMENO
{
    public class StartOptionData
    {
        public EventKey eKey;

        public string[] arrCmd;
        public EventKey[] arrSubDist;
    }
}
