/*
 * Holds the game's static tables, filled from one JSON object sent by the server or from the copy
 * saved locally. Init walks the class's public fields by reflection: a field named m_X_list or
 * m_X_dic takes table X. Fill converts each row to the field's element type and adds it to a list
 * in table order, or to a dictionary under its id or key. The X_Pre methods can then reorder a
 * table's list and dictionary by the rows' id field. All access goes through the lazily created
 * singleton G; Release drops it, so the next access starts with empty tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GameCore;
using ValneLix;
//静态数据
/* 服务器下发的静态数据：一个 JSON 对象，{表名: [行...]}（或 {键: 行}）
 * 每张表 X 填入 m_X_list（表中顺序）和 m_X_dic（按行的 id）
 * */

public class StaticDatar
{
    //活动说明由客户端自动生成
    public const string AUTO = "auto";

    /// <summary>
    /// Created on first access with every table empty. Nothing is loaded until Init runs.
    /// </summary>
    private static StaticDatar m_single = null;
    public static StaticDatar GetSingle()
    {
        if (m_single == null) { m_single = new StaticDatar(); }
        return m_single;
    }
    /// <summary>
    /// Shorthand for GetSingle. Callers read tables as StaticDatar.G.m_X_dic, as the call skill
    /// effect does.
    /// </summary>
    public static StaticDatar G { get { return GetSingle(); } }

    /// <summary>
    /// True only after Init on the current instance has data and finishes filling. After Release it
    /// reads false, and reading it never creates an instance.
    /// </summary>
    public static bool IsLoaded { get { return m_single != null && m_single.m_loaded; } }
    private bool m_loaded = false;

    public static void Release()
    {
        // Callers that still hold an old table keep its data; the next G builds a fresh, empty
        // instance.
        m_single = null;
    }

    /// <summary>
    /// With null data it falls back to the saved file under Config.FilePath, named
    /// StaticData_&lt;local name&gt;_&lt;data version&gt;.byte. Calling Init again on the same
    /// instance adds to the lists and overwrites dictionary entries.
    /// </summary>
    public void Init(string _data)
    {
        //没有给数据时读本地当前版本的静态数据（下载时存下的文件）
        if (_data == null && Config.HasStaticData) { _data = File.ReadAllText(Config.FilePath + "StaticData_" + Config.curLocalName + "_" + Config.curDataVersion + ".byte"); }
        // With no data and no saved file it returns before parsing and leaves IsLoaded false.
        if (_data == null) { return; }
        // The payload is parsed once; every table is then read from this tree.
        JsonData _all = JsonMapper.Instance.ToObject(_data);
        // GetFields without flags returns only public fields, so the private m_single and m_loaded
        // are never treated as tables. The constant AUTO fails the prefix test below.
        foreach (FieldInfo _field in GetType().GetFields())
        {
            string _name = _field.Name;
            if (!_name.StartsWith("m_")) { continue; }
            // The table name lies between the m_ prefix and the last underscore.
            // m_active_vipDayAward_dic gives active_vipDayAward and m_fx10_list gives fx10, so
            // table names may contain underscores themselves.
            string _table = _name.Substring(2, _name.LastIndexOf('_') - 2);
            // A table missing from the payload leaves its field unchanged, which is empty on a
            // fresh instance.
            if (!_all.ContainsKey(_table)) { continue; }
            // A table with both a list field and a dictionary field is converted twice, so the two
            // fields hold separate row objects.
            Fill(_field.GetValue(this), _all[_table]);
        }
        // Set even when no field matched a table in the payload.
        m_loaded = true;
    }

    //行按表中顺序加入列表，或以 id（对象形式的表以键）加入字典
    static void Fill(object _target, LitJson.JsonData _table)
    {
        // Climbs to the first generic type, so a class derived from a generic collection still
        // yields its row type. For List<T> the loop ends at once.
        Type _type = _target.GetType();
        while (!_type.IsGenericType) { _type = _type.BaseType; }
        // The first generic argument is the type every JSON row converts to.
        Type _row_type = _type.GetGenericArguments()[0];
        IList _list = _target as IList;
        IDictionary _dic = _target as IDictionary;
        // A dictionary target must have a public field named StringDic of type Dictionary<string,
        // string>, which receives each row's text.
        Dictionary<string, string> _strings = _dic != null ? (Dictionary<string, string>)_target.GetType().GetField("StringDic").GetValue(_target) : null;
        // Object-form tables supply their own keys. The loop pairs the i-th key with the i-th row,
        // so it relies on keys and indexed values coming in the same order.
        ICollection<string> _keys = _table.IsObject ? _table.Keys : null;
        IEnumerator<string> _key = _keys != null ? _keys.GetEnumerator() : null;
        for (int i = 0; i < _table.Count; i++)
        {
            LitJson.JsonData _raw = _table[i];
            // A string row stays a string, as in the JsonDic<string> tables. Any other row goes
            // through JSON text into the row type.
            object _row = _raw.IsString ? (string)_raw : JsonMapper.Instance.ToObject(_raw.ToJson(), _row_type);
            // Lists take rows in table order and ignore keys and ids.
            if (_list != null) { _list.Add(_row); continue; }
            // The key is the object key when the table is an object, else the row's id, else its
            // index. For [{"id":7},{"n":1}] the keys are "7" and "1".
            string _id = _key != null && _key.MoveNext() ? _key.Current : _raw.IsObject && _raw.ContainsKey("id") ? _raw["id"].ToString() : i.ToString();
            // A later row with the same key replaces the earlier one.
            _dic[_id] = _row;
            // A string row is copied whole into StringDic, and an object row copies its des field.
            // Other rows add nothing there.
            if (_raw.IsString) { _strings[_id] = (string)_raw; }
            else if (_raw.IsObject && _raw.ContainsKey("des")) { _strings[_id] = _raw["des"].ToString(); }
        }
    }

    /// <summary>
    /// Each X_Pre method sorts table X by id through Pre. It has to run after Init, because Pre
    /// leaves empty tables alone.
    /// </summary>
    public void itemGroup_Pre() { Pre("itemGroup"); }
    public void itemGroupInfo_Pre() { Pre("itemGroupInfo"); }
    /// <summary>
    /// Pre looks up both m_NElement_list and m_NElement_dic. Only the dictionary field exists, so
    /// the list lookup is skipped.
    /// </summary>
    public void NElement_Pre() { Pre("NElement"); }
    public void AiBehaviorTree_Pre() { Pre("AiBehaviorTree"); }
    public void guideStep_Pre() { Pre("guideStep"); }
    public void achieveTask_Pre() { Pre("achieveTask"); }
    /// <summary>
    /// NSkill has both fields, so its list and its dictionary are both sorted.
    /// </summary>
    public void NSkill_Pre() { Pre("NSkill"); }
    public void NSkillEffectSpe_Pre() { Pre("NSkillEffectSpe"); }
    public void NSkillEffectSe_Pre() { Pre("NSkillEffectSe"); }
    public void NSkillEffectOther_Pre() { Pre("NSkillEffectOther"); }
    public void NSkillEffectMove_Pre() { Pre("NSkillEffectMove"); }
    public void NSkillEffectGround_Pre() { Pre("NSkillEffectGround"); }
    public void NSkillEffectFx_Pre() { Pre("NSkillEffectFx"); }
    public void NSkillEffectFly_Pre() { Pre("NSkillEffectFly"); }
    public void NSkillEffectDamage_Pre() { Pre("NSkillEffectDamage"); }
    public void NSkillEffectAni_Pre() { Pre("NSkillEffectAni"); }
    public void Monster_Pre() { Pre("Monster"); }
    public void AiDialog_Pre() { Pre("AiDialog"); }
    /// <summary>
    /// Pre is private and called only from these methods, so only the tables named here are ever
    /// reordered.
    /// </summary>
    public void NBufferXDamage_Pre() { Pre("NBufferXDamage"); }

    //预处理：表 X 的列表和字典按 id 排序
    void Pre(string _table)
    {
        // Handles the list field m_X_list and then the dictionary field m_X_dic; either one may be
        // absent.
        foreach (string _kind in new string[] { "_list", "_dic" })
        {
            FieldInfo _field = GetType().GetField("m_" + _table + _kind);
            if (_field == null) { continue; }
            object _target = _field.GetValue(this);
            IList _list = _target as IList;
            IDictionary _dic = _target as IDictionary;
            List<DictionaryEntry> _rows = new List<DictionaryEntry>();
            // List rows get a null key, so both kinds can be sorted as DictionaryEntry pairs.
            if (_list != null) { foreach (object _row in _list) { _rows.Add(new DictionaryEntry(null, _row)); } }
            else { foreach (DictionaryEntry _row in _dic) { _rows.Add(_row); } }
            // An empty table is skipped, so calling Pre before Init changes nothing.
            if (_rows.Count == 0) { continue; }
            // The sort key is a public field named id, looked up on the first row's runtime type.
            // Rows without one, string rows included, keep their order.
            FieldInfo _id = _rows[0].Value.GetType().GetField("id");
            if (_id == null) { continue; }
            // Ids are compared through their own IComparable, so all rows need one comparable id
            // type: ids 3, 1, 2 come out as 1, 2, 3. List.Sort is not stable, so rows with equal
            // ids may change places.
            _rows.Sort((l, r) => Comparer<object>.Default.Compare(_id.GetValue(l.Value), _id.GetValue(r.Value)));
            // The collection is emptied and refilled in place, so anyone holding it sees the new
            // order.
            if (_list != null) { _list.Clear(); } else { _dic.Clear(); }
            foreach (DictionaryEntry _row in _rows)
            {
                // Dictionary entries keep their original keys. The keys came from a single
                // dictionary, so Add after Clear meets no duplicate.
                if (_list != null) { _list.Add(_row.Value); } else { _dic.Add(_row.Key, _row.Value); }
            }
        }
    }

    /// <summary>
    /// Each public field from here on stores one table, and its name picks the payload table that
    /// fills it: this one reads achieveGroup. Renaming a field detaches it from its table.
    /// </summary>
    public JsonDic<JDachieveGroup> m_achieveGroup_dic = new JsonDic<JDachieveGroup>();
    public JsonDic<JDachieveTask> m_achieveTask_dic = new JsonDic<JDachieveTask>();
    /// <summary>
    /// Fields that share a table name, like this list and the dictionary above, are filled from the
    /// same payload table: the list in payload order, the dictionary by id.
    /// </summary>
    public List<JDachieveTask> m_achieveTask_list = new List<JDachieveTask>();
    public JsonDic<JDachieveType> m_achieveType_dic = new JsonDic<JDachieveType>();
    /// <summary>
    /// Underscores before the last one stay in the name, so this field reads the table
    /// active_vipDayAward.
    /// </summary>
    public JsonDic<JDactive_vipDayAward> m_active_vipDayAward_dic = new JsonDic<JDactive_vipDayAward>();
    public JsonDic<JDAiBehaviorTree> m_AiBehaviorTree_dic = new JsonDic<JDAiBehaviorTree>();
    public JsonDic<JDAiDialog> m_AiDialog_dic = new JsonDic<JDAiDialog>();
    public List<JDani> m_ani_list = new List<JDani>();
    public JsonDic<JDarenaBase1> m_arenaBase1_dic = new JsonDic<JDarenaBase1>();
    /// <summary>
    /// The name is matched whole, so arenaBase and arenaBase1 are separate tables.
    /// </summary>
    public JsonDic<JDarenaBase> m_arenaBase_dic = new JsonDic<JDarenaBase>();
    public List<JDArenaKing> m_ArenaKing_list = new List<JDArenaKing>();
    public JsonDic<JDarenaRank> m_arenaRank_dic = new JsonDic<JDarenaRank>();
    public List<JDarenaRank> m_arenaRank_list = new List<JDarenaRank>();
    public List<JDarenaSeason> m_arenaSeason_list = new List<JDarenaSeason>();
    public List<JDarenaWAward> m_arenaWAward_list = new List<JDarenaWAward>();
    public JsonDic<JDarmorPart> m_armorPart_dic = new JsonDic<JDarmorPart>();
    public List<JDarmorPart> m_armorPart_list = new List<JDarmorPart>();
    public JsonDic<JDattrGroup> m_attrGroup_dic = new JsonDic<JDattrGroup>();
    public JsonDic<JDattrSet> m_attrSet_dic = new JsonDic<JDattrSet>();
    /// <summary>
    /// String rows: Fill stores the raw text both as the row and in StringDic under its key.
    /// </summary>
    public JsonDic<string> m_autoNamePlayer_dic = new JsonDic<string>();
    public JsonDic<string> m_autoNameTeam_dic = new JsonDic<string>();
    public List<JDAwardReturn> m_AwardReturn_list = new List<JDAwardReturn>();
    public List<JDAwardTitle> m_AwardTitle_list = new List<JDAwardTitle>();
    public List<JDBannerActivity> m_BannerActivity_list = new List<JDBannerActivity>();
    public JsonDic<JDbase> m_base_dic = new JsonDic<JDbase>();
    public JsonDic<JDBaseMail> m_BaseMail_dic = new JsonDic<JDBaseMail>();
    public JsonDic<JDbattleBase> m_battleBase_dic = new JsonDic<JDbattleBase>();
    public List<JDBattleEfect> m_BattleEfect_list = new List<JDBattleEfect>();
    public JsonDic<JDbattleMap> m_battleMap_dic = new JsonDic<JDbattleMap>();
    public List<JDbattleMap> m_battleMap_list = new List<JDbattleMap>();
    public List<JDbattleMatch> m_battleMatch_list = new List<JDbattleMatch>();
    public List<JDbossExtra> m_bossExtra_list = new List<JDbossExtra>();
    public JsonDic<JDbossLoot> m_bossLoot_dic = new JsonDic<JDbossLoot>();
    public JsonDic<JDbossMap> m_bossMap_dic = new JsonDic<JDbossMap>();
    public List<JDbossMap> m_bossMap_list = new List<JDbossMap>();
    public JsonDic<JDbossRankAward> m_bossRankAward_dic = new JsonDic<JDbossRankAward>();
    public JsonDic<JDBroadCast> m_BroadCast_dic = new JsonDic<JDBroadCast>();
    public JsonDic<JDButtonCloseList> m_ButtonCloseList_dic = new JsonDic<JDButtonCloseList>();
    public List<JDButtonCloseList> m_ButtonCloseList_list = new List<JDButtonCloseList>();
    public List<JDcarnival> m_carnival_list = new List<JDcarnival>();
    public JsonDic<JDcarnivalStep> m_carnivalStep_dic = new JsonDic<JDcarnivalStep>();
    public List<JDcarnivalStep> m_carnivalStep_list = new List<JDcarnivalStep>();
    public JsonDic<JDcarnivalTask> m_carnivalTask_dic = new JsonDic<JDcarnivalTask>();
    public List<JDcarnivalTask> m_carnivalTask_list = new List<JDcarnivalTask>();
    public JsonDic<JDclub> m_club_dic = new JsonDic<JDclub>();
    public JsonDic<JDclubBase1> m_clubBase1_dic = new JsonDic<JDclubBase1>();
    public JsonDic<JDclubDuty> m_clubDuty_dic = new JsonDic<JDclubDuty>();
    public JsonDic<JDClubFlag> m_ClubFlag_dic = new JsonDic<JDClubFlag>();
    public List<JDClubFlag> m_ClubFlag_list = new List<JDClubFlag>();
    public JsonDic<JDclubPray> m_clubPray_dic = new JsonDic<JDclubPray>();
    public JsonDic<JDclubRaidAuction> m_clubRaidAuction_dic = new JsonDic<JDclubRaidAuction>();
    public JsonDic<JDclubRaidChapter> m_clubRaidChapter_dic = new JsonDic<JDclubRaidChapter>();
    public List<JDclubRaidChapter> m_clubRaidChapter_list = new List<JDclubRaidChapter>();
    public JsonDic<JDclubRaidStage> m_clubRaidStage_dic = new JsonDic<JDclubRaidStage>();
    public List<JDclubRaidStage> m_clubRaidStage_list = new List<JDclubRaidStage>();
    public JsonDic<JDclubTask> m_clubTask_dic = new JsonDic<JDclubTask>();
    public JsonDic<JDclubTaskReward> m_clubTaskReward_dic = new JsonDic<JDclubTaskReward>();
    public List<JDclubTaskReward> m_clubTaskReward_list = new List<JDclubTaskReward>();
    public List<JDcmaps> m_cmaps_list = new List<JDcmaps>();
    public JsonDic<JDconfig> m_config_dic = new JsonDic<JDconfig>();
    public JsonDic<JDCustomNotification> m_CustomNotification_dic = new JsonDic<JDCustomNotification>();
    public JsonDic<JDdayTask> m_dayTask_dic = new JsonDic<JDdayTask>();
    public List<JDdayTask> m_dayTask_list = new List<JDdayTask>();
    public JsonDic<JDdayTaskType> m_dayTaskType_dic = new JsonDic<JDdayTaskType>();
    public JsonDic<JDdrawBase> m_drawBase_dic = new JsonDic<JDdrawBase>();
    public JsonDic<JDdrawEffect> m_drawEffect_dic = new JsonDic<JDdrawEffect>();
    public List<JDdrawGroup> m_drawGroup_list = new List<JDdrawGroup>();
    public JsonDic<JDDrawGroupView> m_DrawGroupView_dic = new JsonDic<JDDrawGroupView>();
    public JsonDic<JDenchantBase> m_enchantBase_dic = new JsonDic<JDenchantBase>();
    public JsonDic<JDenchantLv> m_enchantLv_dic = new JsonDic<JDenchantLv>();
    public List<JDenchantLv> m_enchantLv_list = new List<JDenchantLv>();
    public JsonDic<JDequipAch> m_equipAch_dic = new JsonDic<JDequipAch>();
    public List<JDequipAch> m_equipAch_list = new List<JDequipAch>();
    public JsonDic<JDequipAdvGroup> m_equipAdvGroup_dic = new JsonDic<JDequipAdvGroup>();
    public JsonDic<JDequipAdvSet> m_equipAdvSet_dic = new JsonDic<JDequipAdvSet>();
    public List<JDequipGbCost> m_equipGbCost_list = new List<JDequipGbCost>();
    public JsonDic<JDequipInherit> m_equipInherit_dic = new JsonDic<JDequipInherit>();
    public JsonDic<JDequipJG> m_equipJG_dic = new JsonDic<JDequipJG>();
    public JsonDic<JDequipList> m_equipList_dic = new JsonDic<JDequipList>();
    public List<JDequipList> m_equipList_list = new List<JDequipList>();
    public JsonDic<JDequipLv> m_equipLv_dic = new JsonDic<JDequipLv>();
    public JsonDic<JDequipSuit> m_equipSuit_dic = new JsonDic<JDequipSuit>();
    public JsonDic<JDerrorCode> m_errorCode_dic = new JsonDic<JDerrorCode>();
    public JsonDic<JDevent> m_event_dic = new JsonDic<JDevent>();
    public List<JDevent> m_event_list = new List<JDevent>();
    public JsonDic<JDeventOgre> m_eventOgre_dic = new JsonDic<JDeventOgre>();
    public List<JDeventOgre> m_eventOgre_list = new List<JDeventOgre>();
    public List<JDexchangeList> m_exchangeList_list = new List<JDexchangeList>();
    public JsonDic<JDFirstBattle> m_FirstBattle_dic = new JsonDic<JDFirstBattle>();
    public List<JDFirstBattleHero> m_FirstBattleHero_list = new List<JDFirstBattleHero>();
    public List<JDFunctionAccessDetials> m_FunctionAccessDetials_list = new List<JDFunctionAccessDetials>();
    public JsonDic<JDFunctionAccessTab> m_FunctionAccessTab_dic = new JsonDic<JDFunctionAccessTab>();
    public List<JDFunctionAccessTab> m_FunctionAccessTab_list = new List<JDFunctionAccessTab>();
    public List<JDFunctionGuide> m_FunctionGuide_list = new List<JDFunctionGuide>();
    /// <summary>
    /// fx, fx1 through fx9 and fx10 are all separate tables, each read under its exact name.
    /// </summary>
    public JsonDic<JDfx10> m_fx10_dic = new JsonDic<JDfx10>();
    public List<JDfx10> m_fx10_list = new List<JDfx10>();
    public JsonDic<JDfx1> m_fx1_dic = new JsonDic<JDfx1>();
    public List<JDfx1> m_fx1_list = new List<JDfx1>();
    public JsonDic<JDfx2> m_fx2_dic = new JsonDic<JDfx2>();
    public List<JDfx2> m_fx2_list = new List<JDfx2>();
    public JsonDic<JDfx3> m_fx3_dic = new JsonDic<JDfx3>();
    public List<JDfx3> m_fx3_list = new List<JDfx3>();
    public JsonDic<JDfx4> m_fx4_dic = new JsonDic<JDfx4>();
    public List<JDfx4> m_fx4_list = new List<JDfx4>();
    public JsonDic<JDfx5> m_fx5_dic = new JsonDic<JDfx5>();
    public List<JDfx5> m_fx5_list = new List<JDfx5>();
    public JsonDic<JDfx6> m_fx6_dic = new JsonDic<JDfx6>();
    public List<JDfx6> m_fx6_list = new List<JDfx6>();
    public JsonDic<JDfx7> m_fx7_dic = new JsonDic<JDfx7>();
    public List<JDfx7> m_fx7_list = new List<JDfx7>();
    public JsonDic<JDfx8> m_fx8_dic = new JsonDic<JDfx8>();
    public List<JDfx8> m_fx8_list = new List<JDfx8>();
    public JsonDic<JDfx9> m_fx9_dic = new JsonDic<JDfx9>();
    public List<JDfx9> m_fx9_list = new List<JDfx9>();
    public JsonDic<JDfx> m_fx_dic = new JsonDic<JDfx>();
    public List<JDfx> m_fx_list = new List<JDfx>();
    public JsonDic<JDgem> m_gem_dic = new JsonDic<JDgem>();
    public JsonDic<JDgemPos> m_gemPos_dic = new JsonDic<JDgemPos>();
    public List<JDgemPos> m_gemPos_list = new List<JDgemPos>();
    public JsonDic<JDgoblin> m_goblin_dic = new JsonDic<JDgoblin>();
    /// <summary>
    /// Only the last underscore ends the name, so this field reads the table gontshi_config.
    /// </summary>
    public JsonDic<JDgontshi_config> m_gontshi_config_dic = new JsonDic<JDgontshi_config>();
    public JsonDic<JDGuideHero> m_GuideHero_dic = new JsonDic<JDGuideHero>();
    public List<JDguidePlot> m_guidePlot_list = new List<JDguidePlot>();
    /// <summary>
    /// guideStep_Pre sorts this dictionary and the list below by id.
    /// </summary>
    public JsonDic<JDguideStep> m_guideStep_dic = new JsonDic<JDguideStep>();
    public List<JDguideStep> m_guideStep_list = new List<JDguideStep>();
    public List<JDGuideStory> m_GuideStory_list = new List<JDGuideStory>();
    public JsonDic<JDHeadFrame> m_HeadFrame_dic = new JsonDic<JDHeadFrame>();
    public List<JDHeadFrame> m_HeadFrame_list = new List<JDHeadFrame>();
    public JsonDic<JDhonor> m_honor_dic = new JsonDic<JDhonor>();
    public List<JDhonor> m_honor_list = new List<JDhonor>();
    public JsonDic<JDhonorAttr> m_honorAttr_dic = new JsonDic<JDhonorAttr>();
    public List<JDhonorAttr> m_honorAttr_list = new List<JDhonorAttr>();
    public List<JDinviteRewardCode> m_inviteRewardCode_list = new List<JDinviteRewardCode>();
    public List<JDinviteRewardFb> m_inviteRewardFb_list = new List<JDinviteRewardFb>();
    public JsonDic<JDitem> m_item_dic = new JsonDic<JDitem>();
    public JsonDic<JDitemBox> m_itemBox_dic = new JsonDic<JDitemBox>();
    public JsonDic<JDitemGroup> m_itemGroup_dic = new JsonDic<JDitemGroup>();
    public JsonDic<JDitemGroupInfo> m_itemGroupInfo_dic = new JsonDic<JDitemGroupInfo>();
    public JsonDic<JDitemMakeList> m_itemMakeList_dic = new JsonDic<JDitemMakeList>();
    public JsonDic<JDjuedou> m_juedou_dic = new JsonDic<JDjuedou>();
    public List<JDjuedou> m_juedou_list = new List<JDjuedou>();
    public List<JDladderAward> m_ladderAward_list = new List<JDladderAward>();
    public JsonDic<JDladderBase> m_ladderBase_dic = new JsonDic<JDladderBase>();
    public List<JDladderNewSort> m_ladderNewSort_list = new List<JDladderNewSort>();
    public JsonDic<JDlevel> m_level_dic = new JsonDic<JDlevel>();
    public JsonDic<JDLimitGift> m_LimitGift_dic = new JsonDic<JDLimitGift>();
    public List<JDmarketArena> m_marketArena_list = new List<JDmarketArena>();
    public List<JDmarketMoney> m_marketMoney_list = new List<JDmarketMoney>();
    public JsonDic<JDmarketRefresh> m_marketRefresh_dic = new JsonDic<JDmarketRefresh>();
    public List<JDmarketRefresh> m_marketRefresh_list = new List<JDmarketRefresh>();
    public JsonDic<JDmarketType> m_marketType_dic = new JsonDic<JDmarketType>();
    public List<JDmarketType> m_marketType_list = new List<JDmarketType>();
    public List<JDMaskWord> m_MaskWord_list = new List<JDMaskWord>();
    public JsonDic<JDmedal> m_medal_dic = new JsonDic<JDmedal>();
    public List<JDmedal> m_medal_list = new List<JDmedal>();
    public JsonDic<JDmedalAttr> m_medalAttr_dic = new JsonDic<JDmedalAttr>();
    public JsonDic<JDmodel> m_model_dic = new JsonDic<JDmodel>();
    public List<JDmodel> m_model_list = new List<JDmodel>();
    /// <summary>
    /// Call effects look up their monsters here by key. Monster_Pre also sorts this dictionary and
    /// the list below.
    /// </summary>
    public JsonDic<JDMonster> m_Monster_dic = new JsonDic<JDMonster>();
    public List<JDMonster> m_Monster_list = new List<JDMonster>();
    public JsonDic<JDMsgList1> m_MsgList1_dic = new JsonDic<JDMsgList1>();
    public JsonDic<JDMsgList2> m_MsgList2_dic = new JsonDic<JDMsgList2>();
    public JsonDic<JDMsgList3> m_MsgList3_dic = new JsonDic<JDMsgList3>();
    public JsonDic<JDMsgList> m_MsgList_dic = new JsonDic<JDMsgList>();
    public JsonDic<JDNAmbit> m_NAmbit_dic = new JsonDic<JDNAmbit>();
    public JsonDic<JDNAmbitAtt> m_NAmbitAtt_dic = new JsonDic<JDNAmbitAtt>();
    public List<JDNAmbitAtt> m_NAmbitAtt_list = new List<JDNAmbitAtt>();
    public JsonDic<JDNAttrDesc> m_NAttrDesc_dic = new JsonDic<JDNAttrDesc>();
    public JsonDic<JDNBuffer> m_NBuffer_dic = new JsonDic<JDNBuffer>();
    public JsonDic<JDNBufferXDamage> m_NBufferXDamage_dic = new JsonDic<JDNBufferXDamage>();
    public JsonDic<JDNCharacterAttr> m_NCharacterAttr_dic = new JsonDic<JDNCharacterAttr>();
    public JsonDic<JDNClass> m_NClass_dic = new JsonDic<JDNClass>();
    public List<JDNClass> m_NClass_list = new List<JDNClass>();
    public List<JDNEleAttr> m_NEleAttr_list = new List<JDNEleAttr>();
    /// <summary>
    /// The only JsonListDic field. Fill takes its row type from the first generic type in its
    /// hierarchy, and whether it is filled as a list or a dictionary depends on whether it is an
    /// IList or an IDictionary.
    /// </summary>
    public JsonListDic<JDNElement> m_NElement_dic = new JsonListDic<JDNElement>();
    public JsonDic<JDNLevel> m_NLevel_dic = new JsonDic<JDNLevel>();
    public JsonDic<JDNPCList> m_NPCList_dic = new JsonDic<JDNPCList>();
    public JsonDic<JDNSkill> m_NSkill_dic = new JsonDic<JDNSkill>();
    public List<JDNSkill> m_NSkill_list = new List<JDNSkill>();
    public JsonDic<JDNSkillEffectAni> m_NSkillEffectAni_dic = new JsonDic<JDNSkillEffectAni>();
    /// <summary>
    /// Keyed by row id or key. A call effect whose id has no row here finishes without spawning
    /// anything.
    /// </summary>
    public JsonDic<JDNSkillEffectCall> m_NSkillEffectCall_dic = new JsonDic<JDNSkillEffectCall>();
    public JsonDic<JDNSkillEffectDamage> m_NSkillEffectDamage_dic = new JsonDic<JDNSkillEffectDamage>();
    /// <summary>
    /// No Pre method names this table, nor NSkillEffectCall, NSkillEffectSaiya or NSkillEffectTs,
    /// so none of them is ever re-sorted.
    /// </summary>
    public JsonDic<JDNSkillEffectFlag> m_NSkillEffectFlag_dic = new JsonDic<JDNSkillEffectFlag>();
    public JsonDic<JDNSkillEffectFly> m_NSkillEffectFly_dic = new JsonDic<JDNSkillEffectFly>();
    public JsonDic<JDNSkillEffectFx> m_NSkillEffectFx_dic = new JsonDic<JDNSkillEffectFx>();
    public JsonDic<JDNSkillEffectGround> m_NSkillEffectGround_dic = new JsonDic<JDNSkillEffectGround>();
    public JsonDic<JDNSkillEffectMove> m_NSkillEffectMove_dic = new JsonDic<JDNSkillEffectMove>();
    public JsonDic<JDNSkillEffectOther> m_NSkillEffectOther_dic = new JsonDic<JDNSkillEffectOther>();
    public JsonDic<JDNSkillEffectSaiya> m_NSkillEffectSaiya_dic = new JsonDic<JDNSkillEffectSaiya>();
    public JsonDic<JDNSkillEffectSe> m_NSkillEffectSe_dic = new JsonDic<JDNSkillEffectSe>();
    public JsonDic<JDNSkillEffectSpe> m_NSkillEffectSpe_dic = new JsonDic<JDNSkillEffectSpe>();
    public JsonDic<JDNSkillEffectTs> m_NSkillEffectTs_dic = new JsonDic<JDNSkillEffectTs>();
    public JsonDic<JDNSkillFw> m_NSkillFw_dic = new JsonDic<JDNSkillFw>();
    public List<JDNSkillFw> m_NSkillFw_list = new List<JDNSkillFw>();
    public JsonDic<JDNSkillLv> m_NSkillLv_dic = new JsonDic<JDNSkillLv>();
    public List<JDNSkillLv> m_NSkillLv_list = new List<JDNSkillLv>();
    public JsonDic<JDNSkillPos> m_NSkillPos_dic = new JsonDic<JDNSkillPos>();
    public List<JDNSkillPos> m_NSkillPos_list = new List<JDNSkillPos>();
    public JsonDic<JDNTalent> m_NTalent_dic = new JsonDic<JDNTalent>();
    /// <summary>
    /// NTalentPos has only a list, so its rows can be reached in payload order only.
    /// </summary>
    public List<JDNTalentPos> m_NTalentPos_list = new List<JDNTalentPos>();
    public JsonDic<JDNTitle> m_NTitle_dic = new JsonDic<JDNTitle>();
    public List<JDNTitle> m_NTitle_list = new List<JDNTitle>();
    public JsonDic<JDNTitleAttr> m_NTitleAttr_dic = new JsonDic<JDNTitleAttr>();
    public JsonDic<JDpayment> m_payment_dic = new JsonDic<JDpayment>();
    public List<JDpayment> m_payment_list = new List<JDpayment>();
    public List<JDpayweal> m_payweal_list = new List<JDpayweal>();
    public JsonDic<JDpetBase> m_petBase_dic = new JsonDic<JDpetBase>();
    public List<JDpetBase> m_petBase_list = new List<JDpetBase>();
    public JsonDic<JDpetRank> m_petRank_dic = new JsonDic<JDpetRank>();
    public List<JDpetRank> m_petRank_list = new List<JDpetRank>();
    public JsonDic<JDraid> m_raid_dic = new JsonDic<JDraid>();
    public List<JDraid> m_raid_list = new List<JDraid>();
    public JsonDic<JDrandAttr> m_randAttr_dic = new JsonDic<JDrandAttr>();
    public List<JDRaytheonTest> m_RaytheonTest_list = new List<JDRaytheonTest>();
    public JsonDic<JDrecord> m_record_dic = new JsonDic<JDrecord>();
    public List<JDrewardCLogin> m_rewardCLogin_list = new List<JDrewardCLogin>();
    public List<JDrewardFPay> m_rewardFPay_list = new List<JDrewardFPay>();
    public List<JDrewardFund> m_rewardFund_list = new List<JDrewardFund>();
    public List<JDrewardOnline> m_rewardOnline_list = new List<JDrewardOnline>();
    public JsonDic<JDrewardTable> m_rewardTable_dic = new JsonDic<JDrewardTable>();
    public List<JDrewardTable> m_rewardTable_list = new List<JDrewardTable>();
    public JsonDic<JDrewardVipExp> m_rewardVipExp_dic = new JsonDic<JDrewardVipExp>();
    public List<JDrewardVipExp> m_rewardVipExp_list = new List<JDrewardVipExp>();
    public JsonDic<JDRoomType> m_RoomType_dic = new JsonDic<JDRoomType>();
    public List<JDRoomType> m_RoomType_list = new List<JDRoomType>();
    public JsonDic<JDruneAttr> m_runeAttr_dic = new JsonDic<JDruneAttr>();
    public List<JDruneAttr> m_runeAttr_list = new List<JDruneAttr>();
    public JsonDic<JDruneList> m_runeList_dic = new JsonDic<JDruneList>();
    public JsonDic<JDruneOpen> m_runeOpen_dic = new JsonDic<JDruneOpen>();
    public List<JDruneOpen> m_runeOpen_list = new List<JDruneOpen>();
    public JsonDic<JDruneRandAttr> m_runeRandAttr_dic = new JsonDic<JDruneRandAttr>();
    public JsonDic<JDruneRankUp> m_runeRankUp_dic = new JsonDic<JDruneRankUp>();
    public List<JDruneRankUp> m_runeRankUp_list = new List<JDruneRankUp>();
    public JsonDic<JDruneSell> m_runeSell_dic = new JsonDic<JDruneSell>();
    /// <summary>
    /// This field reads the table se, which is separate from NSkillEffectSe because names are
    /// matched whole.
    /// </summary>
    public List<JDse> m_se_list = new List<JDse>();
    public JsonDic<JDsoul> m_soul_dic = new JsonDic<JDsoul>();
    public List<JDsoul> m_soul_list = new List<JDsoul>();
    public JsonDic<JDsoulAttrEffect> m_soulAttrEffect_dic = new JsonDic<JDsoulAttrEffect>();
    public JsonDic<JDsoulSet> m_soulSet_dic = new JsonDic<JDsoulSet>();
    public List<JDsoulSet> m_soulSet_list = new List<JDsoulSet>();
    public JsonDic<JDSpinWin> m_SpinWin_dic = new JsonDic<JDSpinWin>();
    public List<JDSpinWin> m_SpinWin_list = new List<JDSpinWin>();
    public List<JDSpinWinCost> m_SpinWinCost_list = new List<JDSpinWinCost>();
    /// <summary>
    /// stage has both fields and no Pre method, so neither one is reordered by id.
    /// </summary>
    public JsonDic<JDstage> m_stage_dic = new JsonDic<JDstage>();
    public List<JDstage> m_stage_list = new List<JDstage>();
    public JsonDic<JDstageLots> m_stageLots_dic = new JsonDic<JDstageLots>();
    public List<JDstageReset> m_stageReset_list = new List<JDstageReset>();
    public JsonDic<JDstory> m_story_dic = new JsonDic<JDstory>();
    public List<JDstory> m_story_list = new List<JDstory>();
    public JsonDic<JDstoryWish> m_storyWish_dic = new JsonDic<JDstoryWish>();
    public List<JDstoryWish> m_storyWish_list = new List<JDstoryWish>();
    public JsonDic<JDSuitShow> m_SuitShow_dic = new JsonDic<JDSuitShow>();
    public JsonDic<JDSysError> m_SysError_dic = new JsonDic<JDSysError>();
    public JsonDic<JDSystemOpen> m_SystemOpen_dic = new JsonDic<JDSystemOpen>();
    public List<JDSystemOpen> m_SystemOpen_list = new List<JDSystemOpen>();
    public JsonDic<JDSystemOpenmsg> m_SystemOpenmsg_dic = new JsonDic<JDSystemOpenmsg>();
    public JsonDic<JDtask> m_task_dic = new JsonDic<JDtask>();
    public JsonDic<JDtaskGroup> m_taskGroup_dic = new JsonDic<JDtaskGroup>();
    public List<JDtaskGroup> m_taskGroup_list = new List<JDtaskGroup>();
    public List<JDTipsLoading> m_TipsLoading_list = new List<JDTipsLoading>();
    public List<JDUnderRobot> m_UnderRobot_list = new List<JDUnderRobot>();
    public JsonDic<JDUnionPoint> m_UnionPoint_dic = new JsonDic<JDUnionPoint>();
    public List<JDUnionPoint> m_UnionPoint_list = new List<JDUnionPoint>();
    public JsonDic<JDUnionPointAtt> m_UnionPointAtt_dic = new JsonDic<JDUnionPointAtt>();
    public List<JDUnionPointAtt> m_UnionPointAtt_list = new List<JDUnionPointAtt>();
    public JsonDic<JDUnionPointAward> m_UnionPointAward_dic = new JsonDic<JDUnionPointAward>();
    public List<JDUnionPointAward> m_UnionPointAward_list = new List<JDUnionPointAward>();
    public JsonDic<JDvip> m_vip_dic = new JsonDic<JDvip>();
    /// <summary>
    /// vip has both fields, and no Pre method names vip, so both keep the order Fill gave them.
    /// </summary>
    public List<JDvip> m_vip_list = new List<JDvip>();
    public JsonDic<JDweaponType> m_weaponType_dic = new JsonDic<JDweaponType>();
    public JsonDic<JDwingList> m_wingList_dic = new JsonDic<JDwingList>();
    public List<JDwingList> m_wingList_list = new List<JDwingList>();
    public JsonDic<JDwingLv> m_wingLv_dic = new JsonDic<JDwingLv>();
    public JsonDic<JDwtree> m_wtree_dic = new JsonDic<JDwtree>();
    public List<JDwtree> m_wtree_list = new List<JDwtree>();
    public JsonDic<JDwtreeDayBox> m_wtreeDayBox_dic = new JsonDic<JDwtreeDayBox>();
    /// <summary>
    /// The last table field. A new table needs only a public field named m_&lt;table&gt;_list or
    /// m_&lt;table&gt;_dic, plus an X_Pre method if it must be ordered by id.
    /// </summary>
    public List<JDwtreeDayBox> m_wtreeDayBox_list = new List<JDwtreeDayBox>();
}
