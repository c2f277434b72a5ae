/*
 * Pairs one event command key with a message string.
 */
namespace CALMENO
{
    public class EventCmdData
    {
        public EventCmd eCmdKey;
        public string strMsg;
    }
}
