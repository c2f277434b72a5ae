/*
 * Holds an action's key, type and rate, and builds its name, description and sprite by prefixing
 * the key's enum name to lookup strings.
 */
namespace CALMENO {
    using UnityEngine;
    public class ActionData {
        public ActionData() { }

        public TaskKey eKey;
        public TaskType eType;
        public int nRate = 0;

        /// <summary>
        /// Recomputed on every read, so changing eKey changes the result.
        /// </summary>
        public string strName {
            get { return BData.GetStrings("ACTION_" + eKey.ToString()); }
        }

        public string strDesc {
            get { return BData.GetStrings("ACTDSC_" + eKey.ToString()); }
        }

        public Sprite sprite {
            get { return ResourceMgr.GetEtcSprite("Action_" + eKey.ToString()); }
        }

    }
}
