/*
 * Eight keys valued 0 to 7; eNone, 0, is the unset value.
 */
namespace CALMENO
{
    public enum MawangKey
    {
        eNone,
        eMWTest,
        eMWTest2,
        eMWTest3,
        eMWTest4,
        eMWTest5,
        eMWTest6,
        eMWTest7
    }
}
