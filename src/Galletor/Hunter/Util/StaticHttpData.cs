/*
 * Holds the game's read-only configuration tables in one shared singleton: each Initialize method
 * receives an array of records at load time and stores it either as a dictionary keyed by one
 * field of the record or as a list kept in array order. Getters then read those collections,
 * mostly through TryGetValue so that an unknown key gives null, or through linear scans that
 * return the first match. Every getter depends on its matching Initialize having run first,
 * because the fields start out null. A few lookups combine tables, such as the exchange-shop
 * filter that also reads the item table. Some initializers store nothing here and hand the data to
 * another system instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Galletor.Hunter.Config;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.GiftPackage;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Util
{
  //使用的都是静态数据
  public class StaticHttpData : Singleton<StaticHttpData>
  {
    /// <summary>
    /// Cache for GetLastStep; 0 means the highest guide step has not been worked out yet.
    /// </summary>
    private int lastStep = 0;//lastStep是最大的step 
    private Dictionary<int, NpcVO> _npcs;//卡牌字典
    private Dictionary<int, BagVO> _bags;//背包字典
    private Dictionary<int, ItemVO> _items;//物品字典
    private Dictionary<int, SkillVO> _skills;//技能字典
    private Dictionary<int, ReincarnationVo> _reincarnations;//转生字典
    private Dictionary<int, PvpVo> _pvps;//竞技场字典
    private Dictionary<int, DropVO> _drops;//掉落字典
    /// <summary>
    /// Keyed by the constant's string name rather than an int id, so lookups pass the key text
    /// directly.
    /// </summary>
    private Dictionary<string, ConstantVO> _constants;//静态变量字典
    /// <summary>
    /// Kept as a list, so GetGuideByid has to scan it in order and returns the first entry with a
    /// matching id.
    /// </summary>
    private List<GuideActionTemplet> _guides;//引导字典 
    private List<ActivitySwitchTemplet> _activityswitch;//活动开关
    private Dictionary<int, ActivityRewardVO> _activityreward;//活动奖励
    /// <summary>
    /// A list rather than a dictionary, because an entry is found by a combination of star, level
    /// and quality, not by a single id.
    /// </summary>
    private List<StarVo> _equipstars;
    private Dictionary<int, RoleExpVO> _roleExps;//角色对应经验字典
    private Dictionary<int, EquipVO> _equips;//装备列表
    private Dictionary<int, ArtifactVO> _artifacts;//圣物列表
    private Dictionary<int, AdvanceVO> _advances;// 进阶列表
    private Dictionary<int, ShopItemVo> _ShopItem;//商店道具
    private Dictionary<int, LoginAwardVO> _LoginAward;//登录奖励
    private Dictionary<int, SenceVO> _sences;//副本
    private Dictionary<int, QuestVO> _quests;//主线
    private List<NoticeVO> _Notice;//跑马灯
    private Dictionary<int, WorldBossVO> _worldBosses;
    private Dictionary<int, Model.Vip.VIPVo> _Vip;
    private Dictionary<int, TurnTableVo> _turntables;//转盘
    private Dictionary<int, UnlockSystemVO> _unlockSystem;//解锁系统
    private Dictionary<int, TowerConfig> _towers;//爬塔
    private Dictionary<int, EndlessConfig> _endlesses;//无边炼狱
    private Dictionary<int, SenceCopyConfig> _senceCopies;//副本
    private List<RechargeActivityVO> _rechargeActivitys;//充值活动
    private Dictionary<int, ArtifactRewardVO> _artifactRewards;//圣物奖励
    private Dictionary<int, DestinyChestVO> _destinyChests;//命运宝箱
    private Dictionary<int, MeridiansVO> _meridians;//经脉
    private Dictionary<int, AcupointVO> _acupoints;//穴位
    private Dictionary<int, RechargeVO> _recharges;//商品
    private List<RandomResetVO> _randomResets;//随机配置
    private Dictionary<int, QuestionConfig> _questions;//出题
    /// <summary>
    /// Raw JSON guide records, keyed by the integer value of each record's "step" field.
    /// </summary>
    private Dictionary<int, LitJson.JsonData> _playerGuides;//手指引导
    private Dictionary<int, ExcShopVO> _excShops;//兑换商城
    private Dictionary<int, GemVO> _gems;//宝石
    private Dictionary<int, GulidVO> _gulids;//公会
    private List<GuildBossVO> _gulidBosses;//公会BOSS
    private Dictionary<int, DevelopScoreVO> _developScore;//进度分
    private Dictionary<int, TitleVo> _titles;//称号
    private Dictionary<int, GodHeadStar> _godHeadStars;//圣物星级
    private Dictionary<int, GodHeadUP> _godHeadUps;//圣物升级
    private Dictionary<int, GodSacrificeVO> _godSacrifices;//圣物献祭
    private Dictionary<int, RankActiveVO> _rankActives;//排行榜活动
    private Dictionary<int, VipSenceVO> _vipSences;//贵族副本
    private Dictionary<int, ComposeVO> _composes;//炼金和商店的合成
    private Dictionary<int, SocietyManorVO> _societyManors;//联盟庄园
    private Dictionary<int, HdArtifactLvVo> _hdArtifactLv;//木偶经验值
    private Dictionary<int, DiscountsVO> _discounts;//折扣配置文件
    private Dictionary<int, TaskVO> _tasks;//每日任务
    private Dictionary<int, GoldPointingVO> _goldpointing;//指金术
    private Dictionary<int, GodHeadConfVO> _godHeadConf;//圣物基础表
    private Dictionary<int, GodHeadRoomVO> _godheadroomConf;//圣物秘境
    private Dictionary<int, GodHeadRoomAwardVO> _godheadroomAwardConf;//圣物秘境奖励
    /// <summary>
    /// Public and assigned the caller's own array after every element has had Resolve called on it.
    /// </summary>
    public GuideVO[] _Guides;
    private List<GiftPackageVODetail> _GiftPackageVODetail;
    public bool hasSetEnd = false;
    /// <summary>
    /// Maps a quality value to an exchange-shop id; GetExcShopByTypeAndLv puts the mapped entry at
    /// the front of its result. Being public and mutable, any change made here alters that result
    /// as well.
    /// </summary>
    public Dictionary<int, int> SmeltConfig = new Dictionary<int, int>() { { 1, 39006 }, { 2, 39007 }, { 3, 39008 }, { 4, 39009 } };

    /// <summary>
    /// 初始化卡牌数据集合 启动游戏时将卡牌数据加载到字典
    /// </summary>
    /// <param name="npcs">卡牌数组</param>
    public void InitializeCards(NpcVO[] npcs)
    {
      // Giving the dictionary the array length as its starting capacity means it never has to
      // resize while loading. Dictionary.Add throws on a repeated key, so two records that share
      // an npcId make the whole load fail. A second call replaces the earlier table instead of
      // merging with it.
      _npcs = new Dictionary<int, NpcVO>(npcs.Length);//规定字典大小
      foreach (var npc in npcs)
        _npcs.Add(npc.npcId, npc);
    }
    #region 技能

    #region 第一次加载
    public void InitializeSkills(SkillVO[] skills)
    {
      _skills = new Dictionary<int, SkillVO>(skills.Length);
      foreach (var skill in skills)
        _skills.Add(skill.id, skill);
    }
    #endregion
    #endregion
    #region PVP奖励
    /// <summary>
    /// PVP records are keyed by sid rather than id, so GetPvp expects a sid.
    /// </summary>
    public void InitializePvps(PvpVo[] pvps)
    {
      _pvps = new Dictionary<int, PvpVo>(pvps.Length);
      foreach (var item in pvps)
        _pvps.Add(item.sid, item);
    }
    #endregion
    #region 掉落
    public void InitializeDrops(DropVO[] drops)
    {
      _drops = new Dictionary<int, DropVO>(drops.Length);
      foreach (var item in drops)
        _drops.Add(item.id, item);
    }
    #endregion
    #region 转生
    public void InitializeReincarnation(ReincarnationVo[] reincarnations)
    {
      // Created without a starting capacity; the contents and the duplicate-key rule are the same
      // as in the other dictionaries.
      _reincarnations = new Dictionary<int, ReincarnationVo>();
      foreach (var item in reincarnations)
        _reincarnations.Add(item.id, item);
    }
    #endregion
    #region 活动奖励
    public void InitializeActivityReward(ActivityRewardVO[] activityrewards)
    {
      _activityreward = new Dictionary<int, ActivityRewardVO>(activityrewards.Length);
      foreach (var item in activityrewards)
        _activityreward.Add(item.sid, item);
    }
    #endregion

    #region 装备升星
    public void InitializeEquipStars(StarVo[] equipstars)
    {
      // Stored in array order, which GetEquipStarByTypeAndLevel relies on when several records
      // could match.
      _equipstars = equipstars.ToList();
    }
    #endregion
    #region 静态变量
    public void InitializeConstants(ConstantVO[] constants)
    {
      // ToDictionary also throws when two constants share a key, so every key must be unique.
      _constants = constants.ToDictionary(key => key.key, value => value);
    }
    #endregion
    #region 角色对应经验
    public void InitializeRoleExps(RoleExpVO[] roleExpsVO)
    {
      _roleExps = new Dictionary<int, RoleExpVO>(roleExpsVO.Length);
      foreach (var item in roleExpsVO)
      {
        // Keyed by level, which lets GetRoleExp look up the experience for a given level directly.
        _roleExps.Add(item.lv, item);
      }
    }
    #endregion
    #region 装备列表
    public void InitializeEquips(EquipVO[] equipsVO)
    {
      _equips = new Dictionary<int, EquipVO>(equipsVO.Length);
      foreach (var item in equipsVO)
      {
        _equips.Add(item.Id, item);
      }
    }
    #endregion
    #region 引导列表
    public void InitializeGuides(GuideActionTemplet[] guide)
    {
      _guides = guide.ToList();
    }
    #endregion
    #region 语言列表
    public void InitializeLanguages(LanguageVO[] languages)
    {
      // Language rows are not kept in this class; they go straight to LanguageSystem.
      LanguageSystem.Instance.UpdateLanguage(languages);
    }
    #endregion
    #region 活动开关
    public void InitializeActivitySwitch(ActivitySwitchTemplet[] activityswitch)
    {
      _activityswitch = activityswitch.ToList();
    }
    #endregion

    #region 圣物列表
    public void InitializeArtifact(ArtifactVO[] artifacts)
    {
      _artifacts = new Dictionary<int, ArtifactVO>(artifacts.Length);
      foreach (var item in artifacts)
      {
        _artifacts.Add(item.sid, item);
      }
    }
    #endregion
    #region 进阶列表
    public void InitializeAdvance(AdvanceVO[] advanceVO)
    {
      _advances = new Dictionary<int, AdvanceVO>(advanceVO.Length);
      foreach (var item in advanceVO)
      {
        // Keyed by equip_id, so GetAdvance is called with an equipment id rather than a row id.
        _advances.Add(item.equip_id, item);
      }
    }
    #endregion
    #region 商店物品列表
    public void InitializeShopItem(ShopItemVo[] shopItemVO)
    {
      _ShopItem = new Dictionary<int, ShopItemVo>(shopItemVO.Length);
      foreach (var item in shopItemVO)
      {
        _ShopItem.Add(item.id, item);
      }
    }
    #endregion
    #region 登录奖励列表
    public void InitializeLoginAward(LoginAwardVO[] loginAwardVo)
    {
      _LoginAward = new Dictionary<int, LoginAwardVO>(loginAwardVo.Length);
      foreach (var item in loginAwardVo)
      {
        _LoginAward.Add(item.sid, item);
      }
    }
    #endregion
    #region 跑马灯
    public void InitializeNotice(NoticeVO[] NoticeVo)
    {
      // Once this is set, GetRandomNoticeByType reads from it instead of loading the notice
      // resource.
      _Notice = NoticeVo.ToList();
    }
    #endregion
    #region 充值活动
    public void InitializeRechargeActivity(RechargeActivityVO[] RechargeVo)
    {
      _rechargeActivitys = RechargeVo.ToList();
    }
    #endregion
    #region 副本列表
    public void InitializeSences(SenceVO[] sences)
    {
      _sences = new Dictionary<int, SenceVO>(sences.Length);
      foreach (var item in sences)
      {
        _sences.Add(item.sid, item);
      }
    }
    #endregion
    #region 任务列表
    public void InitializeQuests(QuestVO[] quests)
    {
      _quests = new Dictionary<int, QuestVO>(quests.Length);
      foreach (var item in quests)
      {
        _quests.Add(item.id, item);
      }
    }
    #endregion
    #region 圣物奖励
    public void InitializeArtifactRewards(ArtifactRewardVO[] rewards)
    {
      _artifactRewards = new Dictionary<int, ArtifactRewardVO>(rewards.Length);
      foreach (var item in rewards)
      {
        _artifactRewards.Add(item.sid, item);
      }
    }
    #endregion
    #region 命运宝箱
    public void InitializeDestinyChests(DestinyChestVO[] chests)
    {
      _destinyChests = new Dictionary<int, DestinyChestVO>(chests.Length);
      foreach (var item in chests)
      {
        _destinyChests.Add(item.sid, item);
      }
    }
    #endregion
    #region 经脉
    public void InitializeMeridians(MeridiansVO[] meridians)
    {
      _meridians = new Dictionary<int, MeridiansVO>(meridians.Length);
      foreach (var item in meridians)
      {
        _meridians.Add(item.sid, item);
      }
    }
    #endregion
    #region 穴位
    public void InitializeAcupoints(AcupointVO[] acupoints)
    {
      _acupoints = new Dictionary<int, AcupointVO>(acupoints.Length);
      foreach (var item in acupoints)
      {
        _acupoints.Add(item.sid, item);
      }
    }
    #endregion
    #region 商品列表
    public void InitializeRecharge(RechargeVO[] recharges)
    {
      _recharges = new Dictionary<int, RechargeVO>(recharges.Length);
      foreach (var item in recharges)
      {
        _recharges.Add(item.id, item);
      }
    }
    #endregion
    #region 随机配置列表
    public void InitializeRandomRest(RandomResetVO[] randoms)
    {
      _randomResets = randoms.ToList();
    }
    #endregion
    #region 手指引导
    public void InitializeGuide(LitJson.JsonData[] datas)
    {
      _playerGuides = new Dictionary<int, LitJson.JsonData>(datas.Length);
      foreach (var item in datas)
      {
        // The step is read from JSON and cast to int, so every record must have a numeric "step".
        // GetLastStep expects the steps to run on from 1 without gaps.
        _playerGuides.Add((int)item["step"], item);
      }
    }
    #endregion
    #region 兑换Shop
    public void InitializeExcShop(ExcShopVO[] shops)
    {
      _excShops = new Dictionary<int, ExcShopVO>(shops.Length);
      foreach (var item in shops)
      {
        _excShops.Add(item.id, item);
      }
    }
    #endregion
    #region 宝石
    public void InitializeGem(GemVO[] gems)
    {
      _gems = new Dictionary<int, GemVO>(gems.Length);
      foreach (var item in gems)
      {
        _gems.Add(item.sid, item);
      }
    }
    #endregion
    #region 公会
    public void InitializeGulid(GulidVO[] gulids)
    {
      _gulids = new Dictionary<int, GulidVO>(gulids.Length);
      foreach (var item in gulids)
      {
        _gulids.Add(item.sid, item);
      }
    }
    #endregion
    #region 公会bOSS
    public void InitializeGulidBoss(GuildBossVO[] guliBossVos)
    {
      _gulidBosses = guliBossVos.ToList();
    }
    #endregion
    #region 指金术
    public void InitializeGoldPointing(GoldPointingVO[] golapointings)
    {
      _goldpointing = new Dictionary<int, GoldPointingVO>(golapointings.Length);
      foreach (var item in golapointings)
      {
        _goldpointing.Add(item.id, item);
      }
    }
    #endregion
    #region 进度分
    public void InitializeDevelopScore(DevelopScoreVO[] developScores)
    {
      _developScore = new Dictionary<int, DevelopScoreVO>(developScores.Length);
      foreach (var item in developScores)
      {
        _developScore.Add(item.sid, item);
      }
    }
    #endregion
    #region 称号
    public void InitializeTitle(TitleVo[] titles)
    {
      _titles = new Dictionary<int, TitleVo>(titles.Length);
      foreach (var item in titles)
      {
        _titles.Add(item.id, item);
      }
    }
    #endregion
    #region 圣物星级
    public void InitializeGodHeadStar(GodHeadStar[] godHeadStars)
    {
      _godHeadStars = new Dictionary<int, GodHeadStar>(godHeadStars.Length);
      foreach (var item in godHeadStars)
      {
        _godHeadStars.Add(item.id, item);
      }
    }
    #endregion
    #region 圣物升级
    public void InitializeGodHeadUP(GodHeadUP[] godHeadUps)
    {
      _godHeadUps = new Dictionary<int, GodHeadUP>(godHeadUps.Length);
      foreach (var item in godHeadUps)
      {
        _godHeadUps.Add(item.id, item);
      }
    }
    #endregion
    #region 圣物献祭
    public void InitializeSacrifice(GodSacrificeVO[] GodSacrifices)
    {
      _godSacrifices = new Dictionary<int, GodSacrificeVO>(GodSacrifices.Length);
      foreach (var item in GodSacrifices)
      {
        _godSacrifices.Add(item.id, item);
      }
    }
    #endregion
    #region 排行榜活动
    public void InitializeRankActive(RankActiveVO[] RankActives)
    {
      _rankActives = new Dictionary<int, RankActiveVO>(RankActives.Length);
      foreach (var item in RankActives)
      {
        _rankActives.Add(item.sid, item);
      }
    }
    #endregion
    #region 贵族副本
    public void InitializeVipSence(VipSenceVO[] vipSences)
    {
      _vipSences = new Dictionary<int, VipSenceVO>(vipSences.Length);
      foreach (var item in vipSences)
      {
        _vipSences.Add(item.sid, item);
      }
    }
    #endregion
    #region 炼金和商店的合成
    public void InitializeCompose(ComposeVO[] composes)
    {
      _composes = new Dictionary<int, ComposeVO>(composes.Length);
      foreach (var item in composes)
      {
        _composes.Add(item.sid, item);
      }
    }
    #endregion
    #region 联盟庄园
    public void InitializeSocietyManor(SocietyManorVO[] SManors)
    {
      _societyManors = new Dictionary<int, SocietyManorVO>(SManors.Length);
      foreach (var item in SManors)
      {
        _societyManors.Add(item.sid, item);
      }
    }
    #endregion
    #region 木偶属性
    public void InitializeHdArtifactLv(HdArtifactLvVo[] SDatas)
    {
      _hdArtifactLv = new Dictionary<int, HdArtifactLvVo>(SDatas.Length);
      foreach (var item in SDatas)
      {
        // Keyed by type, so there is one record per type, and GetHdArtifactLvCount returns the
        // number of distinct types.
        _hdArtifactLv.Add(item.type, item);
      }
    }
    #endregion
    #region 折扣配置文件
    public void InitializeDiscounts(DiscountsVO[] SDiscounts)
    {
      _discounts = new Dictionary<int, DiscountsVO>(SDiscounts.Length);
      foreach (var item in SDiscounts)
      {
        _discounts.Add(item.id, item);
      }
    }
    #endregion
    #region 每日任务
    public void InitializeTasks(TaskVO[] STasks)
    {
      _tasks = new Dictionary<int, TaskVO>(STasks.Length);
      foreach (var item in STasks)
      {
        _tasks.Add(item.id, item);
      }
    }
    #endregion
    #region 礼包配置文件初始化
    public void InitializeGiftPackage(GiftPackageVO[] GiftPackageVOs)
    {
        // Only each package's detail object is kept, in array order.
        _GiftPackageVODetail = new List<GiftPackageVODetail>();
        foreach (var item in GiftPackageVOs)
        {
          _GiftPackageVODetail.Add(item.detail);
        }
        //重置礼包信息model
        GiftPackageModel.Instance.InitData(_GiftPackageVODetail);
    }
    #endregion
    #region ActionId 配置
    public void InitializeGuide(GuideVO[] data)
    {
      for (int i = 0; i < data.Length; i++)
      {
        // Each entry is resolved in place before the array is published, so readers of _Guides
        // only ever see resolved entries.
        data[i].Resolve();
      }
      _Guides = data;
    }
    #endregion
    #region 折扣方法
    public List<DiscountsVO> GetAllDiscounts()
    {
      // Each call builds a new list from the current values. Callers can reorder or trim that list
      // freely, but its elements are still the stored records themselves.
      return _discounts.Keys.Select(id => _discounts[id]).ToList();
    }
    public DiscountsVO GetDiscounts(int id)
    {
      DiscountsVO Sdiscount = null;
      return _discounts.TryGetValue(id, out Sdiscount) ? Sdiscount : null;
    }
    #endregion
    #region 每日任务方法
    public List<TaskVO> GetAllTasks()
    {
      return _tasks.Keys.Select(id => _tasks[id]).ToList();
    }
    public TaskVO GetTasks(int id)
    {
      TaskVO Stask = null;
      return _tasks.TryGetValue(id, out Stask) ? Stask : null;
    }
    #endregion

    #region 卡牌方法
    public List<NpcVO> GetAllNpcs()
    {
      return _npcs.Keys.Select(id => _npcs[id]).ToList();
    }

    public NpcVO GetNpc(int npcId)
    {
      NpcVO npcVO = null;
      return _npcs.TryGetValue(npcId, out npcVO) ? npcVO : null;
    }
    #endregion

    #region 技能方法
    public List<SkillVO> GetAllSkills()
    {
      return _skills.Keys.Select(id => _skills[id]).ToList();
    }

    public SkillVO GetSkill(int skillId)
    {
      SkillVO skillVO = null;
      return _skills.TryGetValue(skillId, out skillVO) ? skillVO : null;
    }
    #endregion

    #region 活动奖励接口
    /// <summary>
    /// Gathers the item_id strings of every reward of the given type whose level range contains LV.
    /// The level range is stored as "low;high", where low is excluded and high is included. For
    /// example, with "10;20", an LV of 10 is skipped, while 15 and 20 both match.
    /// </summary>
    public List<string> GetActivityRewardVO(int type, int LV)
    {
      List<ActivityRewardVO> temp = new List<ActivityRewardVO>();
      List<string> Lsitsid = new List<string>();
      foreach (var item in _activityreward.Values)
      {
        if (item.type == type)
        {
          temp.Add(item);
        }
      }
      foreach (var item in temp)
      {
        string[] leve = item.lv.Split(';');
        // Both parts of lv must parse as integers and the semicolon must be present, otherwise
        // Parse or the array index throws.
        if (LV > Int32.Parse(leve[0]) && LV <= Int32.Parse(leve[1]))
        {
          Lsitsid.Add(item.item_id);
        }
      }
      return Lsitsid;
    }
    #endregion
    #region 掉落接口
    public DropVO GetDrop(int id)
    {
      DropVO drop = null;
      return _drops.TryGetValue(id, out drop) ? drop : null;
    }
    /// <summary>
    /// Turns one drop record into a map from item id to count by reading the white, blue, green,
    /// purple and red strings in that order. Each string looks like "id_count;id_count". A colour
    /// that is empty or "0" is skipped. The method returns null for an unknown drop id, and an
    /// empty map when every colour is blank.
    /// </summary>
    public Dictionary<int, int> GetDropList(int id)
    {
      Dictionary<int, int> DropList = new Dictionary<int, int>();
      if (GetDrop(id) != null)
      {
        DropVO drop = GetDrop(id);
        // A colour string of exactly "0" means that colour drops nothing.
        if (!string.IsNullOrEmpty(drop.white) && drop.white != "0")
        {
          string[] ss = drop.white.Split(';');
          if (ss.Length > 0)
          {
            foreach (var item in ss)
            {
              // Empty pieces, such as the one left after a trailing semicolon, are skipped before
              // being split.
              if (item != string.Empty)
              {
                string[] goods = item.Split('_');
                if (goods.Length > 0 && goods != null)
                {
                  // An id that is already in the map, whether from this colour or an earlier one,
                  // ends this colour's loop. For example, white "101_2;102_1" followed by blue
                  // "101_5;103_1" gives {101:2, 102:1}, and 103 is never read.
                  if (DropList.ContainsKey(int.Parse(goods[0])))
                  {
                    break;
                  }
                  int itemid1 = int.Parse(goods[0]);
                  // Each piece must hold both an id and a count, because goods[1] is read without
                  // a length check.
                  int itemcount1 = int.Parse(goods[1]);
                  DropList.Add(itemid1, itemcount1);
                }
              }
            }
          }
        }
        if (!string.IsNullOrEmpty(drop.blue) && drop.blue != "0")
        {
          string[] goodslist = drop.blue.Split(';');
          if (goodslist.Length > 0)
          {
            foreach (var item in goodslist)
            {
              if (item != string.Empty)
              {
                string[] goods = item.Split('_');
                if (goods.Length > 0 && goods != null)
                {
                  if (DropList.ContainsKey(int.Parse(goods[0])))
                  {
                    break;
                  }
                  int itemid2 = int.Parse(goods[0]);
                  int itemcount2 = int.Parse(goods[1]);
                  DropList.Add(itemid2, itemcount2);
                }
              }
            }
          }
        }
        // The green colour follows the same rules as the others, using an index loop instead of
        // foreach.
        if (!string.IsNullOrEmpty(drop.green) && drop.green != "0")
        {
          string[] goodslist = drop.green.Split(';');
          for (int m = 0; m < goodslist.Length; m++)
          {
            if (!string.IsNullOrEmpty(goodslist[m]))
            {
              string[] goods = goodslist[m].Split('_');
              if (goods.Length > 0 && goods != null)
              {
                if (DropList.ContainsKey(int.Parse(goods[0])))
                {
                  break;
                }
                int itemid3 = int.Parse(goods[0]);
                int itemcount3 = int.Parse(goods[1]);
                DropList.Add(itemid3, itemcount3);
              }
            }
          }
        }
        if (!string.IsNullOrEmpty(drop.purple) && drop.purple != "0")
        {
          string[] goodslist = drop.purple.Split(';');
          if (goodslist.Length > 0)
          {
            foreach (var item in goodslist)
            {
              if (item != string.Empty)
              {
                string[] goods = item.Split('_');
                if (goods.Length > 0)
                {
                  // Purple and red also log each raw id before it is checked for a duplicate.
                  Debug.Log("Item[0]" + goods[0]);
                  if (DropList.ContainsKey(int.Parse(goods[0])))
                  {
                    break;
                  }
                  int itemid4 = int.Parse(goods[0]);
                  int itemcount4 = int.Parse(goods[1]);
                  DropList.Add(itemid4, itemcount4);
                }
              }
            }
          }
        }
        if (!string.IsNullOrEmpty(drop.red) && drop.red != "0")
        {
          string[] goodslist = drop.red.Split(';');
          if (goodslist.Length > 0)
          {
            foreach (var item in goodslist)
            {
              if (item != string.Empty)
              {
                string[] goods = item.Split('_');
                if (goods.Length > 0)
                {
                  Debug.Log("Item[0]" + goods[0]);
                  if (DropList.ContainsKey(int.Parse(goods[0])))
                  {
                    break;
                  }
                  int itemid5 = int.Parse(goods[0]);
                  int itemcount5 = int.Parse(goods[1]);
                  DropList.Add(itemid5, itemcount5);
                }
              }
            }
          }
        }

        return DropList;
      }
      return null;
    }

    #endregion
    #region Pvp接口
    public PvpVo GetPvp(int sid)
    {
      PvpVo Pvp = null;
      return _pvps.TryGetValue(sid, out Pvp) ? Pvp : null;
    }
    #endregion
    #region 转生接口
    public ReincarnationVo GetReincarnation(int id)
    {
      ReincarnationVo reincarnation = null;
      return _reincarnations.TryGetValue(id, out reincarnation) ? reincarnation : null;
    }
    /// <summary>
    /// Returns the first record, in dictionary enumeration order, whose level is strictly above the
    /// given one. It returns null when no record exceeds it.
    /// </summary>
    public ReincarnationVo GetReincarenationByLevel(int level)
    {
      foreach (var item in _reincarnations)
      {
        if (item.Value.level > level)
        {
          return item.Value;
        }
      }
      return null;
    }
    #endregion
    #region 装备升星
    public StarVo GetEquipStarByTypeAndLevel(int star, int level, int quality)
    {
      foreach (var item in _equipstars)
      {
        // All three fields must be equal; the first matching entry in load order wins.
        if (item.quality == quality && item.level == level && item.star == star)
        {
          return item;
        }
      }
      return null;
    }
    #endregion
    #region 静态变量接口
    /// <summary>
    /// Returns -1 for an unknown key, so a stored constant of -1 cannot be told apart from a
    /// missing one.
    /// </summary>
    public int GetConstantByKey(string key)
    {
      ConstantVO Constant = null;
      if (_constants.TryGetValue(key, out Constant))
        return Constant.value;
      return -1;
    }

    /// <summary>
    /// Returns the constant's description text, or an empty string when the key is unknown.
    /// </summary>
    public string GetConstantDecByKey(string key)
    {
      ConstantVO Constant = null;
      if (_constants.TryGetValue(key, out Constant))
        return Constant.dec;
      return string.Empty;
    }
    #endregion
    #region 圣物接口
    public ArtifactVO GetArtifact(int sid)
    {
      ArtifactVO artifact = null;
      return _artifacts.TryGetValue(sid, out artifact) ? artifact : null;
    }
    #endregion
    #region 角色经验方法

    /// <summary>
    /// A level with no record gives 0 experience instead of null.
    /// </summary>
    public double GetRoleExp(int level)
    {
      RoleExpVO roleExp = null;
      var VO = _roleExps.TryGetValue(level, out roleExp) ? roleExp : null;
      return VO == null ? 0 : VO.exp;
    }
    #endregion
    #region 副本方法

    public SenceVO GetSence(int sid)
    {
      SenceVO sence = null;
      return _sences.TryGetValue(sid, out sence) ? sence : null;
    }
    #endregion

    #region 背包/商店方法
    /// <summary>
    /// 初始化背包列表
    /// </summary>
    public void InitializeBags(BagVO[] bags)
    {
      _bags = new Dictionary<int, BagVO>(bags.Length);
      foreach (var bag in bags)
        _bags.Add(bag.Id, bag);
    }

    public List<BagVO> GetAllBags()
    {
      return _bags.Keys.Select(id => _bags[id]).ToList();
    }

    /// <summary>
    /// Adds up the diamond price of the bags at list positions start up to, but not including,
    /// count, which means count works as an end index. For example, start 2 and count 5 add up
    /// positions 2, 3 and 4. Every diamond value must parse as an int.
    /// </summary>
    public int GetAllBagsPrice(int start, int count)
    {
      var price = 0;
      for (int i = start; i < count; i++)
      {
        price += int.Parse(GetAllBags()[i].diamond);
      }
      return price;
    }

    public BagVO GetBag(int bagId)
    {
      BagVO shopVO = null;
      return _bags.TryGetValue(bagId, out shopVO) ? shopVO : null;
    }
    #endregion

    #region 物品方法
    /// <summary>
    /// 初始化物品列表
    /// </summary>
    public void InitializeItems(ItemVO[] items)
    {
      _items = new Dictionary<int, ItemVO>(items.Length);
      foreach (var item in items)
        _items.Add(item.itemId, item);
    }

    public List<ItemVO> GetAllItems()
    {
      return _items.Keys.Select(itemId => _items[itemId]).ToList();
    }

    public ItemVO GetItem(int itemId)
    {
      ItemVO itemVO = null;
      return _items.TryGetValue(itemId, out itemVO) ? itemVO : null;
    }
    #endregion

    #region 装备方法
    /// <summary>
    /// 获取装备列表
    /// </summary>
    public List<EquipVO> GetAllEquips()
    {
      return _equips.Keys.Select(Id => _equips[Id]).ToList();
    }

    public EquipVO GetEquip(int equipId)
    {
      EquipVO equipVO = null;
      return _equips.TryGetValue(equipId, out equipVO) ? equipVO : null;
    }
    #endregion

    #region 进阶方法

    public List<AdvanceVO> GetAllAdvances()
    {
      return _advances.Keys.Select(id => _advances[id]).ToList();
    }

    public AdvanceVO GetAdvance(int equipId)
    {
      AdvanceVO advanceVO = null;
      return _advances.TryGetValue(equipId, out advanceVO) ? advanceVO : null;
    }
    #endregion

    #region 商店道具方法
    public ShopItemVo GetShopItem(int ShopItemId)
    {
      ShopItemVo shopitemVO = null;
      return _ShopItem.TryGetValue(ShopItemId, out shopitemVO) ? shopitemVO : null;
    }
    public ShopItemVo GetShopItemByItemId(int itemId)
    {
      List<ShopItemVo> _ret = _ShopItem.Keys.Select(id => _ShopItem[id]).Where(item =>
      {
        if (item.discount == 10 && item.type == 1 && item.item_id == itemId)
          return true;
        return false;
      }).ToList();
      // Only entries with discount 10 and type 1 for the item are considered. More than one match
      // is logged and the first is used. Zero matches is logged and returns null.
      if (_ret.Count != 1)
        Debug.LogError("ret is error");
      return _ret.Count > 0 ? _ret[0] : null;
    }
    public ShopItemVo GetAutoBuyItemByItemId(int itemId)
    {
      List<ShopItemVo> _ret = _ShopItem.Keys.Select(id => _ShopItem[id]).Where(item =>
        {
          if (item.type == 1 && item.item_id == itemId)
            return true;
          return false;
        }).ToList();

      // Returns the first type-1 shop entry for the item, so callers must pass an item that has at
      // least one such entry.
      return _ret[0];
    }
    #endregion

    #region 登录奖励方法
    /// <summary>
    /// Seven-day awards use keys 1 to 7. A day above 7 is logged and returns null, while 0 or a
    /// negative day simply finds no record.
    /// </summary>
    public LoginAwardVO GetSevenLoginAward(int Date)
    {
      if (Date > 7)
      {
        Debug.LogError("SevenDay Award Date >7");
        return null;
      }
      LoginAwardVO loginAwardVO = null;
      return _LoginAward.TryGetValue(Date, out loginAwardVO) ? loginAwardVO : null;
    }
    public LoginAwardVO GetMonthLoginAward(int Date)
    {
      LoginAwardVO loginAwardVO = null;
      // Monthly awards come after the seven-day ones in the same table, so day 1 reads key 8.
      return _LoginAward.TryGetValue(Date + 7, out loginAwardVO) ? loginAwardVO : null;
    }
    #endregion


    #region 跑马灯方法
    public string GetRandomNoticeByType(int type)
    {
      string _NoticeType;
      //随机取某一类型的內容
      var texts = _Notice != null ? _Notice : LitJson.JsonMapper.ToObject(ResourcesUtil.Load(ResourceManager.GetPath(false, true, "Configs/Notice")).ToString()).GetType<NoticeVO[]>().ToList();
      var noticeVo = texts.FindAll(vo =>
      {
        if (vo.type == type)
          return true;
        return false;
      });
      // Random.Range with ints excludes its upper bound, so the index lies between 0 and Count-1.
      // The type must have at least one notice for the next line to index into the list.
      var rand = UnityEngine.Random.Range(0, noticeVo.Count);
      _NoticeType = noticeVo[rand].desc;
      return _NoticeType;
    }
    #endregion

    #region 任务方法
    public QuestVO GetQuest(int questId)
    {
      QuestVO quest = null;
      return _quests.TryGetValue(questId, out quest) ? quest : null;
    }

    /// <summary>
    /// Finds the quest whose next_id points at questId, which is the quest that comes before it.
    /// Returns null when none does.
    /// </summary>
    public QuestVO GetLastQuest(int questId)
    {
      QuestVO quest = null;
      foreach (var item in _quests)
      {
        if (item.Value.next_id == questId)
        {
          quest = item.Value;
          break;
        }
          
      }
     return quest;
    }
    #endregion

    #region 世界Boss方法

    public void InitializeWorldBosses(WorldBossVO[] worldbosses)
    {
        _worldBosses = new Dictionary<int, WorldBossVO>(worldbosses.Length);
        foreach (var item in worldbosses)
        {
          _worldBosses.Add(item.id, item);
        }
    }

    public WorldBossVO GetWorldBoss(int id)
    {
      WorldBossVO worldBoss = null;
      return _worldBosses.TryGetValue(id, out worldBoss) ? worldBoss : null;
    }

    public List<WorldBossVO> GetAllWorldBoss()
    {
      return _worldBosses.Keys.Select(id => _worldBosses[id]).ToList();
    }
    #endregion

    #region Vip信息方法
    public void InitializeVips(Model.Vip.VIPVo[] vips)
    {
      _Vip = new Dictionary<int, Model.Vip.VIPVo>(vips.Length);
      foreach (var item in vips)
      {
        _Vip.Add(item.vip, item);
      }
    }

    public Model.Vip.VIPVo GetVipByVipLevel(int lv)
    {
      Model.Vip.VIPVo _vip = null;
      // Keyed by the record's vip field, which is its VIP level.
      return _Vip.TryGetValue(lv, out _vip) ? _vip : null;
    }

    public int VipMaxLv()
    {
      // This is the highest level only when the VIP levels are numbered 0 to n-1 without gaps. For
      // example, levels 0 to 15 give a count of 16 and a result of 15.
      return _Vip.Count - 1;
    }

    #endregion

    #region 贵族副本
    public VipSenceVO GetVipSenceBySid(int sid)
    {
      VipSenceVO sence;
      return _vipSences.TryGetValue(sid, out sence) ? sence : null;
    }
    public List<VipSenceVO> GetAllVipSence()
    {
      return _vipSences.Keys.Select(sid => _vipSences[sid]).ToList();
    }
    #endregion

    #region 大转盘
    public void InitializeTurnTable(TurnTableVo[] turnTables)
    {
      _turntables = new Dictionary<int, TurnTableVo>(turnTables.Length);
      foreach (var item in turnTables)
        _turntables.Add(item.sid, item);
    }

    public TurnTableVo GetTurnTable(int sid)
    {
      TurnTableVo table = null;
      return _turntables.TryGetValue(sid, out table) ? table : null;
    }
    #endregion

    #region 解锁系统
    public void InitializeUnlockSystem(UnlockSystemVO[] unlockSystems)
    {
      _unlockSystem = new Dictionary<int, UnlockSystemVO>(unlockSystems.Length);
      foreach (var item in unlockSystems)
        _unlockSystem.Add(item.id, item);
    }

    public UnlockSystemVO GetUnlockSystem(ModuleEnum id)
    {
      // Returns null with a log message when the table has not been loaded yet, instead of
      // failing.
      if (_unlockSystem == null)
      {
        Debug.Log("尚未获取到UnlockSystem");
        return null;
      }
      else
      {
        UnlockSystemVO volk = null;
        // The module enum's integer value is used as the record id.
        return _unlockSystem.TryGetValue((int)id, out volk) ? volk : null;
      }
    }

    /// <summary>
    /// Returns the largest unlock_lv in the table, or 0 when the table is empty.
    /// </summary>
    public int GetMaxUnlockSystemLevel()
    {
      int _Maxlv = 0;
      foreach (var item in _unlockSystem)
      {
        if (item.Value.unlock_lv > _Maxlv)
          _Maxlv = item.Value.unlock_lv;
      }
      return _Maxlv;
    }
    public UnlockSystemVO[] GetUnlockSystemByLevel(int level)
    {
      List<UnlockSystemVO> temp = new List<UnlockSystemVO>();
      foreach (var item in _unlockSystem)
      {
        if (item.Value.unlock_lv == level)
        {
          temp.Add(item.Value);
        }
      }

      // Returns null instead of an empty array when nothing unlocks at exactly this level.
      return temp.Count > 0 ? temp.ToArray() : null;
    }

    public UnlockSystemVO GetNextUnlockSystemByLevel(int level)
    {
      // When no entry unlocks above the given level, this newly created empty object is returned,
      // not null. Null comes back only when the table is missing.
      UnlockSystemVO ret = new UnlockSystemVO();
      if (_unlockSystem == null)
      {
        return null;
      }
      foreach (var item in _unlockSystem)
      {
        // The first entry in enumeration order whose unlock level is above the given one wins,
        // which is not necessarily the one with the nearest level.
        if (item.Value.unlock_lv > level)
        {
          ret = item.Value;
          break;
        }
      }
      return ret;
    }

    #endregion

    #region 爬塔
    public void InitializeTowers(TowerConfig[] towers)
    {
      _towers = new Dictionary<int, TowerConfig>(towers.Length);
      foreach (var item in towers)
        _towers.Add(item.id, item);
    }

    public TowerConfig GetTower(int id)
    {
      TowerConfig tower = null;
      return _towers.TryGetValue(id, out tower) ? tower : null;
    }
    #endregion

    #region 无尽炼狱
    public void InitializeEndless(EndlessConfig[] endlesses)
    {
      _endlesses = new Dictionary<int, EndlessConfig>(endlesses.Length);
      foreach (var item in endlesses)
        _endlesses.Add(item.id, item);
    }

    public EndlessConfig GetEndless(int id)
    {
      EndlessConfig tower = null;
      return _endlesses.TryGetValue(id, out tower) ? tower : null;
    }
    #endregion

    #region 副本
    public void InitializeSenceCopy(SenceCopyConfig[] senceCopies)
    {
      _senceCopies = new Dictionary<int, SenceCopyConfig>(senceCopies.Length);
      foreach (var item in senceCopies)
        _senceCopies.Add(item.sid, item);
    }

    public SenceCopyConfig GetSenceCopy(int id)
    {
      SenceCopyConfig sence = null;
      return _senceCopies.TryGetValue(id, out sence) ? sence : null;
    }
    #endregion

    #region 充值活动

    public List<RechargeActivityVO> GetRechargeByType(int type)
    {
      // Returns a new list that may be empty, never null.
      List<RechargeActivityVO> _rechargeAs = _rechargeActivitys.FindAll(item =>
        {
          if (item.type == type)
            return true;
          return false;
        });

      return _rechargeAs;
    }
    public RechargeActivityVO GetRechargeBySid(int sid)
    {
      // List.Find returns null when no activity has the sid.
      RechargeActivityVO _ret = _rechargeActivitys.Find(item =>
        {
          if (item.sid == sid)
            return true;
          return false;
        });
      return _ret;
    }
    #endregion

    #region 圣物奖励
    public ArtifactRewardVO GetArtifactRewardBySid(int sid)
    {
      ArtifactRewardVO reward;
      return _artifactRewards.TryGetValue(sid, out reward) ? reward : null;
    }
    #endregion

    #region 命运宝箱
    public DestinyChestVO GetChestBySid(int sid)
    {
      DestinyChestVO chest;
      return _destinyChests.TryGetValue(sid, out chest) ? chest : null;
    }
    #endregion

    #region 经脉
    public MeridiansVO GetMeridiansBySid(int sid)
    {
      MeridiansVO meridian;
      return _meridians.TryGetValue(sid, out meridian) ? meridian : null;
    }
    #endregion

    #region 穴位
    public AcupointVO GetAcupointBySid(int sid)
    {
      AcupointVO acupoint;
      return _acupoints.TryGetValue(sid, out acupoint) ? acupoint : null;
    }
    #endregion

    #region 充值商品
    public List<RechargeVO> GetAllRechargeList()
    {
      return _recharges.Keys.Select(id => _recharges[id]).ToList();
    }

    public List<RechargeVO> GetExamineList()
    {
      // Keeps only recharge products of type 6.
      return GetAllRechargeList().FindAll(vo => vo.type == 6);
    }

    public RechargeVO GetBuyRechargeByType(int type)
    {
      // Returns the first product of the given type in enumeration order, or null when there is
      // none.
      foreach (var item in _recharges)
      {
        if (item.Value.type == type)
        {
          return item.Value;
        }
      }
      return null;
    }

    public RechargeVO GetBuyRechargeByID(int ID)
    {
      RechargeVO recharge = null;
      // TryGetValue leaves recharge as null on a miss, so an unknown ID returns null.
      _recharges.TryGetValue(ID, out recharge);
      return recharge;
    }
    #endregion

    #region 随机配置

    public RandomResetVO GetRandomResetByTypeAndLevel(int type, int level)
    {
      foreach (var item in _randomResets)
      {
        // The type argument is compared against each record's quality field.
        if (item.quality == type && item.level == level)
        {
          return item;
        }
      }
      return null;
    }
    #endregion

    #region 答题配置
    public void InitializeQuestions(QuestionConfig[] questions)
    {
      _questions = new Dictionary<int, QuestionConfig>(questions.Length);
      foreach (var item in questions)
        _questions.Add(item.sid, item);
    }

    public QuestionConfig GetQuestion(int id)
    {
      QuestionConfig question = null;
      return _questions.TryGetValue(id, out question) ? question : null;
    }

    #endregion

    #region 手指引导

    public int GetPlayerGuide(int step)
    {
      LitJson.JsonData _data;
      // The step must exist, because the sid is read from the result without a null check.
      var guide = _playerGuides.TryGetValue(step, out _data) ? _data : null;
      return (int)guide["sid"];
    }

    /// <summary>
    /// Counts the guide steps upward from 1 until one is missing, then caches the last step found.
    /// For example, with steps 1, 2 and 3 present and 4 absent, the result is 3. If step 1 is
    /// missing the result is 0, and because 0 means "not cached", the scan runs again on the next
    /// call.
    /// </summary>
    public int GetLastStep()
    {
      if (lastStep != 0)
      {
        return lastStep;
      }
      int _temp = 1;//假设从1开始，1一定是存在的
      while (true)
      {
        LitJson.JsonData _data;
        var _aaa = _playerGuides.TryGetValue(_temp, out _data) ? _data : null;
        if (_aaa == null)
        {
          break;
        }
        _temp += 1;
      }
      // The loop stops on the first missing step, so one is taken away to get back to the last
      // step that exists.
      _temp = _temp - 1;
      lastStep = _temp;
      return _temp;
    }
    #endregion

    #region 兑换商店

    public ExcShopVO GetExcShopBySid(int sid)
    {
      ExcShopVO _ret;
      return _excShops.TryGetValue(sid, out _ret) ? _ret : null;
    }

    public Dictionary<int, ExcShopVO> GetExcShopDict()
    {
      // Returns the stored dictionary itself, so any change a caller makes to it affects later
      // lookups.
      return _excShops;
    }

    public ExcShopVO GetExcShopType1ByItem(int itemId)
    {
      List<ExcShopVO> list = _excShops.Keys.Select(id => _excShops[id]).Where(item =>
      {
        if (item.type == 1 && item.item_id == itemId)
          return true;
        return false;
      }).ToList();
      // Exactly one type-1 entry is expected for the item. Any other count is logged, and list[0]
      // then needs at least one match.
      if (list.Count != 1)
        Debug.LogError("ret is error");
      return list[0];
    }
    #endregion
    #region 宝石接口
    public GemVO GetGemBySid(int sid)
    {
      GemVO gem;
      return _gems.TryGetValue(sid, out gem) ? gem : null;
    }
    #endregion
    #region 公会接口
    public GulidVO getGulidBySid(int sid)
    {
      GulidVO gulid;
      return _gulids.TryGetValue(sid, out gulid) ? gulid : null;
    }
    #endregion

    #region ActionId

    public GuideActionTemplet GetGuideByid(int id)
    {
      // Searches the list in order and returns the first entry with the id, or null when none has
      // it.
      foreach (var item in _guides)
        if (item.id == id)
          return item;
      return null;
    }
    public List<GuideActionTemplet> GetGuide()
    {
      return _guides;
    }
    public List<ActivitySwitchTemplet> GetActivitySwitch()
    {
      return _activityswitch;
    }
    #endregion
    #region 指金术接口
    public GoldPointingVO getGoldPointingBySid(int sid)
    {
      GoldPointingVO GoldPointing;
      return _goldpointing.TryGetValue(sid, out GoldPointing) ? GoldPointing : null;
    }
    public GoldPointingVO getGoldPointingbymaxsid()
    {
      // Max throws on an empty sequence, so the table must have at least one record before this is
      // called.
      int MaxId = _goldpointing.Keys.Max();
      Debug.Log( _goldpointing.Keys.Max());
      GoldPointingVO GoldPointing;
      return _goldpointing.TryGetValue(MaxId, out GoldPointing) ? GoldPointing : null;
    }
    #endregion
    #region 公会BOSS接口
    public GuildBossVO[] GetGulideBossByLvs()
    {
      // Copies the list into a new array, so callers cannot change the stored list through it.
      return _gulidBosses.ToArray();
    }
    #endregion
    #region 进度分接口
    public DevelopScoreVO getDevelopBySid(int sid)
    {
      DevelopScoreVO _develop;
      return _developScore.TryGetValue(sid, out _develop) ? _develop : null;
    }
    #endregion
    #region 称号
    public TitleVo getTitleById(int id)
    {
      TitleVo _title;
      return _titles.TryGetValue(id, out _title) ? _title : null;
    }

    public List<TitleVo> GetAllTitleList()
    {
      return _titles.Keys.Select(id => _titles[id]).ToList();
    }
    #endregion
    #region 圣物
    public void InitializeGodHead(GodHeadConfVO[] Sdata)
    {
      _godHeadConf = new Dictionary<int, GodHeadConfVO>(Sdata.Length);
      foreach (var item in Sdata)
      {
        _godHeadConf.Add(item.id, item);
      }
    }
    #region 秘境
    public void InitializeGodHeadRoom(GodHeadRoomVO[] rooms)
    {
      _godheadroomConf =new Dictionary<int, GodHeadRoomVO>(rooms.Length);
      foreach (var item in rooms)
      {
        _godheadroomConf.Add(item.sid, item);
      }
    }
    public void InitializeGodHeadRoomAward(GodHeadRoomAwardVO[] rooms)
    {
      _godheadroomAwardConf = new Dictionary<int, GodHeadRoomAwardVO>(rooms.Length);
      foreach (var item in rooms)
      {
        _godheadroomAwardConf.Add(item.lv, item);
      }
    }
    /// <summary>
    /// Reward rows are keyed by a level band of ten. The user level is divided by 10, and the
    /// result is raised to at least 1. For example, level 37 gives key 3, while levels 5 and 10
    /// both give key 1. A band with no row returns null.
    /// </summary>
    public GodHeadRoomAwardVO GetGodHeadRoomAwardByUserLevel(int userLevel)
    {
      GodHeadRoomAwardVO _ret = null;
      var key = userLevel / 10;
      key = key == 0 ? 1 : key;
      _godheadroomAwardConf.TryGetValue(key, out _ret);
      return _ret;
    }
    public GodHeadRoomVO GetGodHeadRoomByLevel(int level)
    {
      GodHeadRoomVO _ret = null;
      _godheadroomConf.TryGetValue(level, out _ret);
      return _ret;
    }
    #endregion

    /// <summary>
    /// Scans by ini_id rather than using the dictionary key, and returns the first match or null.
    /// </summary>
    public GodHeadConfVO GetGodHeadByIniId(int initId)
    {
      GodHeadConfVO _ret = null;
      foreach (var item in _godHeadConf)
      {
        if (item.Value.ini_id == initId)
        {
          _ret = item.Value;
          return _ret;
        }
      }
      return _ret;
    }
    public List<GodHeadConfVO> GetGodHeadList()
    {
      return _godHeadConf.Keys.Select(id => _godHeadConf[id]).ToList();
    }

    public Dictionary<int, GodHeadRoomVO> GetGodHeadRoomVOs()
    {
      // Returns the stored dictionary itself, not a copy.
      return _godheadroomConf;
    }
    public GodHeadStar GetGodHeadStarById(int id)
    {
      GodHeadStar _star;
      return _godHeadStars.TryGetValue(id, out _star) ? _star : null;
    }
    /// <summary>
    /// The level and star default to 1, so calling with only initId finds the base star record for
    /// that ini_id.
    /// </summary>
    public GodHeadStar GetGodHeadStarByIniId(int initId, int lv = 1, int star = 1)
    {
      GodHeadStar _ret = null;
      foreach (var item in _godHeadStars)
      {
        if (item.Value.ini_id == initId && item.Value.lv == lv && item.Value.star == star)
        {
          _ret = item.Value;
          return _ret;
        }
      }

      return _ret;
    }

    /// <summary>
    /// Matches on both ini_id and lv, returning the first match or null.
    /// </summary>
    public GodHeadUP GetGodHeadLvById(int id, int lev)
    {
      foreach (var item in _godHeadUps)
      {
        if (item.Value.ini_id == id && item.Value.lv == lev)
        {
          return item.Value;
        }
      }
      return null;
    }

    /// <summary>
    /// Builds an exchange-shop list for a quality. It starts with the entry that SmeltConfig maps
    /// that quality to, then adds chip entries of type 2 whose item matches the current
    /// reincarnation, and finally those that match the next reincarnation. For example, with
    /// quality 2 and rein 3, the mapped entry comes first, then reincarnation-3 chips, then
    /// reincarnation-4 chips.
    /// </summary>
    public List<ExcShopVO> GetExcShopByTypeAndLv(int type, int rein, int quality)
    {
      List<ExcShopVO> _list = new List<ExcShopVO>();
      List<ExcShopVO> _listNext = new List<ExcShopVO>();
      if (SmeltConfig.ContainsKey(quality))
      {
        // The dictionary indexer throws when the mapped id is absent, so every id in SmeltConfig
        // must exist in the exchange-shop table.
        var shopVO1 = _excShops[SmeltConfig[quality]];
        if (shopVO1 != null)
        {
          _list.Add(shopVO1);
        }
      }
      // Only type 2 adds chips. Any other type returns just the mapped entry, or an empty list
      // when the quality is not mapped.
      if (type == 2)
      {
        foreach (var item in _excShops)
        {
          if (item.Value.id == 39006)
          {
            Debug.Log("");
          }
          if (item.Value.type == type && item.Value.is_chip == 1)
          {
            // Reads the item table, so items must be loaded before this runs, and each chip's
            // item_id must exist in it.
            ItemVO _item = Singleton<StaticHttpData>.Instance.GetItem(item.Value.item_id);
            if (_item.reincarnation == rein && _item.quality == quality)
            {
              _list.Add(item.Value);
            }
            if (_item.reincarnation == rein + 1 && _item.quality == quality)
            {
              _listNext.Add(item.Value);
            }
          }
        }
      }
      // Next-reincarnation chips are appended last, after the mapped entry and the
      // current-reincarnation chips.
      _list.AddRange(_listNext);
      return _list;
    }
    /// <summary>
    /// Returns the non-chip entries (is_chip 0) of the given type, in enumeration order.
    /// </summary>
    public List<ExcShopVO> GetExcShopByTypeAndMarterial(int type)
    {
      List<ExcShopVO> _list = new List<ExcShopVO>();
      foreach (var item in _excShops)
      {
        if (item.Value.type == type && item.Value.is_chip == 0)
        {
          _list.Add(item.Value);
        }
      }
      return _list;
    }
    public GodSacrificeVO GetGodSacrificeById(int id)
    {
      GodSacrificeVO _ret;
      return _godSacrifices.TryGetValue(id, out _ret) ? _ret : null;
    }

    public RankActiveVO GetRankActiveByType(int type)
    {
      RankActiveVO _ret = null;
      // Returns the first ranking activity of the given type, or null.
      foreach (var item in _rankActives)
      {
        if (item.Value.type == type)
        {
          _ret = item.Value;
          break;
        }
      }
      return _ret;
    }
    #endregion
    #region 炼金和商店的合成
    public ComposeVO GetComposeBySid(int sid)
    {
      ComposeVO _ret;
      return _composes.TryGetValue(sid, out _ret) ? _ret : null;
    }
    /// <summary>
    /// Finds the first compose recipe whose item1_id starts with the given text before its first
    /// underscore. The comparison is an exact string match, so "100" does not match "0100".
    /// </summary>
    public ComposeVO GetComposeByFirstItem(string item)
    {
      ComposeVO _ret = null;
      foreach (var tmp in _composes)
      {
        string[] ss = tmp.Value.item1_id.Split('_');
        if (ss[0] == item)
        {
          _ret = tmp.Value;
          break;
        }
      }
      return _ret;
    }
    #endregion
    #region 联盟庄园
    public SocietyManorVO GetSocietyManorBySid(int sid)
    {
      SocietyManorVO _ret;
      return _societyManors.TryGetValue(sid, out _ret) ? _ret : null;
    }
    public int GetManorCount()
    {
      // The number of manor records loaded, counting each sid once.
      return _societyManors.Count;
    }

    #endregion

    #region 木偶属性
    public HdArtifactLvVo GetHdArtifactLvByType(int type)
    {
      HdArtifactLvVo _ret ;
      return _hdArtifactLv.TryGetValue(type, out _ret) ? _ret : null;
    }

    public int GetHdArtifactLvCount()
    {
      // The number of distinct types loaded by InitializeHdArtifactLv.
      return _hdArtifactLv.Count ;
    }

    #endregion

  }
}
