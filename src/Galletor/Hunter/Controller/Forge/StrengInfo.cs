namespace Galletor.Hunter.Controller.Forge
{
    /// <summary>
    /// What strengthening a piece once more takes and gives, as the strengthen panel shows it.
    /// </summary>
    public class StrengInfo
    {
        public int nLevel;          //当前强化等级
        public int nPower;          //当前战力
        public int nNewPower;       //强化后的战力
        public int nRate;           //成功率(百分比)
        public int nCostItemId;     //消耗的材料
        public int nCostItemNum;    //材料数量
        public int nCostMoney;      //消耗的金币
    }
}
