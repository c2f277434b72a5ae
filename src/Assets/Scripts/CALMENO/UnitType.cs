namespace CALMENO
{
    public enum UnitType
    {
        eAll,
        eMawang,
        eMonster,
        eMonGirl,
        eMonGeneral,
        eHero,
        eHeroGeneral,
        // 일반 전투가 찾는 영웅 (BData.GetHeroByGrade는 listHero의 eHero/eHeroGeneral/eHeroSpecial만 비교)
        eHeroCommon = eHeroGeneral,
        eHeroSpecial
    }
}
