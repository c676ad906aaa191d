/*
 * Builds the client's table of request commands: Initialize creates one NetworkCommand per
 * NetworkCmd id and hands it to NetworkHandler.Instance.RegisterCommand. Each command gets a URL
 * template, the name of its response class and flags for blocking, login-server routing and
 * background sending. A static isDone flag lets the whole pass run only once while the static
 * state lives. Three static URL properties store server base addresses and put
 * GameCore.Config.HTTP in front of any value that does not already begin with "http". A private
 * RegisterCommand helper does the same registration job with default flags, and GetDynamicID hands
 * out rising ids from a separate counter that starts at 50000.
 */
using UnityEngine;

namespace NetworkFrame
{
    /// <summary>
    /// Every member is static, so all state here is process-wide and shared by every caller; an
    /// instance of this class would carry nothing of its own.
    /// </summary>
    public class NetworkInitializer
    {
        /// <summary>
        /// Guard for Initialize. It stays false until every registration in that method has run,
        /// and then stays true because nothing in this class resets it. If a registration throws
        /// partway through, the flag is still false, so the next call to Initialize starts again
        /// from the first command and calls RegisterCommand again for ids it already passed.
        /// </summary>
        private static bool isDone = false;

        /// <summary>
        /// Public and not readonly, so any code can change the value at run time after it starts at
        /// 20; nothing in this class writes to it.
        /// </summary>
        public static  int mTimeLimit = 20;	//超时时间，单位秒

        /// <summary>
        /// Backing fields for the three URL properties. They start as string.Empty, so reading a
        /// property before its setter has run gives an empty string, not null.
        /// </summary>
        private static string mLoginUrl = string.Empty;
        private static string mGameUrl = string.Empty;
        private static string mSocketUrl = string.Empty;

        public static string SocketURL
        {
            set
            {
                // The raw value is stored first, and the field is overwritten only on the branch
                // below, so the check always runs on the caller's own string.
                mSocketUrl = value;
                // Any text whose first four letters are "http" passes this test, including
                // something like "httpfoo"; the test does not look for "://" or any other scheme
                // separator.
                if (!mSocketUrl.StartsWith("http"))
                {
                    mSocketUrl = GameCore.Config.HTTP + mSocketUrl;
                }
            }
            // Returns the stored string, with the prefix already added; reading does no work,
            // because the rule ran once at assignment.
            get
            {
                return mSocketUrl;
            }
        }

        /// <summary>
        /// Same rule as SocketURL, applied to its own field: exactly one prefix is added when the
        /// text lacks a leading "http", and the value is not trimmed or checked in any other way.
        /// </summary>
        public static string GameURL
        {
            set
            {
                mGameUrl = value;
                // A value that already starts with "http" is stored unchanged, so assigning a full
                // address keeps it exactly as written.
                if (!mGameUrl.StartsWith("http"))
                {
                    mGameUrl = GameCore.Config.HTTP + mGameUrl;
                }
            }
            get
            {
                return mGameUrl;
            }
        }

        /// <summary>
        /// Third copy of the same normalise-on-write rule. The three setters use separate fields,
        /// so setting one address never changes the other two.
        /// </summary>
        public static string LoginURL
        {
            set
            {
                mLoginUrl = value;
                if (!mLoginUrl.StartsWith("http"))
                {
                    mLoginUrl = GameCore.Config.HTTP + mLoginUrl;
                }
            }
            get
            {
                return mLoginUrl;
            }
        }

        public static int sq = 0x01;

        /// <summary>
        /// Registers the whole command table in one pass. Each entry pairs a NetworkCmd id, cast to
        /// uint, with a URL template, a response class name and flags, and is passed to
        /// NetworkHandler.Instance.RegisterCommand right after it is built, so that singleton must
        /// be reachable when this runs. The inline blocks set only the flags they name and leave
        /// the rest at NetworkCommand's own initial values. The helper calls further down set all
        /// three flags explicitly.
        /// </summary>
        public static  void Initialize()
        {
            // After a successful run this early return makes repeat calls cost almost nothing and
            // stops the table from being registered a second time.
            if (isDone)
            {
                return;
            }

            //登录服务器
            NetworkCommand loginCommand = new NetworkCommand();
            // Templates keep a literal {0} slot, and this method stores them unformatted, so each
            // one must stay a valid template for whatever formats it. No {0}/path entry sets
            // loginServer to true, while every Platform/{0}/path entry below does.
            loginCommand.mId = (uint)NetworkCmd.NC_MSG_LOGIN;
            // This path text is the same as the checkin command's a few entries down; the two ids
            // differ only in the response class they name (AccountMsg here, CheckinMsg there).
            loginCommand.mUrl = "{0}/user/login";
            // mRuntimeClass is a plain string holding a full type name, so the compiler does not
            // check it. Renaming or moving the class without editing this string fails only at run
            // time.
            loginCommand.mRuntimeClass = "NetworkFrame.AccountMsg";
            // isBlock is true on all but seven commands in this method: platform register, reset
            // password, client logs, ping, the server role list, the non-blocking arena data entry
            // and the chat list.
            loginCommand.isBlock = true;
            // The key is read back from the object's own mId, so the registration key and the
            // stored id cannot disagree.
            NetworkHandler.Instance.RegisterCommand(loginCommand.mId, loginCommand);

            //创建账户
            NetworkCommand registerCommand = new NetworkCommand();
            // The path here is /test/register; /user/register belongs to NC_MSG_CREATE further
            // down, which names CreateMsg instead of RegisterMsg.
            registerCommand.mId = (uint)NetworkCmd.NC_MSG_REGISTER;
            registerCommand.mUrl = "{0}/test/register";
            registerCommand.mRuntimeClass = "NetworkFrame.RegisterMsg";
            registerCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(registerCommand.mId, registerCommand);

            //账户签到
            NetworkCommand chexkinCommand = new NetworkCommand();
            // Uses the same {0}/user/login template as the login entry above but names CheckinMsg.
            // The id a caller picks, not the path, decides which class name goes with the request.
            chexkinCommand.mId = (uint)NetworkCmd.NC_MSG_CHECKIN;
            chexkinCommand.mUrl = "{0}/user/login";
            chexkinCommand.mRuntimeClass = "NetworkFrame.CheckinMsg";
            chexkinCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(chexkinCommand.mId, chexkinCommand);

            //创建角色
            NetworkCommand createRoleCommand = new NetworkCommand();
            // Takes the {0}/user/register path that the account-register entry above does not use;
            // keep each id paired with its own path when editing either one.
            createRoleCommand.mId = (uint)NetworkCmd.NC_MSG_CREATE;
            createRoleCommand.mUrl = "{0}/user/register";
            createRoleCommand.mRuntimeClass = "NetworkFrame.CreateMsg";
            createRoleCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(createRoleCommand.mId, createRoleCommand);

            // Blocking request on /user/order that names UserOrderMsg. Despite the variable name,
            // it is separate from the /user/record entry registered later under
            // NC_MSG_USER_RECORDS.
            NetworkCommand recordCommand = new NetworkCommand();
            recordCommand.mId = (uint)NetworkCmd.NC_MSG_USER_ORDER;
            recordCommand.mUrl = "{0}/user/order";
            recordCommand.mRuntimeClass = "NetworkFrame.UserOrderMsg";
            recordCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(recordCommand.mId, recordCommand);

            //设置
            NetworkCommand configCommand = new NetworkCommand();
            // NetMsg is the response class named by a large share of the entries in this table,
            // usually where no specialised reply type is given.
            configCommand.mId = (uint)NetworkCmd.NC_MSG_USER_SET;
            configCommand.mUrl = "{0}/user/setting";
            configCommand.mRuntimeClass = "NetworkFrame.NetMsg";
            configCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(configCommand.mId, configCommand);

            //调试
            NetworkCommand testCommand = new NetworkCommand();
            // Registered whenever Initialize runs, with no build or flag check, and reuses
            // CheckinMsg as its response class.
            testCommand.mId = (uint)NetworkCmd.NC_MSG_USER_TEST;
            testCommand.mUrl = "{0}/user/test";
            testCommand.mRuntimeClass = "NetworkFrame.CheckinMsg";
            testCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(testCommand.mId, testCommand);

            //服务器认证
            NetworkCommand tokenCommand = new NetworkCommand();
            // First of ten Platform/{0}/... templates. Each of them sets loginServer to true, and
            // no {0}/... entry in this method does.
            tokenCommand.mId = (uint)NetworkCmd.NC_MSG_PLATFROM_LOGIN;
            tokenCommand.mUrl = "Platform/{0}/token";
            tokenCommand.mRuntimeClass = "NetworkFrame.ServerToken";
            tokenCommand.isBlock = true;
            tokenCommand.loginServer = true;
            NetworkHandler.Instance.RegisterCommand(tokenCommand.mId, tokenCommand);

            //平台注册服务器
            NetworkCommand pregisterCommand = new NetworkCommand();
            // Non-blocking even though loginServer is true. The reset-password entry right below
            // uses the same pairing of isBlock false with loginServer true.
            pregisterCommand.mId = (uint)NetworkCmd.NC_MSG_PLATFROM_REGISTER;
            pregisterCommand.mUrl = "Platform/{0}/register";
            pregisterCommand.mRuntimeClass = "NetworkFrame.NetMsg";
            pregisterCommand.isBlock = false;
            pregisterCommand.loginServer = true;
            NetworkHandler.Instance.RegisterCommand(pregisterCommand.mId, pregisterCommand);


            //忘记密码找回
            NetworkCommand resetpassCommand = new NetworkCommand();
            // Same pattern as the entry above: a Platform template, loginServer true and isBlock
            // false, with NetMsg as the class name.
            resetpassCommand.mId = (uint)NetworkCmd.NC_MSG_PLATFROM_CHANGE_PASSWORD;
            resetpassCommand.mUrl = "Platform/{0}/resetPass";
            resetpassCommand.mRuntimeClass = "NetworkFrame.NetMsg";
            resetpassCommand.isBlock = false;
            resetpassCommand.loginServer = true;
            NetworkHandler.Instance.RegisterCommand(resetpassCommand.mId, resetpassCommand);

            //客户端日志
            NetworkCommand logCommand = new NetworkCommand();
            // One of three entries with isBackGround set to true, along with ping and the chat
            // list. All three also set isBlock false, so no command in this table is both blocking
            // and background.
            logCommand.mId = (uint)NetworkCmd.NC_MSG_SYNC_LOG;
            logCommand.mUrl = "{0}/logs/client";
            logCommand.mRuntimeClass = "NetworkFrame.NetMsg";
            logCommand.isBlock = false;
            logCommand.isBackGround = true;
            NetworkHandler.Instance.RegisterCommand(logCommand.mId, logCommand);

            //ping
            NetworkCommand pingCommand = new NetworkCommand();
            // Background, non-blocking request on /game/ping that names the generic NetMsg class.
            pingCommand.mId = (uint)NetworkCmd.NC_MSG_PING;
            pingCommand.mUrl = "{0}/game/ping";
            pingCommand.mRuntimeClass = "NetworkFrame.NetMsg";
            pingCommand.isBlock = false;
            pingCommand.isBackGround = true;
            NetworkHandler.Instance.RegisterCommand(pingCommand.mId, pingCommand);

            //服务器
            NetworkCommand serverCommand = new NetworkCommand();
            // Platform route that names ServerMsg; blocking and with loginServer true, the same as
            // the last-server entry that follows.
            serverCommand.mId = (uint)NetworkCmd.NC_MSG_SERVER_LIST;
            serverCommand.mUrl = "Platform/{0}/server";
            serverCommand.mRuntimeClass = "NetworkFrame.ServerMsg";
            serverCommand.isBlock = true;
            serverCommand.loginServer = true;
            NetworkHandler.Instance.RegisterCommand(serverCommand.mId, serverCommand);

            // Paired with the entry above: the same Platform template shape and flags, differing
            // only in the path segment ulogs and the class LastServerMsg.
            NetworkCommand lastServerCommand = new NetworkCommand();
            lastServerCommand.mId = (uint)NetworkCmd.NC_MSG_LAST_SERVER;
            lastServerCommand.mUrl = "Platform/{0}/ulogs";
            lastServerCommand.mRuntimeClass = "NetworkFrame.LastServerMsg";
            lastServerCommand.isBlock = true;
            lastServerCommand.loginServer = true;
            NetworkHandler.Instance.RegisterCommand(lastServerCommand.mId, lastServerCommand);

            //服务器角色列表
            NetworkCommand serverListCommand = new NetworkCommand();
            // Sets both isBlock and loginServer to false explicitly. Among the {0}/user/...
            // entries in this method, it is the only one that is not blocking.
            serverListCommand.mId = (uint)NetworkCmd.NC_MSG_SERVER_ROLE_LIST;
            serverListCommand.mUrl = "{0}/user/role";
            serverListCommand.mRuntimeClass = "NetworkFrame.ServerListMsg";
            serverListCommand.isBlock = false;
            serverListCommand.loginServer = false;
            NetworkHandler.Instance.RegisterCommand(serverListCommand.mId, serverListCommand);

            //引导
            NetworkCommand guideCommand = new NetworkCommand();
            // Blocking request on /user/guide with NetMsg; it sets no loginServer or background
            // flag.
            guideCommand.mId = (uint)NetworkCmd.NC_MSG_GUIDE;
            guideCommand.mUrl = "{0}/user/guide";
            guideCommand.mRuntimeClass = "NetworkFrame.NetMsg";
            guideCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(guideCommand.mId, guideCommand);

            //公告
            NetworkCommand announceCommand = new NetworkCommand();
            // Platform route that names AnnounceData, blocking and with loginServer true like the
            // other Platform entries.
            announceCommand.mId = (uint)NetworkCmd.NC_MSG_NEWS;
            announceCommand.mUrl = "Platform/{0}/news";
            announceCommand.mRuntimeClass = "NetworkFrame.AnnounceData";
            announceCommand.isBlock = true;
            announceCommand.loginServer = true;
            NetworkHandler.Instance.RegisterCommand(announceCommand.mId, announceCommand);

            //删除角色
            NetworkCommand destroyCommand = new NetworkCommand();
            // Blocking request on /user/destroy whose class name is StringMsg; StringMsg is also
            // used by several market, skill and rune entries below.
            destroyCommand.mId = (uint)NetworkCmd.NC_MSG_SERVER_ROLE_DEL;
            destroyCommand.mUrl = "{0}/user/destroy";
            destroyCommand.mRuntimeClass = "NetworkFrame.StringMsg";
            destroyCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(destroyCommand.mId, destroyCommand);

            // Blocking request on /game/online that names SimpleUserList.
            NetworkCommand gameOnlineCommand = new NetworkCommand();
            gameOnlineCommand.mId = (uint)NetworkCmd.NC_MSG_ONLINE_LIST;
            gameOnlineCommand.mUrl = "{0}/game/online";
            gameOnlineCommand.mRuntimeClass = "NetworkFrame.SimpleUserList";
            gameOnlineCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(gameOnlineCommand.mId, gameOnlineCommand);

            // Platform route whose path segment MCtrl is kept exactly as written; the reply class
            // named is SwitchMsgData.
            NetworkCommand mCtrlCommand = new NetworkCommand();
            mCtrlCommand.mId = (uint)NetworkCmd.NC_MSG_SWITCH;
            mCtrlCommand.mUrl = "Platform/{0}/MCtrl";
            mCtrlCommand.mRuntimeClass = "NetworkFrame.SwitchMsgData";
            mCtrlCommand.isBlock = true;
            mCtrlCommand.loginServer = true;
            NetworkHandler.Instance.RegisterCommand(mCtrlCommand.mId, mCtrlCommand);
            //购买
            NetworkCommand shopCommand = new NetworkCommand();
            // {0}/shop/buy is also the template of NC_MSG_MARKET_GIFT further down. Both name
            // NetMsg and are blocking, so the two commands differ only in mId.
            shopCommand.mId = (uint)NetworkCmd.NC_MSG_BUY_GIFTPACK;
            shopCommand.mUrl = "{0}/shop/buy";
            shopCommand.mRuntimeClass = "NetworkFrame.NetMsg";
            shopCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(shopCommand.mId, shopCommand);

            //市场列表
            NetworkCommand marketList = new NetworkCommand();
            // TwoDimIntMsg is also named by the market refresh entry and by the {0}/data/attr
            // entry under NC_MSG_GET_ATTRIBUTES.
            marketList.mId = (uint)NetworkCmd.NC_MSG_SHOPLIST;
            marketList.mUrl = "{0}/market/list";
            marketList.mRuntimeClass = "NetworkFrame.TwoDimIntMsg";
            marketList.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(marketList.mId, marketList);

            //市场购买
            NetworkCommand marketBuy = new NetworkCommand();
            // Blocking request on /market/buy that names IntMsg.
            marketBuy.mId = (uint)NetworkCmd.NC_MSG_BUY_SHOPITEM;
            marketBuy.mUrl = "{0}/market/buy";
            marketBuy.mRuntimeClass = "NetworkFrame.IntMsg";
            marketBuy.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(marketBuy.mId, marketBuy);

            //市场刷新
            NetworkCommand marketRef = new NetworkCommand();
            // Same reply class as the market list entry above, on the /market/ref path.
            marketRef.mId = (uint)NetworkCmd.NC_MSG_SHOP_REFRESH;
            marketRef.mUrl = "{0}/market/ref";
            marketRef.mRuntimeClass = "NetworkFrame.TwoDimIntMsg";
            marketRef.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(marketRef.mId, marketRef);

            //兑换码
            NetworkCommand marketExchange = new NetworkCommand();
            // Blocking request on /market/exchange with StringMsg. It is separate from the
            // /reward/code entry registered later, which names NetMsg.
            marketExchange.mId = (uint)NetworkCmd.NC_MSG_BUY_STATICSHOPITEM;
            marketExchange.mUrl = "{0}/market/exchange";
            marketExchange.mRuntimeClass = "NetworkFrame.StringMsg";
            marketExchange.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(marketExchange.mId, marketExchange);

            //商店竞技场
            NetworkCommand marketArena = new NetworkCommand();
            // Blocking request on /market/arena that names StringMsg.
            marketArena.mId = (uint)NetworkCmd.NC_MSG_BUY_ARENASHOP;
            marketArena.mUrl = "{0}/market/arena";
            marketArena.mRuntimeClass = "NetworkFrame.StringMsg";
            marketArena.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(marketArena.mId, marketArena);

            //出售
            NetworkCommand itemSell = new NetworkCommand();
            // Blocking request on /item/sell with the generic NetMsg class.
            itemSell.mId = (uint)NetworkCmd.NC_MSG_SELL_ITEM;
            itemSell.mUrl = "{0}/item/sell";
            itemSell.mRuntimeClass = "NetworkFrame.NetMsg";
            itemSell.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(itemSell.mId, itemSell);

            NetworkCommand itemUse = new NetworkCommand();
            // Blocking request on /item/use with NetMsg, registered right after the sell entry.
            itemUse.mId = (uint)NetworkCmd.NC_MSG_USE_ITEM;
            itemUse.mUrl = "{0}/item/use";
            itemUse.mRuntimeClass = "NetworkFrame.NetMsg";
            itemUse.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(itemUse.mId, itemUse);

            //天赋
            NetworkCommand talentSelect = new NetworkCommand();
            // Blocking request on /talent/select; TalentMsg is named only here in this table.
            talentSelect.mId = (uint)NetworkCmd.NC_MSG_ACTIVE_TALENT;
            talentSelect.mUrl = "{0}/talent/select";
            talentSelect.mRuntimeClass = "NetworkFrame.TalentMsg";
            talentSelect.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(talentSelect.mId, talentSelect);

            //重置筛子
            NetworkCommand talentReset = new NetworkCommand();
            // Blocking request on /talent/reset with NetMsg.
            talentReset.mId = (uint)NetworkCmd.NC_MSG_RESET_TALENT;
            talentReset.mUrl = "{0}/talent/reset";
            talentReset.mRuntimeClass = "NetworkFrame.NetMsg";
            talentReset.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(talentReset.mId, talentReset);

            // Blocking request on /talent/start with NetMsg; the result step below is a separate
            // id with its own class.
            NetworkCommand talentStart = new NetworkCommand();
            talentStart.mId = (uint)NetworkCmd.NC_MSG_TALENT_CHALLENGE;
            talentStart.mUrl = "{0}/talent/start";
            talentStart.mRuntimeClass = "NetworkFrame.NetMsg";
            talentStart.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(talentStart.mId, talentStart);

            //结果处理
            NetworkCommand talentResult = new NetworkCommand();
            // Blocking request on /talent/result that names IntListMsg, which the title, skill,
            // pet and head-frame entries also use.
            talentResult.mId = (uint)NetworkCmd.NC_MSG_TALENT_RESULT;
            talentResult.mUrl = "{0}/talent/result";
            talentResult.mRuntimeClass = "NetworkFrame.IntListMsg";
            talentResult.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(talentResult.mId, talentResult);

            //野心抖动信息获取
            NetworkCommand ambitZhufu = new NetworkCommand();
            // AmbitMsg is named here and by the ambit result entry; the start entry between them
            // names NetMsg.
            ambitZhufu.mId = (uint)NetworkCmd.NC_MSG_AMBIT_BLESSING;
            ambitZhufu.mUrl = "{0}/ambit/zhufu";
            ambitZhufu.mRuntimeClass = "NetworkFrame.AmbitMsg";
            ambitZhufu.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(ambitZhufu.mId, ambitZhufu);

            //野心抖动开始
            NetworkCommand ambitStart = new NetworkCommand();
            // Blocking request on /ambit/start with NetMsg.
            ambitStart.mId = (uint)NetworkCmd.NC_MSG_AMBIT_START;
            ambitStart.mUrl = "{0}/ambit/start";
            ambitStart.mRuntimeClass = "NetworkFrame.NetMsg";
            ambitStart.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(ambitStart.mId, ambitStart);

            //野心抖动提交
            NetworkCommand ambitResult = new NetworkCommand();
            // Same class as the /ambit/zhufu entry above, on the /ambit/result path.
            ambitResult.mId = (uint)NetworkCmd.NC_MSG_AMBIT_RESULT;
            ambitResult.mUrl = "{0}/ambit/result";
            ambitResult.mRuntimeClass = "NetworkFrame.AmbitMsg";
            ambitResult.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(ambitResult.mId, ambitResult);

            //称号装备
            NetworkCommand titleSelect = new NetworkCommand();
            // Blocking request on /title/select that names IntListMsg.
            titleSelect.mId = (uint)NetworkCmd.NC_MSG_TITLE_ACTIVE;
            titleSelect.mUrl = "{0}/title/select";
            titleSelect.mRuntimeClass = "NetworkFrame.IntListMsg";
            titleSelect.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(titleSelect.mId, titleSelect);

            //元素升级
            NetworkCommand elementLevel = new NetworkCommand();
            // Blocking request on /element/level that names IntMsg.
            elementLevel.mId = (uint)NetworkCmd.NC_MSG_ELEMENT_ADD;
            elementLevel.mUrl = "{0}/element/level";
            elementLevel.mRuntimeClass = "NetworkFrame.IntMsg";
            elementLevel.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(elementLevel.mId, elementLevel);

            //技能装配
            NetworkCommand skillSelect = new NetworkCommand();
            // Blocking request on /skill/select that names IntListMsg.
            skillSelect.mId = (uint)NetworkCmd.NC_MSG_SKILL_ACTIVE;
            skillSelect.mUrl = "{0}/skill/select";
            skillSelect.mRuntimeClass = "NetworkFrame.IntListMsg";
            skillSelect.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(skillSelect.mId, skillSelect);

            //技能升级
            NetworkCommand skillLevel = new NetworkCommand();
            // LongMsg is named only by this entry in the table.
            skillLevel.mId = (uint)NetworkCmd.NC_MSG_SKILL_LEVELUP;
            skillLevel.mUrl = "{0}/skill/level";
            skillLevel.mRuntimeClass = "NetworkFrame.LongMsg";
            skillLevel.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(skillLevel.mId, skillLevel);

            //技能重置
            NetworkCommand skillReset = new NetworkCommand();
            // Blocking request on /skill/reset with NetMsg.
            skillReset.mId = (uint)NetworkCmd.NC_MSG_SKILL_RESET;
            skillReset.mUrl = "{0}/skill/reset";
            skillReset.mRuntimeClass = "NetworkFrame.NetMsg";
            skillReset.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(skillReset.mId, skillReset);

            //符文合成
            NetworkCommand fuwenMake = new NetworkCommand();
            // Blocking request on /skill/fuwen that names StringMsg.
            fuwenMake.mId = (uint)NetworkCmd.NC_MSG_SKILL_RUNE;
            fuwenMake.mUrl = "{0}/skill/fuwen";
            fuwenMake.mRuntimeClass = "NetworkFrame.StringMsg";
            fuwenMake.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(fuwenMake.mId, fuwenMake);

            //技能数据
            NetworkCommand skillData = new NetworkCommand();
            // Fourth use of CheckinMsg, after the checkin and test entries; the world-tree
            // first-kill entry near the end uses it too.
            skillData.mId = (uint)NetworkCmd.NC_MSG_SKILL_DATA;
            skillData.mUrl = "{0}/skill/data";
            skillData.mRuntimeClass = "NetworkFrame.CheckinMsg";
            skillData.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(skillData.mId, skillData);

            //属性升级
            NetworkCommand attrLevel = new NetworkCommand();
            // {0}/data/attr also serves NC_MSG_DATA_ATTR further down, which names AttrQueryMsg;
            // here the class is TwoDimIntMsg. Which id a caller sends decides which class name
            // comes with the request.
            attrLevel.mId = (uint)NetworkCmd.NC_MSG_GET_ATTRIBUTES;
            attrLevel.mUrl = "{0}/data/attr";
            attrLevel.mRuntimeClass = "NetworkFrame.TwoDimIntMsg";
            attrLevel.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(attrLevel.mId, attrLevel);

            //新属性
            NetworkCommand newAttrLevel = new NetworkCommand();
            // Blocking request on /data/base that names BasePlayerInfo.
            newAttrLevel.mId = (uint)NetworkCmd.NC_MSG_GET_USER_DATA;
            newAttrLevel.mUrl = "{0}/data/base";
            newAttrLevel.mRuntimeClass = "NetworkFrame.BasePlayerInfo";
            newAttrLevel.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(newAttrLevel.mId, newAttrLevel);

            //历练轮转数据上报
            NetworkCommand recordSaveCommand = new NetworkCommand();
            // Blocking request on /user/record that names UserRecordMsg.
            recordSaveCommand.mId = (uint)NetworkCmd.NC_MSG_USER_RECORDS;
            recordSaveCommand.mUrl = "{0}/user/record";
            recordSaveCommand.mRuntimeClass = "NetworkFrame.UserRecordMsg";
            recordSaveCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(recordSaveCommand.mId, recordSaveCommand);

            //账户失效
            RegisterCommand(NetworkCmd.NC_MSG_USER_EXPIRE, "{0}/user/expire", "NetworkFrame.IntMsg");


            //邮件列表
            NetworkCommand mailRowsCommand = new NetworkCommand();
            // Blocking request on /mail/rows that names MailMsg.
            mailRowsCommand.mId = (uint)NetworkCmd.NC_MSG_MAIL_LIST;
            mailRowsCommand.mUrl = "{0}/mail/rows";
            mailRowsCommand.mRuntimeClass = "NetworkFrame.MailMsg";
            mailRowsCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(mailRowsCommand.mId, mailRowsCommand);

            //邮件
            NetworkCommand mailInfoCommand = new NetworkCommand();
            // Blocking request on /mail/info that names MailInfoMsg.
            mailInfoCommand.mId = (uint)NetworkCmd.NC_MSG_MAIL_INFO;
            mailInfoCommand.mUrl = "{0}/mail/info";
            mailInfoCommand.mRuntimeClass = "NetworkFrame.MailInfoMsg";
            mailInfoCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(mailInfoCommand.mId, mailInfoCommand);

            //邮件
            NetworkCommand mailAttrCommand = new NetworkCommand();
            // Blocking request on /mail/attr that names AttachmentClaimMsg.
            mailAttrCommand.mId = (uint)NetworkCmd.NC_MSG_GET_ATTACHMENT;
            mailAttrCommand.mUrl = "{0}/mail/attr";
            mailAttrCommand.mRuntimeClass = "NetworkFrame.AttachmentClaimMsg";
            mailAttrCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(mailAttrCommand.mId, mailAttrCommand);

            //快速领取
            NetworkCommand mailFastCommand = new NetworkCommand();
            // StringListMsg is named only here in this table.
            mailFastCommand.mId = (uint)NetworkCmd.NC_MSG_MAIL_GET_ALL;
            mailFastCommand.mUrl = "{0}/mail/fast";
            mailFastCommand.mRuntimeClass = "NetworkFrame.StringListMsg";
            mailFastCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(mailFastCommand.mId, mailFastCommand);

            NetworkCommand mailClearCommand = new NetworkCommand();
            // Blocking request on /mail/clear with NetMsg.
            mailClearCommand.mId = (uint)NetworkCmd.NC_MSG_MAIL_DELETE;
            mailClearCommand.mUrl = "{0}/mail/clear";
            mailClearCommand.mRuntimeClass = "NetworkFrame.NetMsg";
            mailClearCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(mailClearCommand.mId, mailClearCommand);

            //获取副本数据
            NetworkCommand stageInfoCommand = new NetworkCommand();
            // Blocking request on /stage/info that names RiskMsgGetInfo.
            stageInfoCommand.mId = (uint)NetworkCmd.NC_MSG_RISK_STAGE_INFO;
            stageInfoCommand.mUrl = "{0}/stage/info";
            stageInfoCommand.mRuntimeClass = "NetworkFrame.RiskMsgGetInfo";
            stageInfoCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(stageInfoCommand.mId, stageInfoCommand);

            //提交通关结果
            NetworkCommand stageResultCommand = new NetworkCommand();
            // RiskMsgFinish is also the class of the /event/result entry further down.
            stageResultCommand.mId = (uint)NetworkCmd.NC_MSG_RISK_STAGE_FINISH;
            stageResultCommand.mUrl = "{0}/stage/result";
            stageResultCommand.mRuntimeClass = "NetworkFrame.RiskMsgFinish";
            stageResultCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(stageResultCommand.mId, stageResultCommand);

            //获取通关奖励
            NetworkCommand stageAwardCommand = new NetworkCommand();
            // Blocking request on /stage/award with NetMsg.
            stageAwardCommand.mId = (uint)NetworkCmd.NC_MSG_RISK_STAGE_AWARD;
            stageAwardCommand.mUrl = "{0}/stage/award";
            stageAwardCommand.mRuntimeClass = "NetworkFrame.NetMsg";
            stageAwardCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(stageAwardCommand.mId, stageAwardCommand);

            //提交快速扫荡
            NetworkCommand stageFastCommand = new NetworkCommand();
            // Blocking request on /stage/fast that names RiskMsgStageFast.
            stageFastCommand.mId = (uint)NetworkCmd.NC_MSG_RISK_STAGE_FAST;
            stageFastCommand.mUrl = "{0}/stage/fast";
            stageFastCommand.mRuntimeClass = "NetworkFrame.RiskMsgStageFast";
            stageFastCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(stageFastCommand.mId, stageFastCommand);

            //提交开始挑战
            NetworkCommand stageStartCommand = new NetworkCommand();
            // Blocking request on /stage/start; the class string RiskMsgChanllenge must match the
            // type name exactly as spelled.
            stageStartCommand.mId = (uint)NetworkCmd.NC_MSG_RISK_STAGE_CHALLENGE;
            stageStartCommand.mUrl = "{0}/stage/start";
            stageStartCommand.mRuntimeClass = "NetworkFrame.RiskMsgChanllenge";
            stageStartCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(stageStartCommand.mId, stageStartCommand);

            //副本重置
            NetworkCommand stageReset = new NetworkCommand();
            // Blocking request on /stage/reset with NetMsg.
            stageReset.mId = (uint)NetworkCmd.NC_MSG_RISK_STAGE_RESET;
            stageReset.mUrl = "{0}/stage/reset";
            stageReset.mRuntimeClass = "NetworkFrame.NetMsg";
            stageReset.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(stageReset.mId, stageReset);

            //宝箱抽签
            NetworkCommand stageLots = new NetworkCommand();
            // The class string here is NetworkFrame.News; it must name an existing type, because
            // nothing checks the string when it is compiled.
            stageLots.mId = (uint)NetworkCmd.NC_MSG_RISK_ROLL;
            stageLots.mUrl = "{0}/stage/lots";
            stageLots.mRuntimeClass = "NetworkFrame.News";
            stageLots.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(stageLots.mId, stageLots);

            //祷告接口
            NetworkCommand wish = new NetworkCommand();
            // Blocking request on /story/wish with NetMsg.
            wish.mId = (uint)NetworkCmd.NC_MSG_STORY_WISH;
            wish.mUrl = "{0}/story/wish";
            wish.mRuntimeClass = "NetworkFrame.NetMsg";
            wish.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(wish.mId, wish);

            //请求属性
            NetworkCommand attrQueryCommand = new NetworkCommand();
            // Shares {0}/data/attr with NC_MSG_GET_ATTRIBUTES above but names AttrQueryMsg; the
            // club task start entry near the end names the same class.
            attrQueryCommand.mId = (uint)NetworkCmd.NC_MSG_DATA_ATTR;
            attrQueryCommand.mUrl = "{0}/data/attr";
            attrQueryCommand.mRuntimeClass = "NetworkFrame.AttrQueryMsg";
            attrQueryCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(attrQueryCommand.mId, attrQueryCommand);

            //玩家排行榜
            NetworkCommand challengersCommand = new NetworkCommand();
            // ChallengersMsg is reused by the club ranking entry below and by the ladder player
            // entry.
            challengersCommand.mId = (uint)NetworkCmd.NC_MSG_DATA_RANK;
            challengersCommand.mUrl = "{0}/data/sort";
            challengersCommand.mRuntimeClass = "NetworkFrame.ChallengersMsg";
            challengersCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(challengersCommand.mId, challengersCommand);

            //公会排行榜
            NetworkCommand challengClubCommand = new NetworkCommand();
            // Path segment clubapSort is kept as written; the class name matches the player
            // ranking entry above.
            challengClubCommand.mId = (uint)NetworkCmd.NC_MSG_DATA_UNION_RANK;
            challengClubCommand.mUrl = "{0}/data/clubapSort";
            challengClubCommand.mRuntimeClass = "NetworkFrame.ChallengersMsg";
            challengClubCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(challengClubCommand.mId, challengClubCommand);

            // Blocking request on /friend/rows that names FriendListMsg, which is a different
            // class from the FriendListData named by the user-data entry below.
            NetworkCommand friendRowsCommand = new NetworkCommand();
            friendRowsCommand.mId = (uint)NetworkCmd.NC_MSG_GET_FRIEND_LIST;
            friendRowsCommand.mUrl = "{0}/friend/rows";
            friendRowsCommand.mRuntimeClass = "NetworkFrame.FriendListMsg";
            friendRowsCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(friendRowsCommand.mId, friendRowsCommand);

            //好友推荐
            NetworkCommand friendCommand = new NetworkCommand();
            // Blocking request on /friend/recommend that names RecommendListMsg.
            friendCommand.mId = (uint)NetworkCmd.NC_MSG_GET_RECOMMEND_LIST;
            friendCommand.mUrl = "{0}/friend/recommend";
            friendCommand.mRuntimeClass = "NetworkFrame.RecommendListMsg";
            friendCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(friendCommand.mId, friendCommand);

            // 查找好友
            NetworkCommand searchFriendCommand = new NetworkCommand();
            // Although grouped with the friend entries, this one posts to {0}/user/search, not a
            // /friend/ path.
            searchFriendCommand.mId = (uint)NetworkCmd.NC_MSG_SEARCH_FRIEND_BY_NAME;
            searchFriendCommand.mUrl = "{0}/user/search";
            searchFriendCommand.mRuntimeClass = "NetworkFrame.SearchFriendMsg";
            searchFriendCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(searchFriendCommand.mId, searchFriendCommand);

            //增加 请求加入好友
            NetworkCommand applyCommand = new NetworkCommand();
            // FriendSumbitApplyRep, spelled as written, is named here and by the apply-handle
            // entry right below.
            applyCommand.mId = (uint)NetworkCmd.NC_MSG_APLLY_BY_ID;
            applyCommand.mUrl = "{0}/friend/applyByUid";
            applyCommand.mRuntimeClass = "NetworkFrame.FriendSumbitApplyRep";
            applyCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(applyCommand.mId, applyCommand);

            //回复申请信息
            NetworkCommand applyHandleCommand = new NetworkCommand();
            // Same class string as the apply entry above, on the /friend/applyHandle path.
            applyHandleCommand.mId = (uint)NetworkCmd.NC_MSG_FRIEND_APPLY_HANDLE;
            applyHandleCommand.mUrl = "{0}/friend/applyHandle";
            applyHandleCommand.mRuntimeClass = "NetworkFrame.FriendSumbitApplyRep";
            applyHandleCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(applyHandleCommand.mId, applyHandleCommand);


            //删除好友
            NetworkCommand delFriendCommand = new NetworkCommand();
            // Blocking request on /friend/del with NetMsg.
            delFriendCommand.mId = (uint)NetworkCmd.NC_MSG_FRIEND_DEL;
            delFriendCommand.mUrl = "{0}/friend/del";
            delFriendCommand.mRuntimeClass = "NetworkFrame.NetMsg";
            delFriendCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(delFriendCommand.mId, delFriendCommand);

            //获取用户信息
            NetworkCommand friendDataCommand = new NetworkCommand();
            // Blocking request on /game/userData that names FriendListData.
            friendDataCommand.mId = (uint)NetworkCmd.NC_MSG_USER_DATA;
            friendDataCommand.mUrl = "{0}/game/userData";
            friendDataCommand.mRuntimeClass = "NetworkFrame.FriendListData";
            friendDataCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(friendDataCommand.mId, friendDataCommand);

            // 团队副本消息
            //邀请
            NetworkCommand raidInviteCommand = new NetworkCommand();
            // Blocking request on /raid/invite with NetMsg.
            raidInviteCommand.mId = (uint)NetworkCmd.NC_MSG_UNDER_INVIT_FRIEND;
            raidInviteCommand.mUrl = "{0}/raid/invite";
            raidInviteCommand.mRuntimeClass = "NetworkFrame.NetMsg";
            raidInviteCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(raidInviteCommand.mId, raidInviteCommand);

            //提交结果
            NetworkCommand raidUpsetCommand = new NetworkCommand();
            // Blocking request on /raid/upset that names UnderCommitResultRep.
            raidUpsetCommand.mId = (uint)NetworkCmd.NC_MSG_UNDER_COMMIT_RESULT;
            raidUpsetCommand.mUrl = "{0}/raid/upset";
            raidUpsetCommand.mRuntimeClass = "NetworkFrame.UnderCommitResultRep";
            raidUpsetCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(raidUpsetCommand.mId, raidUpsetCommand);


            //地下城数据
            NetworkCommand raidDataCommand = new NetworkCommand();
            // Blocking request on /raid/data that names MsgUnderRootInfo.
            raidDataCommand.mId = (uint)NetworkCmd.NC_MSG_UNDER_INFO;
            raidDataCommand.mUrl = "{0}/raid/data";
            raidDataCommand.mRuntimeClass = "NetworkFrame.MsgUnderRootInfo";
            raidDataCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(raidDataCommand.mId, raidDataCommand);

            //地下城轮转
            NetworkCommand raidSpeedCommand = new NetworkCommand();
            // Blocking request on /raid/speed that names MsgUnderSpeedAward.
            raidSpeedCommand.mId = (uint)NetworkCmd.NC_MSG_UNDER_SPEED_AWARD;
            raidSpeedCommand.mUrl = "{0}/raid/speed";
            raidSpeedCommand.mRuntimeClass = "NetworkFrame.MsgUnderSpeedAward";
            raidSpeedCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(raidSpeedCommand.mId, raidSpeedCommand);

            //外挂日志上报
            NetworkCommand cheatLogsCommand = new NetworkCommand();
            // Blocking, unlike the client-log entry near the top, which is a background request
            // with isBlock false.
            cheatLogsCommand.mId = (uint)NetworkCmd.NC_MSG_LOG_CHEAT;
            cheatLogsCommand.mUrl = "{0}/logs/cheat";
            cheatLogsCommand.mRuntimeClass = "NetworkFrame.NetMsg";
            cheatLogsCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(cheatLogsCommand.mId, cheatLogsCommand);

            //商店
            NetworkCommand shopDataCommand = new NetworkCommand();
            // Blocking request on /shop/data that names MarketRecord.
            shopDataCommand.mId = (uint)NetworkCmd.NC_MSG_SHOP_DATA;
            shopDataCommand.mUrl = "{0}/shop/data";
            shopDataCommand.mRuntimeClass = "NetworkFrame.MarketRecord";
            shopDataCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(shopDataCommand.mId, shopDataCommand);


            // Blocking request on /shop/list that names GiftData.
            NetworkCommand shopListCommand = new NetworkCommand();
            shopListCommand.mId = (uint)NetworkCmd.NC_MSG_SHOP_LIST;
            shopListCommand.mUrl = "{0}/shop/list";
            shopListCommand.mRuntimeClass = "NetworkFrame.GiftData";
            shopListCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(shopListCommand.mId, shopListCommand);

            //兑换码兑换
            NetworkCommand rewardCode = new NetworkCommand();
            // Blocking request on /reward/code with NetMsg.
            rewardCode.mId = (uint)NetworkCmd.NC_MSG_REWARD_CODE;
            rewardCode.mUrl = "{0}/reward/code";
            rewardCode.mRuntimeClass = "NetworkFrame.NetMsg";
            rewardCode.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(rewardCode.mId, rewardCode);

            // Platform/{0}/payment is registered three times: here with MarketMsg, for
            // NC_MSG_MARKET_MONTH with NetMsg, and for NC_MSG_PAYMENT at the end with NetMsg. All
            // three set loginServer and isBlock to true.
            NetworkCommand shopPayCommand = new NetworkCommand();
            shopPayCommand.mId = (uint)NetworkCmd.NC_MSG_MARKET_CHARGE;
            shopPayCommand.mUrl = "Platform/{0}/payment";
            shopPayCommand.mRuntimeClass = "NetworkFrame.MarketMsg";
            shopPayCommand.isBlock = true;
            shopPayCommand.loginServer = true;
            NetworkHandler.Instance.RegisterCommand(shopPayCommand.mId, shopPayCommand);

            // Whatever the variable name suggests, this entry is NC_MSG_PAYMENT_ORDER_DATA on
            // {0}/payment/order/data, not on the Platform template.
            NetworkCommand shopyuekaCommand = new NetworkCommand();
            shopyuekaCommand.mId = (uint)NetworkCmd.NC_MSG_PAYMENT_ORDER_DATA;
            shopyuekaCommand.mUrl = "{0}/payment/order/data";
            shopyuekaCommand.mRuntimeClass = "NetworkFrame.NetMsg";
            shopyuekaCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(shopyuekaCommand.mId, shopyuekaCommand);

            // NC_MSG_MARKET_RECEIVE_MONTH maps to {0}/shop/yueka; the id and path decide the
            // behaviour, not the variable name.
            NetworkCommand shopsubmitCommand = new NetworkCommand();
            shopsubmitCommand.mId = (uint)NetworkCmd.NC_MSG_MARKET_RECEIVE_MONTH;
            shopsubmitCommand.mUrl = "{0}/shop/yueka";
            shopsubmitCommand.mRuntimeClass = "NetworkFrame.NetMsg";
            shopsubmitCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(shopsubmitCommand.mId, shopsubmitCommand);

            // Second of the three Platform/{0}/payment entries, this one naming NetMsg.
            NetworkCommand shopdoneCommand = new NetworkCommand();
            shopdoneCommand.mId = (uint)NetworkCmd.NC_MSG_MARKET_MONTH;
            shopdoneCommand.mUrl = "Platform/{0}/payment";
            shopdoneCommand.mRuntimeClass = "NetworkFrame.NetMsg";
            shopdoneCommand.isBlock = true;
            shopdoneCommand.loginServer = true;
            NetworkHandler.Instance.RegisterCommand(shopdoneCommand.mId, shopdoneCommand);

            //vip商店
            NetworkCommand shopVipCommand = new NetworkCommand();
            // Identical to the NC_MSG_BUY_GIFTPACK entry in template, class and flags; only mId
            // differs.
            shopVipCommand.mId = (uint)NetworkCmd.NC_MSG_MARKET_GIFT;
            shopVipCommand.mUrl = "{0}/shop/buy";
            shopVipCommand.mRuntimeClass = "NetworkFrame.NetMsg";
            shopVipCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(shopVipCommand.mId, shopVipCommand);

            //货币变更
            NetworkCommand moneyCommand = new NetworkCommand();
            // A {0}/... template with loginServer set to false explicitly, even though its path
            // mentions payment like the Platform payment entries.
            moneyCommand.mId = (uint)NetworkCmd.NC_MSG_MOBAGE_PAYMENT;
            moneyCommand.mUrl = "{0}/payment/mobageCN/buy";
            moneyCommand.mRuntimeClass = "NetworkFrame.NetMsg";
            moneyCommand.isBlock = true;
            moneyCommand.loginServer = false;
            NetworkHandler.Instance.RegisterCommand(moneyCommand.mId, moneyCommand);

            //武器接口
            NetworkCommand equipCommand = new NetworkCommand();
            // Blocking request on /equip/equip with NetMsg.
            equipCommand.mId = (uint)NetworkCmd.NC_MSG_EQUIP_EQUIP;
            equipCommand.mUrl = "{0}/equip/equip";
            equipCommand.mRuntimeClass = "NetworkFrame.NetMsg";
            equipCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(equipCommand.mId, equipCommand);

            NetworkCommand levelCommand = new NetworkCommand();
            // Blocking request on /equip/levelup that names IntMsg.
            levelCommand.mId = (uint)NetworkCmd.NC_MSG_EQUIP_LEVELUP;
            levelCommand.mUrl = "{0}/equip/levelup";
            levelCommand.mRuntimeClass = "NetworkFrame.IntMsg";
            levelCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(levelCommand.mId, levelCommand);

            NetworkCommand powerupCommand = new NetworkCommand();
            // Blocking request on /equip/powerup with NetMsg.
            powerupCommand.mId = (uint)NetworkCmd.NC_MSG_EQUIP_POWERUP;
            powerupCommand.mUrl = "{0}/equip/powerup";
            powerupCommand.mRuntimeClass = "NetworkFrame.NetMsg";
            powerupCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(powerupCommand.mId, powerupCommand);

            NetworkCommand evolveCommand = new NetworkCommand();
            // Blocking request on /equip/evolve that names EquipMsg.
            evolveCommand.mId = (uint)NetworkCmd.NC_MSG_EQUIP_EVOLVE;
            evolveCommand.mUrl = "{0}/equip/evolve";
            evolveCommand.mRuntimeClass = "NetworkFrame.EquipMsg";
            evolveCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(evolveCommand.mId, evolveCommand);


            NetworkCommand randAttrCommand = new NetworkCommand();
            // Blocking request on /equip/randAttr that names EquipRandAttrMsg.
            randAttrCommand.mId = (uint)NetworkCmd.NC_MSG_EQUIP_RANDATTR;
            randAttrCommand.mUrl = "{0}/equip/randAttr";
            randAttrCommand.mRuntimeClass = "NetworkFrame.EquipRandAttrMsg";
            randAttrCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(randAttrCommand.mId, randAttrCommand);

            NetworkCommand inhertCommand = new NetworkCommand();
            // Path segment inhert is kept as written and must match the server route exactly.
            inhertCommand.mId = (uint)NetworkCmd.NC_MSG_EQUIP_INHERT;
            inhertCommand.mUrl = "{0}/equip/inhert";
            inhertCommand.mRuntimeClass = "NetworkFrame.NetMsg";
            inhertCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(inhertCommand.mId, inhertCommand);

            NetworkCommand equipsellCommand = new NetworkCommand();
            // Blocking request on /equip/sell with NetMsg.
            equipsellCommand.mId = (uint)NetworkCmd.NC_MSG_EQUIP_SELL;
            equipsellCommand.mUrl = "{0}/equip/sell";
            equipsellCommand.mRuntimeClass = "NetworkFrame.NetMsg";
            equipsellCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(equipsellCommand.mId, equipsellCommand);


            //梯子
            NetworkCommand ladderDataCommand = new NetworkCommand();
            // Blocking request on /ladder/data that names OfflinePvpStateMsg.
            ladderDataCommand.mId = (uint)NetworkCmd.NC_MSG_OFFLINE_PVP_STATE;
            ladderDataCommand.mUrl = "{0}/ladder/data";
            ladderDataCommand.mRuntimeClass = "NetworkFrame.OfflinePvpStateMsg";
            ladderDataCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(ladderDataCommand.mId, ladderDataCommand);

            NetworkCommand ladderPlayerCommand = new NetworkCommand();
            // Third entry naming ChallengersMsg, here for /ladder/player.
            ladderPlayerCommand.mId = (uint)NetworkCmd.NC_MSG_OFFLINE_PVP_PLAYERS;
            ladderPlayerCommand.mUrl = "{0}/ladder/player";
            ladderPlayerCommand.mRuntimeClass = "NetworkFrame.ChallengersMsg";
            ladderPlayerCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(ladderPlayerCommand.mId, ladderPlayerCommand);

            NetworkCommand ladderStartCommand = new NetworkCommand();
            // Blocking request on /ladder/start with NetMsg.
            ladderStartCommand.mId = (uint)NetworkCmd.NC_MSG_OFFLINE_PVP_FIGHT;
            ladderStartCommand.mUrl = "{0}/ladder/start";
            ladderStartCommand.mRuntimeClass = "NetworkFrame.NetMsg";
            ladderStartCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(ladderStartCommand.mId, ladderStartCommand);

            NetworkCommand ladderResultCommand = new NetworkCommand();
            // Blocking request on /ladder/result that names OfflinePvpResultMsg.
            ladderResultCommand.mId = (uint)NetworkCmd.NC_MSG_OFFLINE_PVP_RESULT;
            ladderResultCommand.mUrl = "{0}/ladder/result";
            ladderResultCommand.mRuntimeClass = "NetworkFrame.OfflinePvpResultMsg";
            ladderResultCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(ladderResultCommand.mId, ladderResultCommand);

            NetworkCommand ladderClearcdCommand = new NetworkCommand();
            // Blocking request on /ladder/clearcd with NetMsg.
            ladderClearcdCommand.mId = (uint)NetworkCmd.NC_MSG_OFFLINE_PVP_CLEAR_CD;
            ladderClearcdCommand.mUrl = "{0}/ladder/clearcd";
            ladderClearcdCommand.mRuntimeClass = "NetworkFrame.NetMsg";
            ladderClearcdCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(ladderClearcdCommand.mId, ladderClearcdCommand);


            //宝石接口
            NetworkCommand gemEmbedCommand = new NetworkCommand();
            // Blocking request on /gem/embed with NetMsg.
            gemEmbedCommand.mId = (uint)NetworkCmd.NC_MSG_GEM_EMBED;
            gemEmbedCommand.mUrl = "{0}/gem/embed";
            gemEmbedCommand.mRuntimeClass = "NetworkFrame.NetMsg";
            gemEmbedCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(gemEmbedCommand.mId, gemEmbedCommand);

            NetworkCommand gemMakeCommand = new NetworkCommand();
            // Blocking request on /gem/make with NetMsg.
            gemMakeCommand.mId = (uint)NetworkCmd.NC_MSG_GEM_MAKE;
            gemMakeCommand.mUrl = "{0}/gem/make";
            gemMakeCommand.mRuntimeClass = "NetworkFrame.NetMsg";
            gemMakeCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(gemMakeCommand.mId, gemMakeCommand);

            NetworkCommand gemRemoveCommand = new NetworkCommand();
            // The id NC_MSG_GEM_UNPLUG_ALL is bound to the /gem/remove path.
            gemRemoveCommand.mId = (uint)NetworkCmd.NC_MSG_GEM_UNPLUG_ALL;
            gemRemoveCommand.mUrl = "{0}/gem/remove";
            gemRemoveCommand.mRuntimeClass = "NetworkFrame.NetMsg";
            gemRemoveCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(gemRemoveCommand.mId, gemRemoveCommand);


            NetworkCommand medalLvupCommad = new NetworkCommand();
            // TaskData is named here and by the medal award, task list and task submit entries.
            medalLvupCommad.mId = (uint)NetworkCmd.NC_MSG_MEDAL_LEVELUP;
            medalLvupCommad.mUrl = "{0}/medal/lvup";
            medalLvupCommad.mRuntimeClass = "NetworkFrame.TaskData";
            medalLvupCommad.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(medalLvupCommad.mId, medalLvupCommad);

            NetworkCommand medalAwardCommad = new NetworkCommand();
            // Same class as the level-up entry above, on /medal/award.
            medalAwardCommad.mId = (uint)NetworkCmd.NC_MSG_MEDAL_GET_REWARD;
            medalAwardCommad.mUrl = "{0}/medal/award";
            medalAwardCommad.mRuntimeClass = "NetworkFrame.TaskData";
            medalAwardCommad.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(medalAwardCommad.mId, medalAwardCommad);


            NetworkCommand achieveDataCommad = new NetworkCommand();
            // Posts to {0}/user/achieve, while the submit entry below uses {0}/achieve/submit.
            achieveDataCommad.mId = (uint)NetworkCmd.NC_MSG_ACHIEVEMENT_INFO;
            achieveDataCommad.mUrl = "{0}/user/achieve";
            achieveDataCommad.mRuntimeClass = "NetworkFrame.AchieveData";
            achieveDataCommad.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(achieveDataCommad.mId, achieveDataCommad);

            NetworkCommand achievesumCommad = new NetworkCommand();
            // Blocking request on /achieve/submit with NetMsg.
            achievesumCommad.mId = (uint)NetworkCmd.NC_MSG_ACHIEVEMENT_RECEIVE;
            achievesumCommad.mUrl = "{0}/achieve/submit";
            achievesumCommad.mRuntimeClass = "NetworkFrame.NetMsg";
            achievesumCommad.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(achievesumCommad.mId, achievesumCommad);


            NetworkCommand topPointCommad = new NetworkCommand();
            // Blocking request on /toplv/point that names IntMsg.
            topPointCommad.mId = (uint)NetworkCmd.NC_MSG_TOPLEVEL_POINT;
            topPointCommad.mUrl = "{0}/toplv/point";
            topPointCommad.mRuntimeClass = "NetworkFrame.IntMsg";
            topPointCommad.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(topPointCommad.mId, topPointCommad);

            NetworkCommand topResetCommad = new NetworkCommand();
            // Blocking request on /toplv/reset that names StringMsg.
            topResetCommad.mId = (uint)NetworkCmd.NC_MSG_TOPLEVEL_RESET;
            topResetCommad.mUrl = "{0}/toplv/reset";
            topResetCommad.mRuntimeClass = "NetworkFrame.StringMsg";
            topResetCommad.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(topResetCommad.mId, topResetCommad);

            NetworkCommand taskListCommad = new NetworkCommand();
            // Blocking request on /task/list that names TaskData.
            taskListCommad.mId = (uint)NetworkCmd.NC_MSG_TASK_INFO;
            taskListCommad.mUrl = "{0}/task/list";
            taskListCommad.mRuntimeClass = "NetworkFrame.TaskData";
            taskListCommad.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(taskListCommad.mId, taskListCommad);

            NetworkCommand taskSumCommad = new NetworkCommand();
            // Blocking request on /task/submit that also names TaskData.
            taskSumCommad.mId = (uint)NetworkCmd.NC_MSG_TASK_RECEIVE;
            taskSumCommad.mUrl = "{0}/task/submit";
            taskSumCommad.mRuntimeClass = "NetworkFrame.TaskData";
            taskSumCommad.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(taskSumCommad.mId, taskSumCommad);

            //聊天消息
            NetworkCommand chatListCommand = new NetworkCommand();
            // Third and last background entry, non-blocking like the log and ping entries.
            chatListCommand.mId = (uint)NetworkCmd.NC_MSG_CHAT_LIST;
            chatListCommand.mUrl = "{0}/chat/list";
            chatListCommand.mRuntimeClass = "NetworkFrame.ChatMsg";
            chatListCommand.isBlock = false;
            chatListCommand.isBackGround = true;
            NetworkHandler.Instance.RegisterCommand(chatListCommand.mId, chatListCommand);

            //聊天发送
            NetworkCommand chatSayCommand = new NetworkCommand();
            // Blocking request on /chat/say that names ChatSendMsg, while the chat list above runs
            // in the background.
            chatSayCommand.mId = (uint)NetworkCmd.NC_MSG_CHAT_SUBMIT;
            chatSayCommand.mUrl = "{0}/chat/say";
            chatSayCommand.mRuntimeClass = "NetworkFrame.ChatSendMsg";
            chatSayCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(chatSayCommand.mId, chatSayCommand);

            NetworkCommand ChatRecListCommand = new NetworkCommand();
            // Blocking request on /chat/media that names MediaMsg.
            ChatRecListCommand.mId = (uint)NetworkCmd.NC_MSG_CHAT_MEDIA;
            ChatRecListCommand.mUrl = "{0}/chat/media";
            ChatRecListCommand.mRuntimeClass = "NetworkFrame.MediaMsg";
            ChatRecListCommand.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(ChatRecListCommand.mId, ChatRecListCommand);


            //等级礼包
            NetworkCommand rewardData = new NetworkCommand();
            // Blocking request on /reward/data that names RewardData.
            rewardData.mId = (uint)NetworkCmd.NC_MSG_REWARD_DATA;
            rewardData.mUrl = "{0}/reward/data";
            rewardData.mRuntimeClass = "NetworkFrame.RewardData";
            rewardData.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(rewardData.mId, rewardData);

            NetworkCommand rewardFPay = new NetworkCommand();
            // The FPay, TPay and DPay entries share one shape: a blocking request on
            // /reward/<segment> with NetMsg.
            rewardFPay.mId = (uint)NetworkCmd.NC_MSG_REWARD_FPAY;
            rewardFPay.mUrl = "{0}/reward/FPay";
            rewardFPay.mRuntimeClass = "NetworkFrame.NetMsg";
            rewardFPay.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(rewardFPay.mId, rewardFPay);

            NetworkCommand rewardTPay = new NetworkCommand();
            // Same shape as FPay above, on /reward/TPay.
            rewardTPay.mId = (uint)NetworkCmd.NC_MSG_REWARD_TPAY;
            rewardTPay.mUrl = "{0}/reward/TPay";
            rewardTPay.mRuntimeClass = "NetworkFrame.NetMsg";
            rewardTPay.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(rewardTPay.mId, rewardTPay);

            NetworkCommand rewardDPay = new NetworkCommand();
            // Same shape again, on /reward/DPay.
            rewardDPay.mId = (uint)NetworkCmd.NC_MSG_REWARD_DPAY;
            rewardDPay.mUrl = "{0}/reward/DPay";
            rewardDPay.mRuntimeClass = "NetworkFrame.NetMsg";
            rewardDPay.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(rewardDPay.mId, rewardDPay);

            NetworkCommand rewardTLogin = new NetworkCommand();
            // Blocking request on /reward/TLogin with NetMsg.
            rewardTLogin.mId = (uint)NetworkCmd.NC_MSG_REWARD_TLOGIN;
            rewardTLogin.mUrl = "{0}/reward/TLogin";
            rewardTLogin.mRuntimeClass = "NetworkFrame.NetMsg";
            rewardTLogin.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(rewardTLogin.mId, rewardTLogin);


            NetworkCommand rewardCLogin = new NetworkCommand();
            // SignMsg is named only by this entry.
            rewardCLogin.mId = (uint)NetworkCmd.NC_MSG_REWARD_CLOGIN;
            rewardCLogin.mUrl = "{0}/reward/CLogin";
            rewardCLogin.mRuntimeClass = "NetworkFrame.SignMsg";
            rewardCLogin.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(rewardCLogin.mId, rewardCLogin);

            NetworkCommand rewardLevel = new NetworkCommand();
            // Blocking request on /reward/level with NetMsg.
            rewardLevel.mId = (uint)NetworkCmd.NC_MSG_REWARD_LEVEL;
            rewardLevel.mUrl = "{0}/reward/level";
            rewardLevel.mRuntimeClass = "NetworkFrame.NetMsg";
            rewardLevel.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(rewardLevel.mId, rewardLevel);

            //在线礼包领取
            NetworkCommand rewardOlinelvl = new NetworkCommand();
            // Blocking request on /reward/online with NetMsg.
            rewardOlinelvl.mId = (uint)NetworkCmd.NC_MSG_REWARD_ONLINE;
            rewardOlinelvl.mUrl = "{0}/reward/online";
            rewardOlinelvl.mRuntimeClass = "NetworkFrame.NetMsg";
            rewardOlinelvl.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(rewardOlinelvl.mId, rewardOlinelvl);


            //动态活动
            NetworkCommand activeIndente = new NetworkCommand();
            // {0}/active/rows is also registered for NC_MSG_ACTIVE_ROWS further down, which names
            // NetMsg instead of DynamicDataMsg.
            activeIndente.mId = (uint)NetworkCmd.NC_MSG_REWARD_ROWS;
            activeIndente.mUrl = "{0}/active/rows";
            activeIndente.mRuntimeClass = "NetworkFrame.DynamicDataMsg";
            activeIndente.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(activeIndente.mId, activeIndente);
            //动态活动
            NetworkCommand activeFetch = new NetworkCommand();
            // {0}/active/fetch is also registered for NC_MSG_ACTIVE_FETCH further down; both name
            // NetMsg and are blocking.
            activeFetch.mId = (uint)NetworkCmd.NC_MSG_REWARD_FETCH;
            activeFetch.mUrl = "{0}/active/fetch";
            activeFetch.mRuntimeClass = "NetworkFrame.NetMsg";
            activeFetch.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(activeFetch.mId, activeFetch);

            NetworkCommand fundBuy = new NetworkCommand();
            // Blocking request on /fund/buy with NetMsg.
            fundBuy.mId = (uint)NetworkCmd.NC_MSG_REWARD_FUND;
            fundBuy.mUrl = "{0}/fund/buy";
            fundBuy.mRuntimeClass = "NetworkFrame.NetMsg";
            fundBuy.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(fundBuy.mId, fundBuy);

            NetworkCommand flundRepay = new NetworkCommand();
            // Blocking request on /fund/repay with NetMsg.
            flundRepay.mId = (uint)NetworkCmd.NC_MSG_REWARD_RECEIVE_FUND;
            flundRepay.mUrl = "{0}/fund/repay";
            flundRepay.mRuntimeClass = "NetworkFrame.NetMsg";
            flundRepay.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(flundRepay.mId, flundRepay);

            NetworkCommand vipExpChange = new NetworkCommand();
            // Blocking request on /reward/vipExp with NetMsg.
            vipExpChange.mId = (uint)NetworkCmd.NC_MSG_REWARD_VIP;
            vipExpChange.mUrl = "{0}/reward/vipExp";
            vipExpChange.mRuntimeClass = "NetworkFrame.NetMsg";
            vipExpChange.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(vipExpChange.mId, vipExpChange);

            //竞技信息
            NetworkCommand arenaData = new NetworkCommand();
            // Same template and class as NC_MSG_ARENA_INFO_NONBLOCK below; this one is blocking.
            arenaData.mId = (uint)NetworkCmd.NC_MSG_ARENA_INFO;
            arenaData.mUrl = "{0}/arena/data";
            arenaData.mRuntimeClass = "NetworkFrame.ArenaMsgInfoRoot";
            arenaData.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(arenaData.mId, arenaData);

            //战斗结果上报
            NetworkCommand arenaReport = new NetworkCommand();
            // ArenaMsgReportRoot is named here and by the robot entry right below.
            arenaReport.mId = (uint)NetworkCmd.NC_MSG_AREAN_REPORT;
            arenaReport.mUrl = "{0}/arena/report";
            arenaReport.mRuntimeClass = "NetworkFrame.ArenaMsgReportRoot";
            arenaReport.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(arenaReport.mId, arenaReport);

            //挑战结果上报
            NetworkCommand arenaRobot = new NetworkCommand();
            // Same reply class as the report entry above, on /arena/robot.
            arenaRobot.mId = (uint)NetworkCmd.NC_MSG_ARENA_ROBOT;
            arenaRobot.mUrl = "{0}/arena/robot";
            arenaRobot.mRuntimeClass = "NetworkFrame.ArenaMsgReportRoot";
            arenaRobot.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(arenaRobot.mId, arenaRobot);

            NetworkCommand arenaCoundReward = new NetworkCommand();
            // Blocking request on /arena/reward with NetMsg.
            arenaCoundReward.mId = (uint)NetworkCmd.NC_MSG_ARENA_REWARD;
            arenaCoundReward.mUrl = "{0}/arena/reward";
            arenaCoundReward.mRuntimeClass = "NetworkFrame.NetMsg";
            arenaCoundReward.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(arenaCoundReward.mId, arenaCoundReward);


            //战场信息
            NetworkCommand zhanchangData = new NetworkCommand();
            // Reuses ArenaMsgInfoRoot, the class of the arena data entries, for
            // {0}/battleField/data.
            zhanchangData.mId = (uint)NetworkCmd.NC_MSG_ZC_INFO;
            zhanchangData.mUrl = "{0}/battleField/data";
            zhanchangData.mRuntimeClass = "NetworkFrame.ArenaMsgInfoRoot";
            zhanchangData.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(zhanchangData.mId, zhanchangData);

            //竞技数据
            NetworkCommand zhanchangResult = new NetworkCommand();
            // Blocking request on /battleField/battleResult that names ZhanChangReportRoot.
            zhanchangResult.mId = (uint)NetworkCmd.NC_MSG_ZC_REPORT;
            zhanchangResult.mUrl = "{0}/battleField/battleResult";
            zhanchangResult.mRuntimeClass = "NetworkFrame.ZhanChangReportRoot";
            zhanchangResult.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(zhanchangResult.mId, zhanchangResult);


            //竞技场虚拟信息
            NetworkCommand arenaDataPart = new NetworkCommand();
            // Matches NC_MSG_ARENA_INFO exactly except for isBlock false, so a caller picks
            // blocking or non-blocking behaviour by picking the id.
            arenaDataPart.mId = (uint)NetworkCmd.NC_MSG_ARENA_INFO_NONBLOCK;
            arenaDataPart.mUrl = "{0}/arena/data";
            arenaDataPart.mRuntimeClass = "NetworkFrame.ArenaMsgInfoRoot";
            arenaDataPart.isBlock = false;
            NetworkHandler.Instance.RegisterCommand(arenaDataPart.mId, arenaDataPart);

            NetworkCommand dayTaskData = new NetworkCommand();
            // DayTaskData is named here and by the week task entry below.
            dayTaskData.mId = (uint)NetworkCmd.NC_MSG_DAY_TASK_DATA;
            dayTaskData.mUrl = "{0}/daytask/day";
            dayTaskData.mRuntimeClass = "NetworkFrame.DayTaskData";
            dayTaskData.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(dayTaskData.mId, dayTaskData);

            //提交每日任务
            NetworkCommand daytSumbimtCtl = new NetworkCommand();
            // Blocking request on /daytask/submit with NetMsg.
            daytSumbimtCtl.mId = (uint)NetworkCmd.NC_MSG_DAY_TASK_SUBMIT;
            daytSumbimtCtl.mUrl = "{0}/daytask/submit";
            daytSumbimtCtl.mRuntimeClass = "NetworkFrame.NetMsg";
            daytSumbimtCtl.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(daytSumbimtCtl.mId, daytSumbimtCtl);

            //周历任务列表
            NetworkCommand daytWeekDataCtl = new NetworkCommand();
            // Same class as the day entry, on /daytask/week.
            daytWeekDataCtl.mId = (uint)NetworkCmd.NC_MSG_WEEK_TASK_DATA;
            daytWeekDataCtl.mUrl = "{0}/daytask/week";
            daytWeekDataCtl.mRuntimeClass = "NetworkFrame.DayTaskData";
            daytWeekDataCtl.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(daytWeekDataCtl.mId, daytWeekDataCtl);

            NetworkCommand ActiveRowsCtl = new NetworkCommand();
            // Second registration on {0}/active/rows, this time with NetMsg.
            ActiveRowsCtl.mId = (uint)NetworkCmd.NC_MSG_ACTIVE_ROWS;
            ActiveRowsCtl.mUrl = "{0}/active/rows";
            ActiveRowsCtl.mRuntimeClass = "NetworkFrame.NetMsg";
            ActiveRowsCtl.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(ActiveRowsCtl.mId, ActiveRowsCtl);

            NetworkCommand ActiveDataCtl = new NetworkCommand();
            // {0}/active/data is also the template of NC_MSG_ACTIVITY_DATA near the end, which
            // names ActivityDataMsg.
            ActiveDataCtl.mId = (uint)NetworkCmd.NC_MSG_ACTIVE_DATA;
            ActiveDataCtl.mUrl = "{0}/active/data";
            ActiveDataCtl.mRuntimeClass = "NetworkFrame.NetMsg";
            ActiveDataCtl.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(ActiveDataCtl.mId, ActiveDataCtl);

            NetworkCommand ActiveFetchCtl = new NetworkCommand();
            // Second registration on {0}/active/fetch, identical in class and flags to
            // NC_MSG_REWARD_FETCH.
            ActiveFetchCtl.mId = (uint)NetworkCmd.NC_MSG_ACTIVE_FETCH;
            ActiveFetchCtl.mUrl = "{0}/active/fetch";
            ActiveFetchCtl.mRuntimeClass = "NetworkFrame.NetMsg";
            ActiveFetchCtl.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(ActiveFetchCtl.mId, ActiveFetchCtl);

            NetworkCommand ActivepayDaySub = new NetworkCommand();
            // Blocking request on /active/payDayAward/submit with NetMsg; the roll entry below
            // uses the same path stem.
            ActivepayDaySub.mId = (uint)NetworkCmd.NC_MSG_ACTIVE_PAYDAY;
            ActivepayDaySub.mUrl = "{0}/active/payDayAward/submit";
            ActivepayDaySub.mRuntimeClass = "NetworkFrame.NetMsg";
            ActivepayDaySub.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(ActivepayDaySub.mId, ActivepayDaySub);

            //领取vip奖励
            NetworkCommand ActiveVipDaySub = new NetworkCommand();
            // Blocking request on /active/vipDayAward/submit with NetMsg.
            ActiveVipDaySub.mId = (uint)NetworkCmd.NC_MSG_ACTIVE_VIPDAY;
            ActiveVipDaySub.mUrl = "{0}/active/vipDayAward/submit";
            ActiveVipDaySub.mRuntimeClass = "NetworkFrame.NetMsg";
            ActiveVipDaySub.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(ActiveVipDaySub.mId, ActiveVipDaySub);

            NetworkCommand activePayDaySubmit = new NetworkCommand();
            // PayDayAwardMsg is named only here, for the /roll path.
            activePayDaySubmit.mId = (uint)NetworkCmd.NC_MSG_ACTIVE_PAYDAY_ROLL;
            activePayDaySubmit.mUrl = "{0}/active/payDayAward/roll";
            activePayDaySubmit.mRuntimeClass = "NetworkFrame.PayDayAwardMsg";
            activePayDaySubmit.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(activePayDaySubmit.mId, activePayDaySubmit);

            NetworkCommand ActiveMine = new NetworkCommand();
            // Blocking request on /active/goldmine that names IntMsg.
            ActiveMine.mId = (uint)NetworkCmd.NC_MSG_ACTIVE_GOLD_MINES;
            ActiveMine.mUrl = "{0}/active/goldmine";
            ActiveMine.mRuntimeClass = "NetworkFrame.IntMsg";
            ActiveMine.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(ActiveMine.mId, ActiveMine);


            //通用邀请
            NetworkCommand acinviteSignIn = new NetworkCommand();
            // The three /active/invite/ entries (sign, speed and submit) all name IntMsg and are
            // blocking.
            acinviteSignIn.mId = (uint)NetworkCmd.NC_MSG_INVITE_SIGN;
            acinviteSignIn.mUrl = "{0}/active/invite/sign";
            acinviteSignIn.mRuntimeClass = "NetworkFrame.IntMsg";
            acinviteSignIn.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(acinviteSignIn.mId, acinviteSignIn);

            NetworkCommand acinviteSpeed = new NetworkCommand();
            // Same shape as the sign entry above, on /active/invite/speed.
            acinviteSpeed.mId = (uint)NetworkCmd.NC_MSG_INVITE_SPEED;
            acinviteSpeed.mUrl = "{0}/active/invite/speed";
            acinviteSpeed.mRuntimeClass = "NetworkFrame.IntMsg";
            acinviteSpeed.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(acinviteSpeed.mId, acinviteSpeed);

            NetworkCommand acinviteSub = new NetworkCommand();
            // Same shape again, on /active/invite/submit.
            acinviteSub.mId = (uint)NetworkCmd.NC_MSG_INVITE_SUBMIT;
            acinviteSub.mUrl = "{0}/active/invite/submit";
            acinviteSub.mRuntimeClass = "NetworkFrame.IntMsg";
            acinviteSub.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(acinviteSub.mId, acinviteSub);

            NetworkCommand invitenum = new NetworkCommand();
            // Path stem wellera is kept as written; the class named is FBInviteData.
            invitenum.mId = (uint)NetworkCmd.NC_MSG_INVITE_NUM;
            invitenum.mUrl = "{0}/wellera/invitenum";
            invitenum.mRuntimeClass = "NetworkFrame.FBInviteData";
            invitenum.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(invitenum.mId, invitenum);

            NetworkCommand invitenumReward = new NetworkCommand();
            // Blocking request on /wellera/inviteReward with NetMsg.
            invitenumReward.mId = (uint)NetworkCmd.NC_MSG_INVITE_REWARD;
            invitenumReward.mUrl = "{0}/wellera/inviteReward";
            invitenumReward.mRuntimeClass = "NetworkFrame.NetMsg";
            invitenumReward.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(invitenumReward.mId, invitenumReward);
            //觉斗士

            NetworkCommand juedouReset = new NetworkCommand();
            // First of nine /juedou/ entries, all blocking and all with {0}/ templates.
            juedouReset.mId = (uint)NetworkCmd.NC_MSG_ADVENTURE_JD_RESET;
            juedouReset.mUrl = "{0}/juedou/reset";
            juedouReset.mRuntimeClass = "NetworkFrame.NetMsg";
            juedouReset.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(juedouReset.mId, juedouReset);

            NetworkCommand juedouPlayer = new NetworkCommand();
            // Blocking request on /juedou/player that names JDPlayerMsg.
            juedouPlayer.mId = (uint)NetworkCmd.NC_MSG_ADVENTURE_JD_PLAYER;
            juedouPlayer.mUrl = "{0}/juedou/player";
            juedouPlayer.mRuntimeClass = "NetworkFrame.JDPlayerMsg";
            juedouPlayer.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(juedouPlayer.mId, juedouPlayer);

            NetworkCommand juedouSelect = new NetworkCommand();
            // Blocking request on /juedou/select that names JDSelectMsg.
            juedouSelect.mId = (uint)NetworkCmd.NC_MSG_ADVENTURE_JD_SELECT;
            juedouSelect.mUrl = "{0}/juedou/select";
            juedouSelect.mRuntimeClass = "NetworkFrame.JDSelectMsg";
            juedouSelect.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(juedouSelect.mId, juedouSelect);

            NetworkCommand juedouBuff = new NetworkCommand();
            // Blocking request on /juedou/buff with NetMsg.
            juedouBuff.mId = (uint)NetworkCmd.NC_MSG_ADVENTURE_JD_BUFF;
            juedouBuff.mUrl = "{0}/juedou/buff";
            juedouBuff.mRuntimeClass = "NetworkFrame.NetMsg";
            juedouBuff.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(juedouBuff.mId, juedouBuff);

            NetworkCommand juedouStart = new NetworkCommand();
            // Blocking request on /juedou/start that names JDMsg.
            juedouStart.mId = (uint)NetworkCmd.NC_MSG_ADVENTURE_JD_START;
            juedouStart.mUrl = "{0}/juedou/start";
            juedouStart.mRuntimeClass = "NetworkFrame.JDMsg";
            juedouStart.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(juedouStart.mId, juedouStart);

            NetworkCommand juedouResult = new NetworkCommand();
            // Blocking request on /juedou/result that names JDResult.
            juedouResult.mId = (uint)NetworkCmd.NC_MSG_ADVENTURE_JD_RESULT;
            juedouResult.mUrl = "{0}/juedou/result";
            juedouResult.mRuntimeClass = "NetworkFrame.JDResult";
            juedouResult.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(juedouResult.mId, juedouResult);

            NetworkCommand juedouAward = new NetworkCommand();
            // Blocking request on /juedou/award with NetMsg.
            juedouAward.mId = (uint)NetworkCmd.NC_MSG_ADVENTURE_JD_AWARD;
            juedouAward.mUrl = "{0}/juedou/award";
            juedouAward.mRuntimeClass = "NetworkFrame.NetMsg";
            juedouAward.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(juedouAward.mId, juedouAward);

            NetworkCommand juedouFast = new NetworkCommand();
            // Blocking request on /juedou/fast with NetMsg.
            juedouFast.mId = (uint)NetworkCmd.NC_MSG_ADVENTURE_JD_FAST;
            juedouFast.mUrl = "{0}/juedou/fast";
            juedouFast.mRuntimeClass = "NetworkFrame.NetMsg";
            juedouFast.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(juedouFast.mId, juedouFast);

            NetworkCommand juedouRefreshBox = new NetworkCommand();
            // The id ends in BOX and the path segment is rbox; the class is NetMsg.
            juedouRefreshBox.mId = (uint)NetworkCmd.NC_MSG_ADVENTURE_JD_BOX;
            juedouRefreshBox.mUrl = "{0}/juedou/rbox";
            juedouRefreshBox.mRuntimeClass = "NetworkFrame.NetMsg";
            juedouRefreshBox.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(juedouRefreshBox.mId, juedouRefreshBox);

            //广告接口
            NetworkCommand adEventData = new NetworkCommand();
            // Blocking request on /event/data that names AdvEventRecordMsg.
            adEventData.mId = (uint)NetworkCmd.NC_MSG_ADV_EVENT_DATA;
            adEventData.mUrl = "{0}/event/data";
            adEventData.mRuntimeClass = "NetworkFrame.AdvEventRecordMsg";
            adEventData.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(adEventData.mId, adEventData);

            NetworkCommand adEventStart = new NetworkCommand();
            // Blocking request on /event/start with NetMsg.
            adEventStart.mId = (uint)NetworkCmd.NC_MSG_ADV_EVENT_START;
            adEventStart.mUrl = "{0}/event/start";
            adEventStart.mRuntimeClass = "NetworkFrame.NetMsg";
            adEventStart.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(adEventStart.mId, adEventStart);


            NetworkCommand adEventResult = new NetworkCommand();
            // Names RiskMsgFinish, the same class as the /stage/result entry.
            adEventResult.mId = (uint)NetworkCmd.NC_MSG_ADV_EVENT_RESULT;
            adEventResult.mUrl = "{0}/event/result";
            adEventResult.mRuntimeClass = "NetworkFrame.RiskMsgFinish";
            adEventResult.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(adEventResult.mId, adEventResult);

            //世界BOSS
            NetworkCommand worldBossBegin = new NetworkCommand();
            // Blocking request on /worldBoss/start that names WorldBossBegin.
            worldBossBegin.mId = (uint)NetworkCmd.NC_MSG_WORD_BOSS_START;
            worldBossBegin.mUrl = "{0}/worldBoss/start";
            worldBossBegin.mRuntimeClass = "NetworkFrame.WorldBossBegin";
            worldBossBegin.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(worldBossBegin.mId, worldBossBegin);

            NetworkCommand worldBossResult = new NetworkCommand();
            // Blocking request on /worldBoss/result that names WorldBossResult.
            worldBossResult.mId = (uint)NetworkCmd.NC_MSG_WORD_BOSS_RESULT;
            worldBossResult.mUrl = "{0}/worldBoss/result";
            worldBossResult.mRuntimeClass = "NetworkFrame.WorldBossResult";
            worldBossResult.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(worldBossResult.mId, worldBossResult);

            NetworkCommand worldBossData = new NetworkCommand();
            // Blocking request on /worldBoss/data that names WorldBossData.
            worldBossData.mId = (uint)NetworkCmd.NC_MSG_WORD_BOSS_DATA;
            worldBossData.mUrl = "{0}/worldBoss/data";
            worldBossData.mRuntimeClass = "NetworkFrame.WorldBossData";
            worldBossData.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(worldBossData.mId, worldBossData);

            NetworkCommand worldBossBuff = new NetworkCommand();
            // Blocking request on /worldBoss/buff with NetMsg.
            worldBossBuff.mId = (uint)NetworkCmd.NC_MSG_WORD_BOSS_BUFF;
            worldBossBuff.mUrl = "{0}/worldBoss/buff";
            worldBossBuff.mRuntimeClass = "NetworkFrame.NetMsg";
            worldBossBuff.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(worldBossBuff.mId, worldBossBuff);

            NetworkCommand worldBossReborn = new NetworkCommand();
            // Blocking request on /worldBoss/reborn with NetMsg.
            worldBossReborn.mId = (uint)NetworkCmd.NC_MSG_WORD_BOSS_REBORN;
            worldBossReborn.mUrl = "{0}/worldBoss/reborn";
            worldBossReborn.mRuntimeClass = "NetworkFrame.NetMsg";
            worldBossReborn.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(worldBossReborn.mId, worldBossReborn);


            //公会祷告
            RegisterCommand(NetworkCmd.NC_MSG_CLUB_AWARD_PRAY, "{0}/club/Award/pray", "NetworkFrame.NetMsg");

            // From here on most entries use the helper. Each call passes only id, url and class,
            // so every one of them gets block true, loginServer false and backGround false.
            RegisterCommand(NetworkCmd.NC_MSG_CLUB_PRAY_LIST, "{0}/club/Award/praylogs", "NetworkFrame.PrayListMsg");

            //公会
            RegisterCommand(NetworkCmd.NC_MSG_CLUB_MAIN_LIST, "{0}/club/Main/list", "NetworkFrame.UnionInfoMsg");

            // The search entry names UnionListMsg, while the list entry above names UnionInfoMsg.
            RegisterCommand(NetworkCmd.NC_MSG_CLUB_MAIN_SEARCH, "{0}/club/Main/search", "NetworkFrame.UnionListMsg");

            // Blocking request on /club/Main/member that names UnionMemberMsg.
            RegisterCommand(NetworkCmd.NC_MSG_CLUB_MAIN_MEMBER, "{0}/club/Main/member", "NetworkFrame.UnionMemberMsg");

            // Blocking request on /club/Main/create that names UnionCreateMsg.
            RegisterCommand(NetworkCmd.NC_MSG_CLUB_MAIN_CREATE, "{0}/club/Main/create", "NetworkFrame.UnionCreateMsg");

            // Blocking request on /club/Main/data that names UnionMainMsg.
            RegisterCommand(NetworkCmd.NC_MSG_CLUB_MAIN_DATA, "{0}/club/Main/data", "NetworkFrame.UnionMainMsg");

            //公会管理
            RegisterCommand(NetworkCmd.NC_MSG_CLUB_MANAGE_QUIT, "{0}/club/Manage/quit", "NetworkFrame.UnionQuitMsg");

            // Helper call with the defaults; the path is /club/Manage/news and the class is
            // NetMsg.
            RegisterCommand(NetworkCmd.NC_MSG_CLUB_MANAGE_NEWS, "{0}/club/Manage/news", "NetworkFrame.NetMsg");

            // Helper call with the defaults on /club/Manage/expel.
            RegisterCommand(NetworkCmd.NC_MSG_CLUB_MANAGE_EXPEL, "{0}/club/Manage/expel", "NetworkFrame.NetMsg");

            // Helper call with the defaults on /club/Manage/resign.
            RegisterCommand(NetworkCmd.NC_MSG_CLUB_MANAGE_RESIGN, "{0}/club/Manage/resign", "NetworkFrame.NetMsg");

            // Helper call with the defaults on /club/Manage/duty.
            RegisterCommand(NetworkCmd.NC_MSG_CLUB_MANAGE_DUTY, "{0}/club/Manage/duty", "NetworkFrame.NetMsg");

            // Blocking request on /club/Manage/edit that names ClubEditMsg.
            RegisterCommand(NetworkCmd.NC_MSG_CLUB_MANAGE_EDIT, "{0}/club/Manage/edit", "NetworkFrame.ClubEditMsg");

            // The id keeps the CLUB_MANAGE prefix, but the path is under /club/Apply/, like the
            // next three entries.
            RegisterCommand(NetworkCmd.NC_MSG_CLUB_MANAGE_APPLYLIST, "{0}/club/Apply/applyList", "NetworkFrame.UnionMemApplyMsg");

            // Helper call with the defaults on /club/Apply/applyClear.
            RegisterCommand(NetworkCmd.NC_MSG_CLUB_MANAGE_APPLYCLEAR, "{0}/club/Apply/applyClear", "NetworkFrame.NetMsg");

            // Helper call with the defaults on /club/Apply/applyRemove.
            RegisterCommand(NetworkCmd.NC_MSG_CLUB_MANAGE_APPLYREMOVE, "{0}/club/Apply/applyRemove", "NetworkFrame.NetMsg");

            // Blocking request on /club/Apply/applyCreate that names ApplyCreateMsg.
            RegisterCommand(NetworkCmd.NC_MSG_CLUB_MANAGE_APPLYCREATE, "{0}/club/Apply/applyCreate", "NetworkFrame.ApplyCreateMsg");

            // Helper call with the defaults on /club/Manage/mail.
            RegisterCommand(NetworkCmd.NC_MSG_CLUB_MANAGE_MAIL, "{0}/club/Manage/mail", "NetworkFrame.NetMsg");

            // Names AttrQueryMsg, the same class as the {0}/data/attr entry under
            // NC_MSG_DATA_ATTR.
            RegisterCommand(NetworkCmd.NC_MSG_CLUB_TASK_START, "{0}/club/Task/start", "NetworkFrame.AttrQueryMsg");

            // Helper call with the defaults on /club/Task/result.
            RegisterCommand(NetworkCmd.NC_MSG_CLUB_TASK_RESULT, "{0}/club/Task/result", "NetworkFrame.NetMsg");

            //公会远征
            RegisterCommand(NetworkCmd.NC_MSG_CLUB_RAID_DATA, "{0}/club/Raid/data", "NetworkFrame.ClubRaidDataMsg");

            // Blocking request on /club/Raid/open that names RaidOpenMsg.
            RegisterCommand(NetworkCmd.NC_MSG_CLUB_RAID_OPEN, "{0}/club/Raid/open", "NetworkFrame.RaidOpenMsg");

            // Helper call with the defaults on /club/Raid/start.
            RegisterCommand(NetworkCmd.NC_MSG_CLUB_RAID_START, "{0}/club/Raid/start", "NetworkFrame.NetMsg");

            // RaidResultMsg is named here and by the /club/Raid/upset entry a few lines down.
            RegisterCommand(NetworkCmd.NC_MSG_CLUB_RAID_RESULT, "{0}/club/Raid/result", "NetworkFrame.RaidResultMsg");

            // Blocking request on /club/Raid/record that names RaidRecordMsg.
            RegisterCommand(NetworkCmd.NC_MSG_CLUB_RAID_RECORD, "{0}/club/Raid/record", "NetworkFrame.RaidRecordMsg");

            // Blocking request on /club/Raid/lootData that names LootMsg.
            RegisterCommand(NetworkCmd.NC_MSG_CLUB_RAID_LOOTDATA, "{0}/club/Raid/lootData", "NetworkFrame.LootMsg");

            // Blocking request on /club/Raid/lootRaise that names LootRaiseMsg.
            RegisterCommand(NetworkCmd.NC_MSG_CLUB_RAID_LOOTRAISE, "{0}/club/Raid/lootRaise", "NetworkFrame.LootRaiseMsg");

            // Blocking request on /club/Raid/lootLog that names LootLogMsg.
            RegisterCommand(NetworkCmd.NC_MSG_CLUB_RAID_LOOTLOG, "{0}/club/Raid/lootLog", "NetworkFrame.LootLogMsg");

            // Same class as the raid result entry, on /club/Raid/upset.
            RegisterCommand(NetworkCmd.NC_MSG_CLUB_RAID_UPSET, "{0}/club/Raid/upset", "NetworkFrame.RaidResultMsg" );

            // Blocking request on /club/Raid/dkpInfo that names IntMsg.
            RegisterCommand(NetworkCmd.NC_MSG_CLUB_RAID_DKP_INFO, "{0}/club/Raid/dkpInfo", "NetworkFrame.IntMsg");

            //公会任务
            RegisterCommand(NetworkCmd.NC_MSG_CLUB_TASK_DATA, "{0}/club/Task/data", "NetworkFrame.ClubTaskMsg");

            // Helper call with the defaults on /club/Task/reward.
            RegisterCommand(NetworkCmd.NC_MSG_CLUB_TASK_REWARD, "{0}/club/Task/reward", "NetworkFrame.NetMsg");

            //公会竞技场
            NetworkCommand clubArenaReport = new NetworkCommand();
            // The club arena entries go back to inline blocks; each one sets isBlock true and
            // leaves the other flags at NetworkCommand's initial values.
            clubArenaReport.mId = (uint)NetworkCmd.NC_MSG_CLUB_ARENA_REPORT;
            clubArenaReport.mUrl = "{0}/club/Arena/report";
            clubArenaReport.mRuntimeClass = "NetworkFrame.ClubPointMsgReportRoot";
            clubArenaReport.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(clubArenaReport.mId, clubArenaReport);

            NetworkCommand clubArenaData = new NetworkCommand();
            // Blocking request on /club/Arena/data that names ClubArenaDataMsg.
            clubArenaData.mId = (uint)NetworkCmd.NC_MSG_CLUB_ARENA_DATA;
            clubArenaData.mUrl = "{0}/club/Arena/data";
            clubArenaData.mRuntimeClass = "NetworkFrame.ClubArenaDataMsg";
            clubArenaData.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(clubArenaData.mId, clubArenaData);


            NetworkCommand clubArenaSort = new NetworkCommand();
            // Blocking request on /club/Arena/sort that names ClubArenaSortMsg.
            clubArenaSort.mId = (uint)NetworkCmd.NC_MSG_CLUB_ARENA_SORT;
            clubArenaSort.mUrl = "{0}/club/Arena/sort";
            clubArenaSort.mRuntimeClass = "NetworkFrame.ClubArenaSortMsg";
            clubArenaSort.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(clubArenaSort.mId, clubArenaSort);

            NetworkCommand clubArenaDaily = new NetworkCommand();
            // Blocking request on /club/Arena/daily with NetMsg.
            clubArenaDaily.mId = (uint)NetworkCmd.NC_MSG_CLUB_ARENA_DAY_AWARD;
            clubArenaDaily.mUrl = "{0}/club/Arena/daily";
            clubArenaDaily.mRuntimeClass = "NetworkFrame.NetMsg";
            clubArenaDaily.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(clubArenaDaily.mId, clubArenaDaily);


            NetworkCommand clubArenaReward = new NetworkCommand();
            // Blocking request on /club/Arena/reward with NetMsg.
            clubArenaReward.mId = (uint)NetworkCmd.NC_MSG_CLUB_ARENA_AWARD;
            clubArenaReward.mUrl = "{0}/club/Arena/reward";
            clubArenaReward.mRuntimeClass = "NetworkFrame.NetMsg";
            clubArenaReward.isBlock = true;
            NetworkHandler.Instance.RegisterCommand(clubArenaReward.mId, clubArenaReward);


			// Helper call on /market/money that names BuyResult, with the defaults.
			RegisterCommand(NetworkCmd.NC_MSG_BUY_ITEM, "{0}/market/money", "NetworkFrame.BuyResult");

            //收集品质
            RegisterCommand( NetworkCmd.NC_MSG_SOUL_COLLECTION , "{0}/soul/collect" ,"NetworkFrame.IntMsg");

            //自在国度 前端副本序号
            RegisterCommand( NetworkCmd.NC_MSG_WORLD_TREE_START , "{0}/wtree/start" ,"NetworkFrame.NetMsg");

            //自在国度结束
            RegisterCommand( NetworkCmd.NC_MSG_WORLD_TREE_RESULT , "{0}/wtree/result" ,"NetworkFrame.NetMsg");
            //首通奖励
            RegisterCommand( NetworkCmd.NC_MSG_WORLD_TREE_FIRSTKILL , "{0}/wtree/uattr" ,"NetworkFrame.CheckinMsg");
            // Helper call with the defaults on /wtree/daybox.
            RegisterCommand( NetworkCmd.NC_MSG_WORLD_TREE_DAILY , "{0}/wtree/daybox" ,"NetworkFrame.NetMsg");

            //精灵解锁
            RegisterCommand(NetworkCmd.NC_MSG_VALKYRJA_UNLOCK, "{0}/pet/unlock", "NetworkFrame.StringMsg");

            //精灵升级
            RegisterCommand(NetworkCmd.NC_MSG_VALKYRJA_LEVELUP, "{0}/pet/levelup", "NetworkFrame.IntMsg");

            //精灵突破
            RegisterCommand(NetworkCmd.NC_MSG_VALKYRJA_RANKUP, "{0}/pet/rankup", "NetworkFrame.IntMsg");

            //精灵装配
            RegisterCommand(NetworkCmd.NC_MSG_VALKYRJA_SET, "{0}/pet/set", "NetworkFrame.IntListMsg");

            //抽卡
            RegisterCommand(NetworkCmd.NC_MSG_DRAW_CARD, "{0}/shop/draw", "NetworkFrame.DrawCardMsg");

            //临时道具
            RegisterCommand(NetworkCmd.NC_MSG_ADD_ITEM, "{0}/_debug/addItem", "NetworkFrame.AddItemMsg");

            //附魔
            RegisterCommand(NetworkCmd.NC_MSG_ENCHANT, "{0}/enchant/enchant", "NetworkFrame.EnchantMsg");

            //符文装备
            RegisterCommand(NetworkCmd.NC_MSG_RUNE_EQUIP, "{0}/rune/equip", "NetworkFrame.NetMsg");

            //符文升级
            RegisterCommand(NetworkCmd.NC_MSG_RUNE_LEVELUP, "{0}/rune/rankUp", "NetworkFrame.RuneMsg");

            //符文出售
            RegisterCommand(NetworkCmd.NC_MSG_RUNE_SELL, "{0}/rune/sell", "NetworkFrame.NetMsg");

            //房间分页
            RegisterCommand(NetworkCmd.NC_MSG_ROOM_PAGE, "{0}/room/page", "NetworkFrame.RoomMsg");

            //创建房间
            RegisterCommand(NetworkCmd.NC_MSG_ROOM_ADD, "{0}/room/add", "NetworkFrame.NetMsg");

            //修改房间
            RegisterCommand(NetworkCmd.NC_MSG_ROOM_CHANGE, "{0}/room/change", "NetworkFrame.NetMsg");

            //删除房间
            RegisterCommand(NetworkCmd.NC_MSG_ROOM_DELETE, "{0}/room/delete", "NetworkFrame.NetMsg");

            // CommonMsg is named only by this entry.
            RegisterCommand(NetworkCmd.NC_MSG_ROOM_CHECK, "{0}/room/check", "NetworkFrame.CommonMsg");

            //加速
            RegisterCommand(NetworkCmd.NC_MSG_SPEEDUP, "{0}/hacker/accelerate", "NetworkFrame.NetMsg");

            //头像框
            RegisterCommand(NetworkCmd.NC_MSG_HEAD_FRAME, "{0}/skin/frame", "NetworkFrame.IntListMsg");

            //选择翅膀
            RegisterCommand(NetworkCmd.WINGS_SELECT, "{0}/wing/select", "NetworkFrame.NetMsg");

            //翅膀升级
            RegisterCommand(NetworkCmd.WINS_LEVELUP, "{0}/wing/levelup", "NetworkFrame.IntMsg");

            //分配荣誉点
            RegisterCommand(NetworkCmd.NC_MSG_HONOR_POINT, "{0}/honor/attr", "NetworkFrame.IntMsg");

            //重置荣誉属性
            RegisterCommand(NetworkCmd.NC_MSG_HONOR_RESET, "{0}/honor/reset", "NetworkFrame.StringMsg");

            //合成物品
            RegisterCommand(NetworkCmd.NC_MSG_ITEMCOMBINE, "{0}/market/make", "NetworkFrame.StringMsg");

            //公测奖励展示
            RegisterCommand(NetworkCmd.NC_MSG_CBTAWARD_SHOW, "{0}/active/cbtAward/show", "NetworkFrame.RewardReturnData");

            //公测奖励领取
            RegisterCommand(NetworkCmd.NC_MSG_CBTAWARD_SUBMIT, "{0}/active/cbtAward/submit", "NetworkFrame.NetMsg");

            //竞技场冠军
            RegisterCommand(NetworkCmd.NC_MSG_CBTAWARD_KING_SUBMIT, "{0}/active/arenaKing/submit", "NetworkFrame.NetMsg");

            //嘉年华任务
            RegisterCommand(NetworkCmd.NC_MSG_CARNIVAL_TASK, "{0}/active/carnival/task", "NetworkFrame.NetMsg");

            //嘉年华升级
            RegisterCommand(NetworkCmd.NC_MSG_CARNIVAL_STEP, "{0}/active/carnival/step", "NetworkFrame.NetMsg");

            //活动列表
            RegisterCommand(NetworkCmd.NC_MSG_ACTIVITY_DATA, "{0}/active/data", "NetworkFrame.ActivityDataMsg");

            //转盘停止
            RegisterCommand(NetworkCmd.NC_MSG_SPIN_SUBMIT, "{0}/active/spin/submit", "NetworkFrame.TuranTableMsg");

            //限时礼包
            RegisterCommand(NetworkCmd.NC_MSG_LIMIT_GIFT, "{0}/active/limitGif/data", "NetworkFrame.TimeGiftMsg");

            NetworkCommand PlatformPayment = new NetworkCommand();
            // Last registration before the guard flag is set, and the third entry on
            // Platform/{0}/payment.
            PlatformPayment.mId = (uint)NetworkCmd.NC_MSG_PAYMENT;
            PlatformPayment.mUrl = "Platform/{0}/payment";
            PlatformPayment.mRuntimeClass = "NetworkFrame.NetMsg";
            PlatformPayment.isBlock = true;
            PlatformPayment.loginServer = true;
            NetworkHandler.Instance.RegisterCommand(PlatformPayment.mId, PlatformPayment);

            // Set only after every registration above has returned, so an exception anywhere
            // earlier leaves it false and the next call retries the full list.
            isDone = true;
		
        }

        /// <summary>
        /// Counter for GetDynamicID. It starts at 50000 and only moves up, and it is kept apart
        /// from the NetworkCmd ids registered in Initialize.
        /// </summary>
        private static uint DynamicID = 50000;
        /// <summary>
        /// Builds and registers one command in a single call. Unlike the inline blocks, it writes
        /// all three flags, so each command it makes gets explicit values: block true, loginServer
        /// false and backGround false unless the caller passes others.
        /// </summary>
        private static void RegisterCommand(NetworkCmd id, string url, string runtimeClass, bool block = true, bool loginServer = false, bool backGround = false)
        {
            NetworkCommand command = new NetworkCommand();
            // The enum is cast to uint here, so callers pass a typed NetworkCmd; the cast does not
            // check that the value is a defined member.
            command.mId = (uint)id;
            command.mUrl = url;
            command.mRuntimeClass = runtimeClass;
            command.isBlock = block;
            command.loginServer = loginServer;
            command.isBackGround = backGround;
            // Keyed by command.mId just as the inline blocks are, so commands from the helper and
            // from the inline blocks share one key space.
            NetworkHandler.Instance.RegisterCommand(command.mId, command);
        }

        /// <summary>
        /// Returns the current counter value and then increments it, so the first call gives 50000
        /// and the second 50001. In C#'s default unchecked context the uint wraps to 0 after
        /// 4294967295.
        /// </summary>
        public static uint GetDynamicID()
        {
            return DynamicID++;
        }

		
	}
}
