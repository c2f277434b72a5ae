/*
 * Four keys valued 0 to 3; an unset value reads as eGoddessConfuse.
 */
namespace CALMENO
{
    public enum GoddessType
    {
        eGoddessConfuse,
        eGoddessGiant,
        eGoddessPoison,
        eGoddessSpeed
    }
}
