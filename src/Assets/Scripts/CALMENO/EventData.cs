/*
 * Describes one event with three branches numbered 01 to 03, each a text string, condition
 * strings, command strings and follow-up event keys. The message comes from the EVENT_ string of
 * eKey, while the sprite is picked by eStartKey instead.
 */
using UnityEngine;

namespace CALMENO
{
    public class EventData
    {
        public EventKey eKey;
        public EventKey eStartKey;
        public bool bRepeat;
        public string strDist01;
        public string[] arrCon01;
        public string[] arrCmd01;
        public EventKey[] arrSubDist01;
        public string strDist02;
        public string[] arrCon02;
        public string[] arrCmd02;
        public EventKey[] arrSubDist02;
        public string strDist03;
        public string[] arrCon03;
        public string[] arrCmd03;
        public EventKey[] arrSubDist03;

        public string strMsg { get { return BData.GetStrings("EVENT_" + eKey.ToString()); } }
        public Sprite sprite { get { return ResourceMgr.GetEventSprite(eStartKey.ToString()); } }
    }
}
