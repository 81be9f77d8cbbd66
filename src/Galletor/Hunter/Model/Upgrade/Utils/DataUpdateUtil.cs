/*
 * Keeps the game's static configuration tables in step with the versions the server reports.
 * loadServerJsonData asks the server which version of each table is current. The
 * checkVersionAndLoad coroutine then looks for that exact version, first among bundled resources
 * and then in the local file cache, and parses any copy it finds into the StaticHttpData singleton
 * through initLocalJsonData. Tables with no usable local copy are fetched one request each by
 * loadServerData, then written to the cache and parsed by loadDataSuccess. A shared lock flag
 * blocks a new check while one is running, and a countdown of outstanding downloads decides when
 * updateSuccess marks the data ready and raises the completion event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.Vip;
using Galletor.Hunter.Model.GiftPackage;
using Galletor.Hunter.Util;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Common;


namespace Galletor.Hunter.Model.Upgrade.Utils
{
    /// <summary>
    /// Runs as a singleton component because checkVersionAndLoad is a coroutine and needs a
    /// MonoBehaviour to run on. Its state lives in instance fields that the HTTP callbacks and that
    /// coroutine both read and change.
    /// </summary>
    [SingletonMono]
    class DataUpdateUtil : MonoBehaviour
    {
        /// <summary>
        /// Prefix of every cached table file name. Names are built as prefix plus upper-case table
        /// name plus "_" plus server version, and old copies are cleared by the prefix plus table
        /// name alone.
        /// </summary>
        public const string DATAPRE = "LOCAL_DATA_";
        /// <summary>
        /// Set when a check starts and cleared only on the version-request error path, in
        /// updateSuccess or in InitState. Any call to loadServerJsonData while it is set returns at
        /// once.
        /// </summary>
        private bool _loadlock;
        /// <summary>
        /// Number of table downloads still outstanding. It is set to the full count before any
        /// request goes out and decremented by each successful response; reaching zero calls
        /// updateSuccess.
        /// </summary>
        private int _locknum;
        /// <summary>
        /// Tables parsed by initLocalJsonData in the current round; it is the numerator of
        /// progress.
        /// </summary>
        private int _successnum;

        private int _totalTask;//总任务量
        private int _loadTask;//已加载数据大小
        /// <summary>
        /// Example: after 30 of the 59 tables are parsed, progress is 30/59, about 0.51.
        /// </summary>
        private float progress;//加载进度

        /// <summary>
        /// True only once updateSuccess has run, and set back to false when a new check starts, so
        /// it stays false for the whole of each download round.
        /// </summary>
        public bool IsInit;

        /// <summary>
        /// Counts calls to loadServerJsonData that get past the lock, including the automatic
        /// retries after a failed request. A call that would raise it past 3 resets it to 0 and
        /// does nothing else. Only that case and InitState reset it; a successful round leaves it
        /// as it is.
        /// </summary>
        private int DataInitNum = 0;

        public static DataUpdateUtil Instance
        {
            get
            {
                // The instance is resolved through SingletonMono on every access instead of being
                // cached in a field here.
                return SingletonMono.GetInstance<DataUpdateUtil>();
            }

        }

        /// <summary>
        /// Resets the lock, the attempt counter and every progress counter to their starting
        /// values, leaving IsInit unchanged. Because it clears the lock, a new check can start
        /// after this call even if a round is still in progress.
        /// </summary>
        public void InitState()
        {
            _loadlock = false;
            DataInitNum = 0;
            _totalTask = 0;
            _locknum = 0;
            _successnum = 0;
            _loadTask = 0;
            progress = 0;
        }

        /// <summary>
        /// Starts one version check. It returns with no effect while a round holds the lock or once
        /// the attempt counter runs out; otherwise it takes the lock, marks the data as not ready
        /// and requests the list of current table versions. Trace: three failed requests raise
        /// DataInitNum to 1, 2 and 3; the fourth, automatic call raises it to 4, resets it to 0 and
        /// stops with the lock already released.
        /// </summary>
        public void loadServerJsonData()
        {
            if (_loadlock)
            {
                return;
            }

            DataInitNum++;

            if (DataInitNum > 3)
            {
                DataInitNum = 0;
                return;
            }

            // The lock is taken before the request is sent, so a second call made while the
            // request is in flight is dropped.
            _loadlock = true;
            IsInit = false;
            // The response's data object is read by checkVersionAndLoad as a map from each table
            // name to its current version string.
            HTTP.JsonAct("?act=StaticData.getChangedData", null, (GameResponse res) =>
            {
                if (res.IsError)
                {
                    Debug.Log(string.Format("STATICDATA_CHANGED_DATA error! Dead Loop!!! {0}{1}", res.Status, res.Msg));
                    // The lock has to be released before the retry, or the retried call would stop
                    // at the lock check. It is the attempt counter that ends the retries.
                    _loadlock = false;
                    this.loadServerJsonData();
                    return;
                }
                // Table checking runs as a coroutine so that reading and parsing are spread over
                // frames instead of all running inside this callback.
                StartCoroutine(checkVersionAndLoad(res));

            }, false, true);
        }

        /// <summary>
        /// Walks every table index. It uses a local copy whenever one exists for the server's
        /// version and queues the remaining tables for download; when no table needs downloading it
        /// finishes the round at once.
        /// </summary>
        private IEnumerator checkVersionAndLoad(GameResponse result)
        {
            // Waits one frame, so the per-table work starts on a frame after the response callback
            // that launched the coroutine.
            yield return null;

            Debug.Log("checkVersionAndLoad");

            string key;
            string ver_server = null;

            //加载资源

            //静态数据文件
            _totalTask = 59;
            // Counters are reset for every round so progress starts again from zero; _totalTask
            // matches the loop bound below.
            _locknum = 0;
            _successnum = 0;
            _loadTask = 0;
            progress = 0;

            // One WaitForEndOfFrame instance is reused for every yield in the loop.
            WaitForEndOfFrame refreshProgress = new WaitForEndOfFrame();

            int needLoad = 0;
            bool loadflag = false;

            // Tables to download, each mapped to the server version it will be stored under. Add
            // cannot meet a duplicate key here, because each index, and so each enum value, is
            // visited once.
            Dictionary<DataConfigEnum, string> dataMap = new Dictionary<DataConfigEnum, string>();

            // Each integer 0 to 58 is cast to DataConfigEnum, and the member's name is the key
            // looked up in the server response. For an integer with no named member, ToString
            // gives its digits, and that string is what gets looked up.
            for (int i = 0; i < 59; i++)
            {
                DataConfigEnum ekey = (DataConfigEnum)i;
                key = ((DataConfigEnum)i).ToString();
                loadflag = false;

                // A table the server does not list is logged and skipped. It is neither parsed nor
                // downloaded, and it does not stop the round from finishing.
                if (!result.data.Contains(key))
                {
                    MLogger.LogError("Static Data dont have key:" + key);
                    continue;
                }

                // The version is kept as the JSON value's string form and used unchanged in the
                // file name.
                ver_server = result.data[key].ToString();

                // Example: table npc at server version 12 gives LOCAL_DATA_NPC_12, so a copy saved
                // under an older version never matches a newer server version.
                string fileName = DATAPRE + key.ToUpper() + "_" + ver_server;
                // The copy shipped in Resources is tried first. Resources.Load returns null when
                // nothing is at that path, and the as cast gives null for an asset that is not
                // text.
                TextAsset ta = Resources.Load(SFile.AddDictionary + fileName) as TextAsset;

                if (ta != null)
                {
                    string content = ta.text;
                    // initLocalJsonData as shown always returns true, so this branch never queues
                    // a download through its return value.
                    if (!initLocalJsonData(ekey, content))
                    {
                        loadflag = true;
                    }

                }
                else if (SFile.check_file_exsit(fileName))
                {
                    // The try covers parsing as well as reading. A cached file that cannot be
                    // read, or whose JSON fails to map, is re-downloaded instead of ending the
                    // coroutine.
                    try
                    {
                        string content = SFile.file_get_contents(fileName, string.Empty);
                        if (!initLocalJsonData(ekey, content))
                        {
                            loadflag = true;
                        }
                    }
                    catch (Exception e)
                    {
                        MLogger.LogError("Static Data cache unreadable:" + fileName + " " + e.Message);
                        loadflag = true;
                    }
                }
                else
                {
                    // There is neither a bundled nor a cached copy of this version, so the table
                    // is downloaded.
                    loadflag = true;
                }

                if (loadflag)
                {
                    needLoad++;
                    dataMap.Add(ekey, ver_server);
                }
                else
                {
                    // Yields after each table that was used from a local copy, so parsing is
                    // spread across frames. Tables queued for download do not yield.
                    yield return refreshProgress;
                }

            }

            if (needLoad > 0)
            {
                // The countdown is set to the full number of downloads before the first request is
                // sent. A response therefore cannot bring it to zero while later requests are
                // still being queued.
                _locknum = dataMap.Count;
                foreach (DataConfigEnum d in dataMap.Keys)
                {
                    // Clears this table's cached copies, matched by the prefix and table name
                    // without a version, before the new version is fetched.
                    SFile.DeleteFilesWithNameStart(DataUpdateUtil.DATAPRE + d.ToString().ToUpper());
                    loadServerData(d, "?act=StaticData.getConf", dataMap[d]);
                }
            }
            else
            {
                // Every listed table came from a local copy, so the round ends without any further
                // request.
                updateSuccess();
            }
        }

        /// <summary>
        /// Requests one table, naming it in the dtype form field. On success the table is stored
        /// and parsed, then the countdown is decremented, and the response that brings it to zero
        /// finishes the round. On error the same request is sent again, with no limit on the number
        /// of tries.
        /// </summary>
        private void loadServerData(DataConfigEnum ekey, string url, string version)
        {
            WWWForm from = new WWWForm();
            from.AddField("dtype", ekey.ToString());

            HTTP.JsonAct(url, from, (GameResponse res) =>
            {
                if (!res.IsError)
                {
                    // The table's JSON node is turned back into a string, so the cached text and
                    // the parsed data come from the same content.
                    loadDataSuccess(ekey, res.data[ekey.ToString()].ToJson(), version);

                    // Decremented only after loadDataSuccess, so every table has been written and
                    // parsed before the last response calls updateSuccess.
                    _locknum--;
                    Debug.LogFormat("剩余下载数据表{0}", _locknum);
                    if (_locknum == 0)
                    {
                        updateSuccess();
                    }
                }
                else
                {
                    Debug.LogFormat("loadServerData error key={0}", ekey + "|reason = " + res.Msg);
                    // The retry reuses the same table, URL and version, and the countdown stays
                    // unchanged until that table succeeds.
                    loadServerData(ekey, url, version);
                }
            }, false, true);
        }

        private void updateSuccess()
        {
            // Ends a round: releases the lock, flags StaticHttpData as complete, sets IsInit,
            // notifies UpgradeModel and raises the all-tables event. Because of this order,
            // listeners of the event already see IsInit as true and the lock as free.
            _loadlock = false;
            Singleton<StaticHttpData>.Instance.hasSetEnd = true;
            IsInit = true;
            UpgradeModel.Instance.dataUpdateSuccess();

            EventManager.Instance.TriggerEvent(EventKey.OnAllDataConfigDownloadSuccessEvent, null);
        }

        //本地数据更新
        private void loadDataSuccess(DataConfigEnum ekey, string save, string version)
        {
            // Stores one downloaded table under its versioned name, applies it, and announces it.
            // The file is written with a .txt suffix, while fileName itself, and so the
            // PlayerPrefs entry below, has no suffix.
            string fileName = DATAPRE + ekey.ToString().ToUpper() + "_" + version;
            SFile.file_write_contents(fileName + ".txt", save);
            // Parsing here also advances progress, just as a table loaded from a local copy does.
            initLocalJsonData(ekey, save);
            // Listeners receive the table's enum value as the only element of the argument array.
            EventManager.Instance.TriggerEvent(EventKey.OnDataConfigDownloadSuccessEvent, new object[] { ekey });
            Debug.Log("OnDataConfigDownloadSuccessEvent");

            // Once gift package data is parsed, GiftPackageModel is also told that it was
            // downloaded.
            if (ekey == DataConfigEnum.giftpackage)
            {
                Singleton<GiftPackageModel>.Instance.OnDataConfigDownloadSuccess();
            }
            else if (ekey == DataConfigEnum.languaue)
            {
                // Records the versioned name of the last downloaded language table, without the
                // .txt suffix. PlayerPrefs.Save writes it out straight away.
                PlayerPrefs.SetString("DefaultLanguaueConfigName", fileName);
                PlayerPrefs.Save();
            }
        }

        //load common data
        public bool initLocalJsonData(DataConfigEnum key, string json)
        {
            // Maps the JSON text to an array of the record type for the given table using LitJson,
            // and hands any non-null result to the matching StaticHttpData initializer. flag is
            // never set to false, so every call that does not throw returns true and counts toward
            // progress, including one for a table with no case. A null result leaves that table's
            // data untouched. Exceptions from JsonMapper reach the caller.
            bool flag = true;

            switch (key)
            {
                case DataConfigEnum.npc:
                    NpcVO[] npcvos = JsonMapper.ToObject<NpcVO[]>(json);
                    if (npcvos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeCards(npcvos);
                    }
                    break;
                case DataConfigEnum.bag:
                    BagVO[] bagvos = JsonMapper.ToObject<BagVO[]>(json);
                    if (bagvos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeBags(bagvos);
                    }
                    break;
                case DataConfigEnum.item:
                    ItemVO[] itemvos = JsonMapper.ToObject<ItemVO[]>(json);
                    if (itemvos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeItems(itemvos);
                    }
                    break;
                case DataConfigEnum.skill:
                    SkillVO[] skillvos = JsonMapper.ToObject<SkillVO[]>(json);
                    if (skillvos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeSkills(skillvos);
                    }
                    break;
                case DataConfigEnum.pvp:
                    PvpVo[] pvpvos = JsonMapper.ToObject<PvpVo[]>(json);
                    if (pvpvos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializePvps(pvpvos);
                    }
                    break;
                case DataConfigEnum.drop:
                    DropVO[] dropvos = JsonMapper.ToObject<DropVO[]>(json);
                    if (dropvos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeDrops(dropvos);
                    }
                    break;
                case DataConfigEnum.reincarnation:
                    ReincarnationVo[] reincarnationvos = JsonMapper.ToObject<ReincarnationVo[]>(json);
                    if (reincarnationvos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeReincarnation(reincarnationvos);
                    }
                    break;
                case DataConfigEnum.activity_reward:
                    ActivityRewardVO[] activityRewardVovos = JsonMapper.ToObject<ActivityRewardVO[]>(json);
                    if (activityRewardVovos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeActivityReward(activityRewardVovos);
                    }
                    break;
                case DataConfigEnum.star:
                    StarVo[] starvos = JsonMapper.ToObject<StarVo[]>(json);
                    if (starvos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeEquipStars(starvos);
                    }
                    break;
                case DataConfigEnum.constant:
                    ConstantVO[] constantVos = JsonMapper.ToObject<ConstantVO[]>(json);
                    if (constantVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeConstants(constantVos);
                    }
                    break;
                case DataConfigEnum.role_exp:
                    RoleExpVO[] roleExpVos = JsonMapper.ToObject<RoleExpVO[]>(json);
                    if (roleExpVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeRoleExps(roleExpVos);
                    }
                    break;
                case DataConfigEnum.equip:
                    EquipVO[] equipVos = JsonMapper.ToObject<EquipVO[]>(json);
                    if (equipVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeEquips(equipVos);
                    }
                    break;
                case DataConfigEnum.guide:
                    GuideActionTemplet[] guideActionTemplet = JsonMapper.ToObject<GuideActionTemplet[]>(json);
                    if (guideActionTemplet != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeGuides(guideActionTemplet);
                    }
                    break;
                // When this table is downloaded, loadDataSuccess also records its file name in
                // PlayerPrefs.
                case DataConfigEnum.languaue:
                    LanguageVO[] languageVo = JsonMapper.ToObject<LanguageVO[]>(json);
                    if (languageVo != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeLanguages(languageVo);
                    }
                    break;
                case DataConfigEnum.activityswitch:
                    ActivitySwitchTemplet[] activitySwitchTemplet = JsonMapper.ToObject<ActivitySwitchTemplet[]>(json);
                    if (activitySwitchTemplet != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeActivitySwitch(activitySwitchTemplet);
                    }
                    break;
                case DataConfigEnum.advanced:
                    AdvanceVO[] advanceVos = JsonMapper.ToObject<AdvanceVO[]>(json);
                    if (advanceVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeAdvance(advanceVos);
                    }
                    break;
                case DataConfigEnum.artifact:
                    ArtifactVO[] artifactVos = JsonMapper.ToObject<ArtifactVO[]>(json);
                    if (artifactVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeArtifact(artifactVos);
                    }
                    break;
                case DataConfigEnum.shop:
                    ShopItemVo[] shopItemVos = JsonMapper.ToObject<ShopItemVo[]>(json);
                    if (shopItemVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeShopItem(shopItemVos);
                    }
                    break;
                case DataConfigEnum.login:
                    LoginAwardVO[] loginAwardVos = JsonMapper.ToObject<LoginAwardVO[]>(json);
                    if (loginAwardVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeLoginAward(loginAwardVos);
                    }
                    break;
                case DataConfigEnum.notice:
                    NoticeVO[] noticeVos = JsonMapper.ToObject<NoticeVO[]>(json);
                    if (noticeVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeNotice(noticeVos);
                    }
                    break;
                case DataConfigEnum.sence:
                    SenceVO[] senceVos = JsonMapper.ToObject<SenceVO[]>(json);
                    if (senceVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeSences(senceVos);
                    }
                    break;
                case DataConfigEnum.quest:
                    QuestVO[] questVos = JsonMapper.ToObject<QuestVO[]>(json);
                    if (questVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeQuests(questVos);
                    }
                    break;
                case DataConfigEnum.world_boss:
                    WorldBossVO[] worldBossVos = JsonMapper.ToObject<WorldBossVO[]>(json);
                    if (worldBossVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeWorldBosses(worldBossVos);
                    }
                    break;
                case DataConfigEnum.vip:
                    VIPVo[] vipVos = JsonMapper.ToObject<VIPVo[]>(json);
                    if (vipVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeVips(vipVos);
                    }
                    break;
                case DataConfigEnum.unlock_system:
                    UnlockSystemVO[] systemVos = JsonMapper.ToObject<UnlockSystemVO[]>(json);
                    if (systemVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeUnlockSystem(systemVos);
                    }
                    break;
                case DataConfigEnum.turn_table:
                    TurnTableVo[] turnTableVos = JsonMapper.ToObject<TurnTableVo[]>(json);
                    if (turnTableVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeTurnTable(turnTableVos);
                    }
                    break;
                case DataConfigEnum.tower_boss:
                    TowerConfig[] towerConfigs = JsonMapper.ToObject<TowerConfig[]>(json);
                    if (towerConfigs != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeTowers(towerConfigs);
                    }
                    break;
                case DataConfigEnum.recharge_activity:
                    RechargeActivityVO[] rechargeActivityVos = JsonMapper.ToObject<RechargeActivityVO[]>(json);
                    if (rechargeActivityVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeRechargeActivity(rechargeActivityVos);
                    }
                    break;
                case DataConfigEnum.unlimited_boss:
                    EndlessConfig[] endlessConfigs = JsonMapper.ToObject<EndlessConfig[]>(json);
                    if (endlessConfigs != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeEndless(endlessConfigs);
                    }
                    break;
                case DataConfigEnum.artifact_reward:
                    ArtifactRewardVO[] artifactRewardVos = JsonMapper.ToObject<ArtifactRewardVO[]>(json);
                    if (artifactRewardVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeArtifactRewards(artifactRewardVos);
                    }
                    break;
                case DataConfigEnum.sence_copy:
                    SenceCopyConfig[] senceCopyConfigs = JsonMapper.ToObject<SenceCopyConfig[]>(json);
                    if (senceCopyConfigs != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeSenceCopy(senceCopyConfigs);
                    }
                    break;
                case DataConfigEnum.destiny_chest:
                    DestinyChestVO[] destinyChestVos = JsonMapper.ToObject<DestinyChestVO[]>(json);
                    if (destinyChestVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeDestinyChests(destinyChestVos);
                    }
                    break;
                case DataConfigEnum.meridians:
                    MeridiansVO[] meridiansVos = JsonMapper.ToObject<MeridiansVO[]>(json);
                    if (meridiansVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeMeridians(meridiansVos);
                    }
                    break;
                case DataConfigEnum.acupoint:
                    AcupointVO[] acupointVos = JsonMapper.ToObject<AcupointVO[]>(json);
                    if (acupointVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeAcupoints(acupointVos);
                    }
                    break;
                case DataConfigEnum.recharge:
                    RechargeVO[] rechargeVos = JsonMapper.ToObject<RechargeVO[]>(json);
                    if (rechargeVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeRecharge(rechargeVos);
                    }
                    break;
                case DataConfigEnum.random_reset:
                    RandomResetVO[] randomResetVos = JsonMapper.ToObject<RandomResetVO[]>(json);
                    if (randomResetVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeRandomRest(randomResetVos);
                    }
                    break;
                case DataConfigEnum.questions:
                    QuestionConfig[] questionConfigs = JsonMapper.ToObject<QuestionConfig[]>(json);
                    if (questionConfigs != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeQuestions(questionConfigs);
                    }
                    break;
                case DataConfigEnum.exc_shop:
                    ExcShopVO[] excShopVos = JsonMapper.ToObject<ExcShopVO[]>(json);
                    if (excShopVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeExcShop(excShopVos);
                    }
                    break;
                case DataConfigEnum.gem:
                    GemVO[] gemVos = JsonMapper.ToObject<GemVO[]>(json);
                    if (gemVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeGem(gemVos);
                    }
                    break;
                case DataConfigEnum.gulid:
                    GulidVO[] gulidVos = JsonMapper.ToObject<GulidVO[]>(json);
                    if (gulidVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeGulid(gulidVos);
                    }
                    break;
                case DataConfigEnum.goldpointing:
                    GoldPointingVO[] goldPointingVos = JsonMapper.ToObject<GoldPointingVO[]>(json);
                    if (goldPointingVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeGoldPointing(goldPointingVos);
                    }
                    break;
                case DataConfigEnum.gulid_boss:
                    GuildBossVO[] guildBossVos = JsonMapper.ToObject<GuildBossVO[]>(json);
                    if (guildBossVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeGulidBoss(guildBossVos);
                    }
                    break;
                case DataConfigEnum.develop_score:
                    DevelopScoreVO[] developScoreVos = JsonMapper.ToObject<DevelopScoreVO[]>(json);
                    if (developScoreVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeDevelopScore(developScoreVos);
                    }
                    break;
                case DataConfigEnum.title:
                   TitleVo[] titleVos = JsonMapper.ToObject<TitleVo[]>(json);
                    if (titleVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeTitle(titleVos);
                    }
                    break;
                case DataConfigEnum.godhead:
                    // The godhead and sacrifice record types are referred to through the
                    // Model.Attribute namespace, which is not imported at the top of the file.
                    Model.Attribute.GodHeadConfVO[] godHeadConfVos = JsonMapper.ToObject<Model.Attribute.GodHeadConfVO[]>(json);
                    if (godHeadConfVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeGodHead(godHeadConfVos);
                    }
                    break;
                case DataConfigEnum.godhead_star:
                    Model.Attribute.GodHeadStar[] godHeadStars = JsonMapper.ToObject<Model.Attribute.GodHeadStar[]>(json);
                    if (godHeadStars != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeGodHeadStar(godHeadStars);
                    }
                    break;
                case DataConfigEnum.godhead_up:
                    Model.Attribute.GodHeadUP[] godHeadUPs = JsonMapper.ToObject<Model.Attribute.GodHeadUP[]>(json);
                    if (godHeadUPs != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeGodHeadUP(godHeadUPs);
                    }
                    break;
                case DataConfigEnum.sacrifice:
                    Model.Attribute.GodSacrificeVO[] godSacrificeVos = JsonMapper.ToObject<Model.Attribute.GodSacrificeVO[]>(json);
                    if (godSacrificeVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeSacrifice(godSacrificeVos);
                    }
                    break;
                case DataConfigEnum.rankactivi:
                    RankActiveVO[] rankActiveVos = JsonMapper.ToObject<RankActiveVO[]>(json);
                    if (rankActiveVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeRankActive(rankActiveVos);
                    }
                    break;
                case DataConfigEnum.vip_sence:
                    VipSenceVO[] vipsecVos = JsonMapper.ToObject<VipSenceVO[]>(json);
                    if (vipsecVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeVipSence(vipsecVos);
                    }
                    break;
                case DataConfigEnum.compose:
                    ComposeVO[] composeVos = JsonMapper.ToObject<ComposeVO[]>(json);
                    if (composeVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeCompose(composeVos);
                    }
                    break;
                case DataConfigEnum.gulid_scene:
                    SocietyManorVO[] sceneVos = JsonMapper.ToObject<SocietyManorVO[]>(json);
                    if (sceneVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeSocietyManor(sceneVos);
                    }
                    break;
                case DataConfigEnum.hd_artifact_lv:
                    HdArtifactLvVo[] hdArtifactLvVos = JsonMapper.ToObject<HdArtifactLvVo[]>(json);
                    if (hdArtifactLvVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeHdArtifactLv(hdArtifactLvVos);
                    }
                    break;
                case DataConfigEnum.specialOffer:
                    DiscountsVO[] discountsVos = JsonMapper.ToObject<DiscountsVO[]>(json);
                    if (discountsVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeDiscounts(discountsVos);
                    }
                    break;
                case DataConfigEnum.assignment_conf:
                    TaskVO[] taskVos = JsonMapper.ToObject<TaskVO[]>(json);
                    if (taskVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeTasks(taskVos);
                    }
                    break;
                // Only parsed here; loadDataSuccess also notifies GiftPackageModel when this table
                // arrives by download.
                case DataConfigEnum.giftpackage:
                    GiftPackageVO[] giftpackages = JsonMapper.ToObject<GiftPackageVO[]>(json);
                    if (giftpackages != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeGiftPackage(giftpackages);
                    }
                    break;
                case DataConfigEnum.godheadroom:
                    GodHeadRoomVO[] godHeadRoomVos = JsonMapper.ToObject<GodHeadRoomVO[]>(json);
                    if (godHeadRoomVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeGodHeadRoom(godHeadRoomVos);
                    }
                    break;
                case DataConfigEnum.godheadroom_award:
                    GodHeadRoomAwardVO[] godHeadRoomAwardVos = JsonMapper.ToObject<GodHeadRoomAwardVO[]>(json);
                    if (godHeadRoomAwardVos != null)
                    {
                        Singleton<StaticHttpData>.Instance.InitializeGodHeadRoomAward(godHeadRoomAwardVos);
                    }
                    break;
                // A table with no case is not parsed at all but is still counted as loaded below.
                default:
                    break;
            }
            if (flag)
            {
                _successnum++;
                // Float division: 30 tables parsed out of 59 gives about 0.51. If this runs before
                // any round has set _totalTask, the division is by zero and gives infinity instead
                // of throwing.
                progress = (float)_successnum / (float)_totalTask;
            }
            return flag;
        }
    }
}
