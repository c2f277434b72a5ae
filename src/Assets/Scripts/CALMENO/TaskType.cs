/*
 * Two task types: eNormal is 0, the default, and eSub is 1.
 */
namespace CALMENO
{
    public enum TaskType
    {
        eNormal,
        eSub
    }
}
