/*
 * Three keys valued 0 (eGrowth) to 2 (eChallenge) in declared order.
 */
namespace CALMENO
{
    public enum QuestCategory
    {
        eGrowth,
        eSurvival,
        eChallenge
    }
}
