namespace Galletor.Hunter.Combat.Data
{
    public class UnitInfo
    {
        // 1-攻方 2-守方 0-复活
        public int camp;

        // 血量
        public long hp;

        // 最大血量
        public long mhp;

        // 天神熟练度
        public long mp;

        // 名字
        public string name;

        // NONE = 0 #空 
        // UNLOAD = 1 #下阵 
        // LORD = 2 #主帅 
        // ONLINE = 3 #上阵 
        // OFFLINE = 4 #下阵 
        public string type;

        // 格子的
        public string pid;

        // 玩家等级, 怪物的怪等级
        public int lv;
        
        // 飞仙等级
        public int viplv;

        // 头像
        public string icon;
        
        // 帮派
        public string sociatyName;

        // 圣器类型
        public int likewise;

        // 永恒装备
        public int eternal;
        
        // 专属兵器
        public int weaponId;
        
        // 坐骑
        public int mount;
        
        // 1男，2女
        public int sex;

        public int type2;

        //国家
        public string reincarnation;

        //称号
        public string title;

        //天神
        public string godhead;
        /// <summary>
        /// The kind of unit comes only from the pid prefix. A null pid makes all three checks
        /// false.
        /// </summary>
        public bool IsMonster
        {
            get { return pid != null && pid.StartsWith("m_"); }
        }

        /// <summary>
        /// The prefix must match exactly, so "P_" does not count as a player.
        /// </summary>
        public bool IsPlayer
        {
            get { return pid != null && pid.StartsWith("p_"); }
        }

        public bool IsGodHead
        {
            get { return pid != null && pid.StartsWith("g_"); }
        }
    }
}
