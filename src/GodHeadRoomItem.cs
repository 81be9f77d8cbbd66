/*
 * Shows one upgradable skill of one room. Init fixes the room and skill, and UpdateItem reads the
 * player's level for that skill from GodHeadRoomController, picks the matching config row and
 * fills the icon, texts, cost and upgrade button. A skill-update event re-runs UpdateItem while
 * the item is enabled, and Update re-checks the cooldown about once a second. The cooldown
 * compares server time with the skill's upgrade time plus a per-room duration, and greys out the
 * button until that point passes.
 */
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.GameTime;
using UnityEngine;
using UnityEngine.UI;
public class GodHeadRoomItem : MonoBehaviour
{
    public Image mIcon;
    public Text mName;
    public Text mLevel;
    public Text mSkillInfo;
    public Text mSkillNextInfo;
    public Text mLevelUpSpend;
    public MyText mLevelUpText;
    public Text mLevelUpCD;
    public Button mLevelUpButton;

    GodHeadRoomDataVO.RoomVO mData;

    GodHeadRoomController.SkillID mSkillID;
    GodHeadRoomController.RoomID mRoomID;
    /// <summary>
    /// Config row indexed by the current skill level, which GetSkillValue and GetSkillSpend read
    /// from.
    /// </summary>
    GodHeadRoomVO mConfig;
    int mSkillLevel;

    public void Awake()
    {
        mLevelUpButton.onClick.AddListener(OnLevelUpButtonClick);
    }

    //注册房间升级通知
    private void OnEnable()
    {
        EventManager.Instance.RegisterEvent(EventKey.OnGodHeadRoomUpdateSkillEvent, OnGodHeadRoomUpdateSkill, EventManager.Priority.low);
    }

    private void OnDisable()
    {
        EventManager.Instance.RemoveListening(EventKey.OnGodHeadRoomUpdateSkillEvent, OnGodHeadRoomUpdateSkill);
    }

    /// <summary>
    /// Must run before UpdateItem has useful room and skill ids. It sets both and refreshes at
    /// once.
    /// </summary>
    public void Init(GodHeadRoomController.RoomID roomID, GodHeadRoomController.SkillID skillID)
    {
        this.mRoomID = roomID;
        this.mSkillID = skillID;
        UpdateItem();
    }

    private void OnGodHeadRoomUpdateSkill(object[] mess)
    {
        UpdateItem();
    }

    public void UpdateItem()
    {
        mData = GodHeadRoomController.Instance.GetData(mRoomID);
        // The config list is indexed directly by level, so level 2 reads element 2.
        mSkillLevel = mSkillID == GodHeadRoomController.SkillID.attack ? mData.attackLevel : mData.speedLevel;
        mConfig = Singleton<StaticHttpData>.Instance.GetGodHeadRoomVOs()[mSkillLevel];

        mIcon.sprite = ResourcesUtil.LoadSprite("GodHeadRoom/" + (int)mSkillID);
        mName.text = LanguageSystem.Instance.getText("GodHeadRoom", "skillName" + (int)mSkillID);

        mSkillLevel = mSkillID == GodHeadRoomController.SkillID.attack ? mData.attackLevel : mData.speedLevel;
        mLevel.text = "LV:" + mSkillLevel;

        string roomName = LanguageSystem.Instance.getText("GodHeadRoom", "roomName" + (int)mRoomID);
        string effName = LanguageSystem.Instance.getText("GodHeadRoom", "skillEffName" + (int)mSkillID);
        int skillVal = GetSkillValue(mConfig);
        mSkillInfo.text = string.Format(LanguageSystem.Instance.getText("GodHeadRoom", "skillDes"), roomName, effName, skillVal.ToString());

        // The spend text from config has each d replaced by the diamond word and each g by the
        // gold word before formatting.
        mLevelUpSpend.text = string.Format(LanguageSystem.Instance.getText("GodHeadRoom", "skillSpend"), GetSkillSpend().Replace("d", "钻石").Replace("g", "金币"));

        var nextVal = GetNextSkillValue();
        // A next value of 0 is taken as max level. GetNextSkillValue returns 0 once the level
        // reaches the config count, and then the upgrade button is hidden.
        bool isMaxSkillLevel = nextVal == 0;
        if (isMaxSkillLevel)
        {
            mSkillNextInfo.text = "已满级";
            mLevelUpButton.gameObject.SetActive(false);
        }
        else
        {
            mSkillNextInfo.text = string.Format(LanguageSystem.Instance.getText("GodHeadRoom", "nextSkillDes"), roomName, effName, nextVal.ToString());
            mLevelUpButton.gameObject.SetActive(true);
        }
        //cd
        UpdateCD();
    }

    private int GetMaxSkillLevel()
    {
        return Singleton<StaticHttpData>.Instance.GetGodHeadRoomVOs().Count;
    }

    private int GetNextSkillValue()
    {
        // Levels at or above the config count have no next row. A null next row returns -1, which
        // UpdateItem does not treat as max level.
        if (mSkillLevel >= GetMaxSkillLevel()) return 0;
        int nextSkillLevel = mSkillLevel + 1;
        var nextCfg = Singleton<StaticHttpData>.Instance.GetGodHeadRoomVOs()[nextSkillLevel];
        if (nextCfg != null)
        {
            return GetSkillValue(nextCfg);
        }
        return -1;
    }

    /// <summary>
    /// Picks the config column by skill, then by room. Attack uses the attack fields and any other
    /// skill uses the speed fields, and a room other than gold, exp or material yields 0.
    /// </summary>
    private int GetSkillValue(GodHeadRoomVO cfg)
    {
        if (mSkillID == GodHeadRoomController.SkillID.attack)
        {
            if (mRoomID == GodHeadRoomController.RoomID.gold)
            {
                return cfg.gold_attack;
            }
            else if (mRoomID == GodHeadRoomController.RoomID.exp)
            {
                return cfg.exp_attack;
            }
            else if (mRoomID == GodHeadRoomController.RoomID.material)
            {
                return cfg.material_attack;
            }
        }
        else
        {
            if (mRoomID == GodHeadRoomController.RoomID.gold)
            {
                return cfg.gold_speed;
            }
            else if (mRoomID == GodHeadRoomController.RoomID.exp)
            {
                return cfg.exp_speed;
            }
            else if (mRoomID == GodHeadRoomController.RoomID.material)
            {
                return cfg.material_speed;
            }
        }
        return 0;
    }

    /// <summary>
    /// Makes the same room and skill choice as GetSkillValue, but over the spend strings of the
    /// current row. Returns empty for an unmatched room.
    /// </summary>
    private string GetSkillSpend()
    {
        if (mSkillID == GodHeadRoomController.SkillID.attack)
        {
            if (mRoomID == GodHeadRoomController.RoomID.gold)
            {
                return mConfig.gold_attack_spend;
            }
            else if (mRoomID == GodHeadRoomController.RoomID.exp)
            {
                return mConfig.exp_attack_spend;
            }
            else if (mRoomID == GodHeadRoomController.RoomID.material)
            {
                return mConfig.material_attack_spend;
            }
        }
        else
        {
            if (mRoomID == GodHeadRoomController.RoomID.gold)
            {
                return mConfig.gold_speed_spend;
            }
            else if (mRoomID == GodHeadRoomController.RoomID.exp)
            {
                return mConfig.exp_speed_spend;
            }
            else if (mRoomID == GodHeadRoomController.RoomID.material)
            {
                return mConfig.material_speed_spend;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Per-room duration in seconds that UpdateCD adds to the upgrade time. An unmatched room falls
    /// back to 30 * 60 = 1800.
    /// </summary>
    private int GetRoomSkillCD()
    {
        if (mRoomID == GodHeadRoomController.RoomID.gold)
        {
            return mConfig.gold_get;
        }
        else if (mRoomID == GodHeadRoomController.RoomID.exp)
        {
            return mConfig.exp_get;
        }
        else if (mRoomID == GodHeadRoomController.RoomID.material)
        {
            return mConfig.material_get;
        }
        return 30 * 60;
    }

    /// <summary>
    /// Upgrade time for this skill from the controller's room data. Returns 0 for a skill that is
    /// neither attack nor speed.
    /// </summary>
    private int GetSkillTime()
    {
        if (mSkillID == GodHeadRoomController.SkillID.attack)
        {
            return GodHeadRoomController.Instance.RoomVO.upgradeAttackSkillTime;
        }
        else if (mSkillID == GodHeadRoomController.SkillID.speed)
        {
            return GodHeadRoomController.Instance.RoomVO.upgradeSpeedSkillTime;
        }
        return 0;
    }

    public void OnLevelUpButtonClick()
    {
        // Only the skill id is passed, and both results are only logged here.
        GodHeadRoomController.Instance.RequestUpgradeRoomSkill(mSkillID, (ret, msg) =>
        {
            if (ret)
            {
                Debug.LogError("OnLevelUpButtonClick success");
            }
            else
            {
                Debug.LogError(msg);
            }
        });
    }

    /// <summary>
    /// Counts seconds between cooldown refreshes. Update resets it after it passes 1, so UpdateCD
    /// runs about once a second.
    /// </summary>
    float timer = 0;
    public void Update()
    {
        timer += Time.deltaTime;
        if (timer > 1f)
        {
            timer = 0;
            UpdateCD();
        }
    }

    public void UpdateCD(object[] mess = null)
    {
        // A negative cd is the remaining wait. E.g. with upgrade time T and room duration 1800, at
        // T+1000 cd is -800 and the label shows (00:13:19). From -1 on, the button is enabled and
        // no longer greyed.
        int cd = TimeManager.NowServer - GetSkillTime() - GetRoomSkillCD();

        if (cd >= -1)
        {
            mLevelUpButton.enabled = true;
            mLevelUpCD.gameObject.SetActive(false);
            mLevelUpButton.image.material = null;
            mLevelUpText.material = null;
            mLevelUpText.m_TextType = MyTextType.WriteRed;
        }
        else
        {
            mLevelUpButton.enabled = false;
            mLevelUpCD.gameObject.SetActive(true);
            mLevelUpButton.image.material = Resources.Load<Material>("Materials/Grey Material");
            mLevelUpText.material = Resources.Load<Material>("Materials/Font Grey Material");
            mLevelUpCD.text = GetCDString(-cd);
        }
    }

    private string GetCDString(int cd)
    {
        // Subtracts one second before splitting into hours, minutes and seconds, e.g. 3662 becomes
        // (01:01:01). Hours are not wrapped at 24.
        cd -= 1;
        string cdStr = "(";
        cdStr += (cd / 3600).ToString("00") + ":";//小时
        cdStr += ((cd % 3600 / 60)).ToString("00") + ":";//分钟
        cdStr += ((cd % 3600 % 60)).ToString("00") + ")";//秒
        return cdStr;
    }
}
