/*
 * Holds per-room temple state, keyed by room id, and computes a room's settlement value.
 * FinalAttackValue reads two level records from StaticHttpData, one for speedLevel and one for
 * attackLevel. It also reads the award record for the current user level. It then scales
 * attackValue by the rates that match the room type.
 */
using System.Collections.Generic;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// 神殿房间数据
    /// </summary>
    public class GodHeadRoomDataVO
    {
        public Dictionary<GodHeadRoomController.RoomID, RoomVO> roomDatas;

        public class RoomVO
        {
            public int speedLevel;//加速等级
            public int attackLevel;//攻击等级
            public int lastGetAwardTime;//最后获得收益时间
            public int lastSkillTime;//释放技能时间
            public long attackValue;//房间攻击值
            public long totleAward;//房间总收益
            public int[] godheadIDs;//战神ID,无则-1
            public int upgradeSpeedSkillTime;//升级加速技能时间
            /// <summary>
            /// 升级攻击技能时间
            /// </summary>
            public int upgradeAttackSkillTime;

            public int roomID;
            public int bossID;
            public long bossHp;
            public long bossHpAttacked;
            public int bossHpAttackedTime;

            /// <summary>
            /// Casts the stored numeric roomID back to the RoomID enum.
            /// </summary>
            public GodHeadRoomController.RoomID roomType { get { return (GodHeadRoomController.RoomID)roomID; } }

            /// <summary>
            /// 计算房间结算值
            /// </summary>
            /// <param name="roomID"></param>
            /// <returns></returns>
            public long FinalAttackValue(GodHeadRoomController.RoomID roomID)
            {
                GodHeadRoomVO speedVO = Singleton<StaticHttpData>.Instance.GetGodHeadRoomByLevel(speedLevel);
                GodHeadRoomVO attackVO = Singleton<StaticHttpData>.Instance.GetGodHeadRoomByLevel(attackLevel);
                GodHeadRoomAwardVO userLevelAwardVO = Singleton<StaticHttpData>.Instance.GetGodHeadRoomAwardByUserLevel(Singleton<UserModel>.Instance.Level);
                long resultAttackValue = 0;
                // With no award record for the user's level, the result is 0 for every room type.
                if (userLevelAwardVO == null)
                    return 0;
                if (roomID == GodHeadRoomController.RoomID.gold)//金币
                {
                    // Both rates multiply, but there is only one division by 10000, done in long
                    // integer arithmetic. Example: attackValue 100, gold_speed 2 and gold_attack
                    // 5000 give 100*2*5000/10000 = 100. Then good 5000 gives 0.5*100 = 50.
                    resultAttackValue = attackValue * speedVO.gold_speed * attackVO.gold_attack / 10000;
                    resultAttackValue = (long)(userLevelAwardVO.good / 10000f * resultAttackValue);
                }
                if (roomID == GodHeadRoomController.RoomID.exp)//经验
                {
                    resultAttackValue = attackValue * speedVO.exp_speed * attackVO.exp_attack / 10000;
                    resultAttackValue = (long)(userLevelAwardVO.exp / 10000f * resultAttackValue);

                }
                // The three checks are independent. Any roomID other than gold, exp or material
                // leaves the result at 0.
                if (roomID == GodHeadRoomController.RoomID.material)//材料
                {
                    resultAttackValue = attackValue * speedVO.material_speed * attackVO.material_attack / 10000;
                    resultAttackValue = (long)(userLevelAwardVO.meta / 10000f * resultAttackValue);
                }
                return resultAttackValue;
            }
        }
    }
}
