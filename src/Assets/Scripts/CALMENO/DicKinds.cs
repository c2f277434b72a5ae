namespace CALMENO
{
    public enum DicKinds
    {
        // PopupDic 탭 버튼 순서 ((int)nowKind가 탭 인덱스)
        eMonster,
        eHero,
        eRelic,
        eRoom,
        eEquipment
    }
}
