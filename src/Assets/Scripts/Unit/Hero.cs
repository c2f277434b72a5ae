// 던전에 침입하는 영웅 ("HeroUnit" 프리팹)
public class Hero : Unit
{
    /// <summary>
    /// Passes every argument unchanged to Unit.SetUnit, so a hero is set up like any other unit.
    /// </summary>
    public override void SetUnit(short _sID, int nLevel = 1, byte byGrade = 0, Area _nowArea = null, long _uID = -1, bool _darkroad = false, bool isBoss = false)
    {
        base.SetUnit(_sID, nLevel, byGrade, _nowArea, _uID, _darkroad, isBoss);
    }
}
