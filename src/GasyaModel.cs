// The gacha kinds (gacha type masters id) as the result screens switch on them; the same numbers as
// GameDefine.GachaTypeMasterIds.
public static class GasyaModel
{
    public const int GACHA_TYPE_MASTER_ID_NORMAL = 1;   // 通常ガチャ
    public const int GACHA_TYPE_MASTER_ID_STEP_UP = 2;  // ステップアップガチャ
    public const int GACHA_TYPE_MASTER_ID_BOX = 3;      // 加重抽選(BOX)ガチャ
}
