/*
 * Holds one skill level record and reads display data from its base record. initVO loads the skill
 * with id ini_id from StaticHttpData and caches it in _initVO. GetIcon, GetName and GetQuality use
 * that base record whenever ini_id is non-zero. GetDesc builds the text from DescText and
 * DescParam.
 */
using System;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.VO.Common
{
    public class SkillVO
    {
        public int id;
        public int next_id;
        public int ini_id;
        public int type;
        public int cooldown;
        public int quality;
        public int pre_skill_id;
        public string name;
        public int unlock;           // 默认已解锁 	
        public int level;
        public int levelup_misc;
        public int levelup_gold;
        public string icon;
        public int cost_mp;
        public string item_num;
        public string desc;
        public int fight_score;

        public string GetIcon
        {
            get
            {
                if (ini_id == 0)
                    return icon;
                return initVO.icon;
            }
        }

        public string GetName
        {
            get
            {
                if (ini_id == 0)
                    return name;
                return initVO.name;
            }
        }

        public int GetQuality
        {
            get
            {
                if (ini_id == 0)
                    return quality;
                return initVO.quality;
            }
        }

        public string GetDesc
        {
            get
            {
                // The own desc is used as-is when ini_id is 0 or type is not 1. Otherwise DescText
                // is a format template whose {0}, {1} and so on are filled from DescParam.
                if (ini_id == 0 || type != 1)
                    return desc;
                else
                    return string.Format(DescText, DescParam);
            }
        }


        public string DescText
        {
            get
            {
                // The base desc is read as template|parameters. The text before the first '|' is
                // the template.
                return initVO.desc.Split('|')[0];
            }
        }

        public string[] DescParam
        {
            get
            {
                // The base record takes its parameters from after the '|' in its own desc. Other
                // levels split their own desc on the full-width comma '，'. Example: "10，20" gives
                // {"10", "20"}.
                if (id == ini_id && type == 1)
                {
                    return initVO.desc.Split('|')[1].Split('，');
                }
                else
                {
                    return desc.Split('，');
                }
            }
        }

        public SkillVO _initVO { get; set; }
        public SkillVO initVO
        {
            get
            {
                // A null lookup result is not cached, so the lookup repeats on each read until it
                // returns a record.
                if (_initVO == null)
                    _initVO = Singleton<StaticHttpData>.Instance.GetSkill(ini_id);
                return _initVO;
            }
        }
    }
}
