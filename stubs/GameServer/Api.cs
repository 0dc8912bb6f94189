// Stand-in for the game's server: the endpoints, one per url of the client's ApiModels, each
// computing its reply from the request, the player's state and the seed master data.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        const int NotClear = (int)GameDef.MISSION_STATUS.NOT_CLEAR;
        const int Clear = (int)GameDef.MISSION_STATUS.CLEAR;
        const int Received = (int)GameDef.MISSION_STATUS.RECEIVED;

        void AddRoutes()
        {
            On<UsersRegisterApiModel, UsersRegisterApiModel.Parameter>(Register, false);
            On<UsersAllInfoApiModel, UsersAllInfoApiModel.Parameter>(AllInfo);
            On<TutorialsCompleteApiModel, TutorialsCompleteApiModel.Parameter>(TutorialComplete);
            On<UserInsectsInsectListApiModel, UserInsectsInsectListApiModel.Parameter>(InsectList);
            On<UserInsectsFeedApiModel, UserInsectsFeedApiModel.Parameter>(Feed);
            On<UserInsectsEvolveApiModel, UserInsectsEvolveApiModel.Parameter>(Evolve);
            On<UserInsectsSellApiModel, UserInsectsSellApiModel.Parameter>(Sell);
            On<UsersChangeDeckApiModel, UsersChangeDeckApiModel.Parameter>(ChangeDeck);
            On<GachasGachaListApiModel, GachasGachaListApiModel.Parameter>(GachaList);
            On<GachasExecGachaApiModel, GachasExecGachaApiModel.Parameter>(ExecGacha);
            On<UsersRecoverStaminaApiModel, UsersRecoverStaminaApiModel.Parameter>(RecoverStamina);
            On<BillingsSaveReceiptApiModel, BillingsSaveReceiptApiModel.Parameter>(SaveReceipt);
            On<UserPresentsReceiveApiModel, UserPresentsReceiveApiModel.Parameter>(ReceivePresent);
            On<MissionsMissionListApiModel, MissionsMissionListApiModel.Parameter>(MissionList);
            On<MissionsDailyReceiveApiModel, MissionsDailyReceiveApiModel.Parameter>(DailyReceive);
            On<MissionsExchangeRewardApiModel, MissionsExchangeRewardApiModel.Parameter>(ExchangeReward);
            On<QuestsQuestListApiModel, QuestsQuestListApiModel.Parameter>(QuestList);
            On<QuestsStartApiModel, QuestsStartApiModel.Parameter>(QuestStart);
            On<QuestsFinishApiModel, QuestsFinishApiModel.Parameter>(QuestFinish);
            On<QuestsGreetApiModel, QuestsGreetApiModel.Parameter>(Greet);
            On<LabosAllInfoApiModel, LabosAllInfoApiModel.Parameter>(LaboAllInfo);
            On<LabosFillApiModel, LabosFillApiModel.Parameter>(LaboFill);
            On<DictionariesAllInfoApiModel, DictionariesAllInfoApiModel.Parameter>(DictionaryAllInfo);
            On<DebugsAddLaboExpApiModel, DebugsAddLaboExpApiModel.Parameter>(DebugAddLaboExp);
            On<DebugsUpdateLaboLevelApiModel, DebugsUpdateLaboLevelApiModel.Parameter>(DebugUpdateLaboLevel);
            On<DebugsUpdateUserInsectLevelApiModel, DebugsUpdateUserInsectLevelApiModel.Parameter>(DebugUpdateUserInsectLevel);
            On<DebugsAddUserInsectApiModel, DebugsAddUserInsectApiModel.Parameter>(DebugAddUserInsect);
            On<DebugsAddUserItemApiModel, DebugsAddUserItemApiModel.Parameter>(DebugAddUserItem);
            On<DebugsAddMissionPointApiModel, DebugsAddMissionPointApiModel.Parameter>(DebugAddMissionPoint);
            On<DebugsResetMissionInfoApiModel, DebugsResetMissionInfoApiModel.Parameter>(DebugResetMission);
            On<DebugsOpenAllDictionaryApiModel, DebugsOpenAllDictionaryApiModel.Parameter>(DebugOpenAllDictionary);
            On<DebugsCloseAllDictionaryApiModel, DebugsCloseAllDictionaryApiModel.Parameter>(DebugCloseAllDictionary);
        }

        // ---- users, tutorial -------------------------------------------------------------

        UsersRegisterApiModel Register(PlayerState none, UsersRegisterApiModel.Parameter a)
        {
            var p = new PlayerState();
            p.Token = Guid.NewGuid().ToString("N");
            p.User = new UserModel { id = nextUserId++, name = a.userName ?? "", level = 1, exp = 0, stamina = Seed.newPlayer.stamina, staminaLastUsed = 0, comment = "" };
            p.Tickets = Seed.newPlayer.tickets;
            for (int i = 0; i < 3 && i < Seed.newPlayer.deck.Count; i++)
            {
                SeedDeckInsect d = Seed.newPlayer.deck[i];
                p.Deck[i] = AddInsect(p, d.insectId, d.growth, d.sex, d.level, 1, 3).id;
            }
            foreach (List<int> pair in Seed.newPlayer.items)
                AddItem(p, pair[0], pair[1]);
            foreach (SeedItemNum pr in Seed.newPlayer.presents)
                p.Presents.Add(new UserPresentModel { id = nextPresentId++, item = Item(pr.itemId), num = pr.num, message = pr.message, created = UnixNow() });
            Players[p.Token] = p;
            issuedToken = p.Token;
            return new UsersRegisterApiModel();
        }

        UsersAllInfoApiModel AllInfo(PlayerState p, UsersAllInfoApiModel.Parameter a)
        {
            EnsureMissions(p);
            var m = new UsersAllInfoApiModel();
            var c = m.content;
            c.user = p.User;
            c.userDeck = DeckModel(p);
            c.userItems = UserItems(p);
            c.userPresents = p.Presents;
            c.greetNum = p.GreetNum;
            c.greetRewards = new List<QuestGreetRewardModel>(p.GreetRewards);
            c.isDay = IsDay();
            c.noticeVersion = Seed.noticeVersion;
            c.isMissionNotice = p.DailyMissions.Exists(x => x.status == Clear);
            c.productIds = Seed.productIds;
            c.gachaProductId = Seed.gachaProductId;
            c.staminaProductId = Seed.staminaProductId;
            c.insectMaxLevels = Seed.insectMaxLevels;
            c.insectLevels = InsectLevels();
            // The client shows greetings only once the tutorial is done; then they are handed over once.
            if (p.TutorialCompleted)
            {
                p.GreetNum = 0;
                p.GreetRewards.Clear();
            }
            return m;
        }

        TutorialsCompleteApiModel TutorialComplete(PlayerState p, TutorialsCompleteApiModel.Parameter a)
        {
            string name = (a.userName ?? "").Trim();
            Check(name.Length > 0, "名前を入力してください。");
            Check(name.Length <= 12, "名前は12文字以内で入力してください。");
            p.User.name = name;
            p.TutorialCompleted = true;
            var m = new TutorialsCompleteApiModel();
            m.content.user = p.User;
            return m;
        }

        UsersRecoverStaminaApiModel RecoverStamina(PlayerState p, UsersRecoverStaminaApiModel.Parameter a)
        {
            var m = new UsersRecoverStaminaApiModel();
            m.content.user = p.User;
            if (TakeReceipt(p, Seed.staminaProductId) == null)
                return Fail(m, ErrorNothingToDeliver, "購入済みのスタミナはすでに受け取っています。");
            SettleStamina(p);
            p.User.stamina += 5;
            return m;
        }

        BillingsSaveReceiptApiModel SaveReceipt(PlayerState p, BillingsSaveReceiptApiModel.Parameter a)
        {
            Check(a.productId != null && Seed.productIds.Contains(a.productId), "不明な商品です。");
            bool known = !string.IsNullOrEmpty(a.transactionId) && p.Receipts.Exists(r => r.TransactionId == a.transactionId);
            if (!known)
                p.Receipts.Add(new Receipt { ProductId = a.productId, TransactionId = a.transactionId, Data = a.receipt, Option = a.option, Yen = a.yen });
            return new BillingsSaveReceiptApiModel();
        }

        // ---- insects ---------------------------------------------------------------------

        UserInsectsInsectListApiModel InsectList(PlayerState p, UserInsectsInsectListApiModel.Parameter a)
        {
            var m = new UserInsectsInsectListApiModel();
            m.content.userInsects = p.Insects.OrderBy(x => x.id).Select(x => Out(p, x)).ToList();
            return m;
        }

        UserInsectsFeedApiModel Feed(PlayerState p, UserInsectsFeedApiModel.Parameter a)
        {
            UserInsectModel ui = Owned(p, a.userInsectId);
            ItemModel item = Item(a.useItemId);
            Check(item != null && item.type == 1, "えさではありません。");
            Check(Held(p, item.id) > 0, "そのえさを持っていません。");
            Check(item.target == Species(ui.insectId).element, "この虫はそのえさを食べません。");
            int max = MaxLevel(ui.growth);
            Check(ui.level < max, "これ以上レベルが上がりません。");
            UserInsectModel before = Copy(Out(p, ui));
            int add;
            int.TryParse(item.param, out add);
            AddItem(p, item.id, -1);
            ui.exp += add;
            while (ui.level < max && ui.exp >= LevelExp(ui.level))
            {
                ui.exp -= LevelExp(ui.level);
                ui.level++;
            }
            if (ui.level >= max) ui.exp = 0;
            ui.affection = Math.Min(256, ui.affection + 5);
            Progress(p, GameDef.DAILY_MISSION_TYPE.FEED_COUNT, dm => true);
            var m = new UserInsectsFeedApiModel();
            m.content.userItems = UserItems(p);
            m.content.userInsect = Out(p, ui);
            m.content.beforeUserInsect = before;
            m.content.addExp = add;
            return m;
        }

        UserInsectsEvolveApiModel Evolve(PlayerState p, UserInsectsEvolveApiModel.Parameter a)
        {
            UserInsectModel ui = Owned(p, a.userInsectId);
            SeedInsect s = Species(ui.insectId);
            int gi = s.growths.IndexOf(ui.growth);
            Check(gi + 1 < s.growths.Count, "これ以上進化できません。");
            Check(ui.level >= MaxLevel(ui.growth), "レベルが最大になっていません。");
            List<int> materials = s.evolve[gi];
            for (int i = 0; i + 1 < materials.Count; i += 2)
                Check(Held(p, materials[i]) >= materials[i + 1], "進化の素材が足りません。");
            UserInsectModel before = Copy(Out(p, ui));
            for (int i = 0; i + 1 < materials.Count; i += 2)
                AddItem(p, materials[i], -materials[i + 1]);
            ui.growth = s.growths[gi + 1];
            ui.level = 1;
            ui.exp = 0;
            bool isNew = Record(p, ui.insectId, ui.sex, ui.growth, ui.colorId);
            Progress(p, GameDef.DAILY_MISSION_TYPE.EVOLVE_COUNT, dm => dm.target == 0 || dm.target == s.element);
            var m = new UserInsectsEvolveApiModel();
            m.content.isNew = isNew;
            m.content.userInsect = Out(p, ui);
            m.content.isGotImago = ui.isGotImago;
            m.content.userItems = UserItems(p);
            m.content.beforeUserInsect = before;
            return m;
        }

        UserInsectsSellApiModel Sell(PlayerState p, UserInsectsSellApiModel.Parameter a)
        {
            UserInsectModel ui = Owned(p, a.userInsectId);
            Check(Array.IndexOf(p.Deck, ui.id) < 0, "ファームにいる虫は手放せません。");
            InsectSellItemModel sellItem = Out(p, ui).insectSellItem;
            p.Insects.Remove(ui);
            AddItem(p, sellItem.itemId, sellItem.itemNum);
            var m = new UserInsectsSellApiModel();
            m.content.insectSellItem = sellItem;
            m.content.userItems = UserItems(p);
            return m;
        }

        UsersChangeDeckApiModel ChangeDeck(PlayerState p, UsersChangeDeckApiModel.Parameter a)
        {
            int src = Array.IndexOf(p.Deck, a.srcUserInsectId);
            Check(src >= 0, "入れ替える虫がファームにいません。");
            Owned(p, a.dstUserInsectId);
            int dst = Array.IndexOf(p.Deck, a.dstUserInsectId);
            if (dst >= 0) p.Deck[dst] = a.srcUserInsectId;
            p.Deck[src] = a.dstUserInsectId;
            var m = new UsersChangeDeckApiModel();
            m.content.userDeck = DeckModel(p);
            return m;
        }

        // ---- gacha, presents, missions ---------------------------------------------------

        GachasGachaListApiModel GachaList(PlayerState p, GachasGachaListApiModel.Parameter a)
        {
            var m = new GachasGachaListApiModel();
            m.content.gachas = OpenGachas(p).Select(g => GachaOf(p, g)).ToList();
            m.content.productId = Seed.gachaProductId;
            m.content.canUseMovie = CanUseMovie(p);
            m.content.ticketNum = p.Tickets;
            return m;
        }

        GachasExecGachaApiModel ExecGacha(PlayerState p, GachasExecGachaApiModel.Parameter a)
        {
            SeedGacha g = OpenGachas(p).Find(x => x.id == a.gachaId);
            Check(g != null, "このたまごはまだ手に入りません。");
            Check(!(a.useMovie && a.useTicket), "支払い方法が正しくありません。");
            var m = new GachasExecGachaApiModel();
            var c = m.content;
            if (a.useTicket)
            {
                Check(p.Tickets > 0, "チケットがありません。");
                p.Tickets--;
            }
            else if (a.useMovie)
            {
                Check(CanUseMovie(p), "動画で卵をもらえるのは1日1回です。");
                p.MovieUsedDate = Today();
            }
            else if (TakeReceipt(p, Seed.gachaProductId) == null)
            {
                c.canUseMovie = CanUseMovie(p);
                c.ticketNum = p.Tickets;
                return Fail(m, ErrorNothingToDeliver, "購入済みの卵はすでに受け取っています。");
            }
            SeedInsect s = Species(g.pool[Random.Next(g.pool.Count)]);
            bool isNew;
            UserInsectModel ui = AddInsect(p, s.id, s.growths[0], Random.Next(1, 3), 1, 0, 0, out isNew);
            GachaModel gm = GachaOf(p, g);
            c.isNew = isNew;
            c.isGotImago = ui.isGotImago;
            c.userInsect = ui;
            c.canUseMovie = CanUseMovie(p);
            c.ticketNum = p.Tickets;
            c.itemCount = gm.itemCount;
            c.getCount = gm.getCount;
            return m;
        }

        UserPresentsReceiveApiModel ReceivePresent(PlayerState p, UserPresentsReceiveApiModel.Parameter a)
        {
            UserPresentModel present = p.Presents.Find(x => x.id == a.userPresentId);
            Check(present != null, "プレゼントが見つかりません。");
            AddItem(p, present.item.id, present.num);
            p.Presents.Remove(present);
            var m = new UserPresentsReceiveApiModel();
            m.content.userPresents = p.Presents;
            m.content.userItems = UserItems(p);
            return m;
        }

        MissionsMissionListApiModel MissionList(PlayerState p, MissionsMissionListApiModel.Parameter a)
        {
            EnsureMissions(p);
            var m = new MissionsMissionListApiModel();
            m.content.userMissionStatus = p.MissionStatus;
            m.content.userDailyMissions = p.DailyMissions;
            m.content.missionRewards = MissionRewards(p);
            return m;
        }

        MissionsDailyReceiveApiModel DailyReceive(PlayerState p, MissionsDailyReceiveApiModel.Parameter a)
        {
            EnsureMissions(p);
            UserDailyMissionModel um = p.DailyMissions.Find(x => x.slot == a.slot);
            Check(um != null, "ミッションが見つかりません。");
            Check(um.status == Clear, um.status == Received ? "すでに受け取っています。" : "まだ達成していません。");
            um.status = Received;
            p.MissionStatus.point += um.dailyMission.point;
            var m = new MissionsDailyReceiveApiModel();
            m.content.userMissionStatus = p.MissionStatus;
            m.content.userDailyMission = um;
            return m;
        }

        MissionsExchangeRewardApiModel ExchangeReward(PlayerState p, MissionsExchangeRewardApiModel.Parameter a)
        {
            MissionRewardModel reward = MissionRewards(p).Find(x => x.id == a.missionRewardId);
            Check(reward != null, "交換できる報酬が見つかりません。");
            Check(p.MissionStatus.point >= reward.point, "ポイントが足りません。");
            p.MissionStatus.point -= reward.point;
            var m = new MissionsExchangeRewardApiModel();
            if (reward.type == 2)
            {
                p.UnlockedGachaIds.Add(reward.gacha.id);
                m.content.receivedMessage = "「" + reward.gacha.name + "」\nが解放されました！";
            }
            else
            {
                int num = Seed.missionRewards.Find(x => x.id == reward.id).num;
                AddItem(p, reward.item.id, num);
                m.content.receivedMessage = FormatUtil.GetItemNumString(reward.item.name, num, "x") + "\nを手に入れました！";
            }
            m.content.userMissionStatus = p.MissionStatus;
            m.content.userItems = UserItems(p);
            return m;
        }

        // ---- quests ----------------------------------------------------------------------

        QuestsQuestListApiModel QuestList(PlayerState p, QuestsQuestListApiModel.Parameter a)
        {
            var maps = Seed.questMaps.Where(x => !x.tutorial).OrderBy(x => x.level).ThenBy(x => x.id).ToList();
            SeedMap next = maps.FirstOrDefault(x => x.level > p.User.level);
            var m = new QuestsQuestListApiModel();
            m.content.questMaps = maps.Where(x => x.level <= p.User.level).Select(MapOf).ToList();
            m.content.nextQuestMap = next == null ? new NextQuestMapModel()
                : new NextQuestMapModel { id = next.id, type = next.type, name = next.name, level = next.level };
            return m;
        }

        QuestsStartApiModel QuestStart(PlayerState p, QuestsStartApiModel.Parameter a)
        {
            SeedMap map = Seed.questMaps.Find(x => x.id == a.questMapId);
            BaseGameMapData layout = QuestUtil.CreateGameMapData(a.questMapId);
            Check(map != null && layout != null, "探索先が見つかりません。");
            Check(map.tutorial || map.level <= p.User.level, "この探索先はまだ解放されていません。");
            if (!map.tutorial) UseStamina(p);
            // One spot per position the client's map layout places, as MapField numbers them from 1.
            var spots = new List<QuestMapSpotModel>();
            for (int n = 1; n <= 100; n++)
            {
                UnityEngine.Vector2 pos = layout.GetSpotPosition(n);
                if (pos.x == 0f && pos.y == 0f) break;
                spots.Add(CreateSpot(p, map.spots[(n - 1) % map.spots.Count]));
            }
            p.QuestMapId = map.id;
            p.QuestSpots = spots;
            var m = new QuestsStartApiModel();
            m.content.userDeck = DeckModel(p);
            m.content.questMap = MapOf(map);
            m.content.questMapSpots = spots;
            m.content.isDay = IsDay();
            return m;
        }

        QuestMapSpotModel CreateSpot(PlayerState p, SeedSpot t)
        {
            var spot = new QuestMapSpotModel
            {
                hash = NewHash(), name = t.name, imageType = t.imageType, colorType = t.colorType,
                questMapInsects = new List<QuestMapInsectModel>(),
                questMapObstacles = new List<QuestMapObstacleModel>(),
                questDropItems = new List<QuestDropItemModel>(),
            };
            foreach (SeedObstacle o in t.obstacles)
                spot.questMapObstacles.Add(new QuestMapObstacleModel { hash = NewHash(), id = o.id, name = o.name, position = o.position, hideTypes = new List<int>(o.hideTypes) });
            foreach (SeedSpotInsect si in t.insects)
            {
                if (Random.Next(100) >= si.rate) continue;
                SeedInsect s = Species(si.insectId);
                int gi = Math.Max(0, s.growths.IndexOf(si.growth));
                int sex = Random.Next(1, 3);
                spot.questMapInsects.Add(new QuestMapInsectModel
                {
                    hash = NewHash(),
                    obstacleHash = 0 <= si.under && si.under < spot.questMapObstacles.Count ? spot.questMapObstacles[si.under].hash : "",
                    insectId = s.id, growth = si.growth, sex = sex, colorId = Random.Next(1, s.colorNum + 1),
                    size = Random.Next(1, 6), sizeRate = SizeRate(s, gi, sex), moveType = s.moveTypes[gi],
                    position = si.position, escapeRate = si.escapeRate, isHide = si.isHide, isGotImago = GotImago(p, s.id),
                    exp = si.exp, insect = InsectOf(s), item = si.itemId != 0 ? Item(si.itemId) : new ItemModel(),
                });
            }
            foreach (SeedDrop d in t.drops)
                if (Random.Next(100) < d.rate)
                    spot.questDropItems.Add(new QuestDropItemModel { hash = NewHash(), item = Item(d.itemId) });
            return spot;
        }

        QuestsFinishApiModel QuestFinish(PlayerState p, QuestsFinishApiModel.Parameter a)
        {
            Check(p.QuestMapId != 0 && p.QuestSpots != null, "探索が始まっていません。");
            SeedMap map = Seed.questMaps.Find(x => x.id == p.QuestMapId);
            var m = new QuestsFinishApiModel();
            var c = m.content;
            c.insectItems = new List<QuestResultItemModel>();
            c.dropItems = new List<QuestResultItemModel>();
            var counted = new HashSet<string>();
            foreach (QuestResultHashModel h in a.insectHashes ?? new List<QuestResultHashModel>())
            {
                QuestMapInsectModel qi = QuestSpotsOf(p, h).SelectMany(s => s.questMapInsects).FirstOrDefault(x => x.hash == h.hash);
                if (qi == null || !counted.Add(qi.hash)) continue;
                bool isNew;
                AddInsect(p, qi.insectId, qi.growth, qi.sex, 1, qi.colorId, qi.size, out isNew);
                c.insectNum++;
                c.exp += qi.exp;
                if (qi.item != null && qi.item.id != 0)
                {
                    AddItem(p, qi.item.id, 1);
                    AddResult(c.insectItems, qi.item);
                }
                Progress(p, GameDef.DAILY_MISSION_TYPE.TARGET, dm => dm.questMap != null && dm.questMap.id == map.id && dm.insectId == qi.insectId
                    && (dm.growth == 0 || dm.growth == qi.growth) && (dm.sex == 0 || dm.sex == qi.sex)
                    && (dm.colorType == 0 || qi.growth != 5 || dm.colorType == qi.colorId));
            }
            foreach (QuestResultHashModel h in a.itemHashes ?? new List<QuestResultHashModel>())
            {
                QuestDropItemModel drop = QuestSpotsOf(p, h).SelectMany(s => s.questDropItems).FirstOrDefault(x => x.hash == h.hash);
                if (drop == null || !counted.Add(drop.hash)) continue;
                AddItem(p, drop.item.id, 1);
                AddResult(c.dropItems, drop.item);
            }
            p.LaboStatus.havingExp += c.exp;
            foreach (int id in p.Deck)
            {
                UserInsectModel ui = p.Insects.Find(x => x.id == id);
                if (ui != null) ui.affection = Math.Min(256, ui.affection + 10);
            }
            if (!map.tutorial)
            {
                Progress(p, GameDef.DAILY_MISSION_TYPE.QUEST_COUNT, dm => dm.questMap == null || dm.questMap.id == map.id);
                var others = Players.Values.Where(x => x != p && x.TutorialCompleted).Concat(OtherPlayers).ToList();
                if (others.Count > 0)
                {
                    PlayerState o = others[Random.Next(others.Count)];
                    c.encounteredUser = new UserModel { id = o.User.id, name = o.User.name, level = o.User.level, comment = o.User.comment };
                    c.encounteredUserDeck = DeckModel(o);
                    p.EncounteredUserId = o.User.id;
                }
            }
            p.QuestMapId = 0;
            p.QuestSpots = null;
            return m;
        }

        IEnumerable<QuestMapSpotModel> QuestSpotsOf(PlayerState p, QuestResultHashModel h)
        {
            return p.QuestSpots.Where(s => string.IsNullOrEmpty(h.spotHash) || s.hash == h.spotHash);
        }

        static void AddResult(List<QuestResultItemModel> list, ItemModel item)
        {
            QuestResultItemModel r = list.Find(x => x.item.id == item.id);
            if (r == null) list.Add(r = new QuestResultItemModel { item = item });
            r.num++;
        }

        QuestsGreetApiModel Greet(PlayerState p, QuestsGreetApiModel.Parameter a)
        {
            Check(a.targetUserId != 0 && a.targetUserId == p.EncounteredUserId, "あいさつできる相手がいません。");
            p.EncounteredUserId = 0;
            PlayerState target = FindById(a.targetUserId);
            if (target != null)
            {
                target.GreetNum++;
                target.GreetRewards.Add(GrantGreetReward(target));
            }
            Progress(p, GameDef.DAILY_MISSION_TYPE.GREET_COUNT, dm => dm.questMap == null || dm.questMap.id == a.questMapId);
            var m = new QuestsGreetApiModel();
            m.content.greetReward = GrantGreetReward(p);
            return m;
        }

        /// <summary>A random greet reward, given at once: an item, or lab data (item id 0) into the stored exp.</summary>
        QuestGreetRewardModel GrantGreetReward(PlayerState p)
        {
            SeedItemNum r = Seed.greetRewards[Random.Next(Seed.greetRewards.Count)];
            if (r.itemId == 0)
            {
                p.LaboStatus.havingExp += r.num;
                return new QuestGreetRewardModel { item = new ItemModel(), itemNum = r.num };
            }
            AddItem(p, r.itemId, r.num);
            return new QuestGreetRewardModel { item = Item(r.itemId), itemNum = r.num };
        }

        // ---- labo, dictionary ------------------------------------------------------------

        LabosAllInfoApiModel LaboAllInfo(PlayerState p, LabosAllInfoApiModel.Parameter a)
        {
            var m = new LabosAllInfoApiModel();
            m.content.user = p.User;
            m.content.userLaboStatus = p.LaboStatus;
            m.content.userItems = UserItems(p);
            m.content.isReleaseInsectBook = p.User.level >= Seed.insectBookLevel;
            m.content.maxLaboLevel = Seed.maxLaboLevel;
            m.content.laboLevels = Seed.laboLevels;
            return m;
        }

        /// <summary>
        /// Moves stored exp into the labo exp, at most up to the next level (the client animates one
        /// level-up per fill); what is left stays stored for the next fill.
        /// </summary>
        LabosFillApiModel LaboFill(PlayerState p, LabosFillApiModel.Parameter a)
        {
            UserModel u = p.User;
            LaboLevelModel level = UserUtil.GetLaboLevelModel(Seed.laboLevels, u.level);
            var m = new LabosFillApiModel();
            m.content.storyScenes = new List<StorySceneModel>();
            if (u.level < Seed.maxLaboLevel && level != null)
            {
                int move = Math.Min(p.LaboStatus.havingExp, Math.Max(0, level.exp - u.exp));
                u.exp += move;
                p.LaboStatus.havingExp -= move;
                if (u.exp >= level.exp)
                {
                    u.level++;
                    u.exp = 0;
                    m.content.isLevelUp = true;
                    m.content.isReviewRequest = u.level == Seed.reviewRequestLevel;
                    SeedStory story = Seed.laboStories.Find(x => x.level == u.level);
                    if (story != null)
                        foreach (string message in story.messages)
                            m.content.storyScenes.Add(StoryUtil.CreateStorySeneModel(0, null, 1, Seed.laboStoryTeller, message, 1));
                }
            }
            m.content.isReleaseInsectBook = u.level >= Seed.insectBookLevel;
            m.content.user = u;
            m.content.userLaboStatus = p.LaboStatus;
            return m;
        }

        DictionariesAllInfoApiModel DictionaryAllInfo(PlayerState p, DictionariesAllInfoApiModel.Parameter a)
        {
            var m = new DictionariesAllInfoApiModel();
            m.content.userDictionaryGroups = new List<UserDictionaryGroupModel>();
            foreach (SeedInsect s in Seed.insects.OrderBy(x => x.order))
            {
                UserDictionaryModel d;
                p.Dictionary.TryGetValue(s.id, out d);
                bool got = d != null && (d.maleGrowths.Count > 0 || d.femaleGrowths.Count > 0);
                m.content.userDictionaryGroups.Add(new UserDictionaryGroupModel
                {
                    insect = InsectOf(s),
                    dictionaryOrder = s.order,
                    growths = new List<int>(s.growths),
                    maleSizeRates = new List<int>(s.sizeRates),
                    femaleSizeRates = new List<int>(s.femaleSizeRates ?? s.sizeRates),
                    colorNum = s.colorNum,
                    isComplete = got && s.growths.All(g => d.maleGrowths.Contains(g) && d.femaleGrowths.Contains(g))
                        && d.maleColorIds.Count >= s.colorNum && d.femaleColorIds.Count >= s.colorNum,
                    isGotImago = GotImago(p, s.id),
                    // insectId 0 marks a species not met yet (the client shows "?" and no detail).
                    userDictionary = got ? d : NewDictionary(0),
                });
            }
            return m;
        }

        // ---- debug -----------------------------------------------------------------------

        DebugsAddLaboExpApiModel DebugAddLaboExp(PlayerState p, DebugsAddLaboExpApiModel.Parameter a)
        {
            // Lab data is added to the stored amount, which the Labo's transfer button then fills.
            p.LaboStatus.havingExp = Math.Max(0, p.LaboStatus.havingExp + a.exp);
            return new DebugsAddLaboExpApiModel();
        }

        DebugsUpdateLaboLevelApiModel DebugUpdateLaboLevel(PlayerState p, DebugsUpdateLaboLevelApiModel.Parameter a)
        {
            Check(1 <= a.level && a.level <= Seed.maxLaboLevel, "レベルは1から" + Seed.maxLaboLevel + "です。");
            p.User.level = a.level;
            p.User.exp = 0;
            return new DebugsUpdateLaboLevelApiModel();
        }

        DebugsUpdateUserInsectLevelApiModel DebugUpdateUserInsectLevel(PlayerState p, DebugsUpdateUserInsectLevelApiModel.Parameter a)
        {
            UserInsectModel ui = Owned(p, a.userInsectId);
            Check(a.level >= 1, "レベルは1以上です。");
            ui.level = Math.Min(a.level, MaxLevel(ui.growth));
            ui.exp = 0;
            return new DebugsUpdateUserInsectLevelApiModel();
        }

        DebugsAddUserInsectApiModel DebugAddUserInsect(PlayerState p, DebugsAddUserInsectApiModel.Parameter a)
        {
            SeedInsect s = Species(a.insectId);
            Check(s != null, "虫が見つかりません。");
            Check(s.growths.Contains(a.growth), "その成長段階はありません。");
            Check(a.sex == 1 || a.sex == 2, "性別は1か2です。");
            bool isNew;
            AddInsect(p, s.id, a.growth, a.sex, 1, 0, 0, out isNew);
            return new DebugsAddUserInsectApiModel();
        }

        DebugsAddUserItemApiModel DebugAddUserItem(PlayerState p, DebugsAddUserItemApiModel.Parameter a)
        {
            Check(Item(a.itemId) != null, "アイテムが見つかりません。");
            AddItem(p, a.itemId, a.num);
            return new DebugsAddUserItemApiModel();
        }

        DebugsAddMissionPointApiModel DebugAddMissionPoint(PlayerState p, DebugsAddMissionPointApiModel.Parameter a)
        {
            p.MissionStatus.point = Math.Max(0, p.MissionStatus.point + a.point);
            return new DebugsAddMissionPointApiModel();
        }

        DebugsResetMissionInfoApiModel DebugResetMission(PlayerState p, DebugsResetMissionInfoApiModel.Parameter a)
        {
            // Today's daily missions start over and the points go back to 0; opened gachas stay open.
            p.MissionDate = null;
            EnsureMissions(p);
            p.MissionStatus.point = 0;
            return new DebugsResetMissionInfoApiModel();
        }

        DebugsOpenAllDictionaryApiModel DebugOpenAllDictionary(PlayerState p, DebugsOpenAllDictionaryApiModel.Parameter a)
        {
            foreach (SeedInsect s in Seed.insects)
                foreach (int sex in new[] { 1, 2 })
                    foreach (int growth in s.growths)
                        for (int color = 1; color <= (growth == 5 ? s.colorNum : 1); color++)
                            Record(p, s.id, sex, growth, color);
            return new DebugsOpenAllDictionaryApiModel();
        }

        DebugsCloseAllDictionaryApiModel DebugCloseAllDictionary(PlayerState p, DebugsCloseAllDictionaryApiModel.Parameter a)
        {
            p.Dictionary.Clear();
            return new DebugsCloseAllDictionaryApiModel();
        }

        // ---- helpers ---------------------------------------------------------------------

        SeedInsect Species(int id) { return Seed.insects.Find(x => x.id == id); }
        ItemModel Item(int id) { return Seed.items.Find(x => x.id == id); }
        static InsectModel InsectOf(SeedInsect s) { return new InsectModel { id = s.id, element = s.element, name = s.name, description = s.description }; }
        static QuestMapModel MapOf(SeedMap map) { return new QuestMapModel { id = map.id, type = map.type, name = map.name }; }
        static string NewHash() { return Guid.NewGuid().ToString("N"); }
        long UnixNow() { return Now().ToUnixTimeSeconds(); }
        string Today() { return Now().ToString("yyyy-MM-dd"); }
        bool IsDay() { int hour = Now().Hour; return 6 <= hour && hour < 18; }
        bool CanUseMovie(PlayerState p) { return p.MovieUsedDate != Today(); }
        int MaxLevel(int growth) { return InsectUtil.GetMaxLevel(Seed.insectMaxLevels, growth); }
        int LevelExp(int level) { return 1 <= level && level <= Seed.insectLevelExps.Count ? Seed.insectLevelExps[level - 1] : int.MaxValue; }
        int SizeRate(SeedInsect s, int gi, int sex) { return (sex == 2 && s.femaleSizeRates != null ? s.femaleSizeRates : s.sizeRates)[gi]; }

        List<InsectLevelModel> InsectLevels()
        {
            return Seed.insectLevelExps.Select((exp, i) => new InsectLevelModel { level = i + 1, exp = exp }).ToList();
        }

        UserInsectModel Owned(PlayerState p, int userInsectId)
        {
            UserInsectModel ui = p.Insects.Find(x => x.id == userInsectId);
            Check(ui != null, "その虫は持っていません。");
            return ui;
        }

        int Held(PlayerState p, int itemId)
        {
            int n;
            return p.Items.TryGetValue(itemId, out n) ? n : 0;
        }

        void AddItem(PlayerState p, int itemId, int num)
        {
            int n = Held(p, itemId) + num;
            if (n > 0) p.Items[itemId] = n;
            else p.Items.Remove(itemId);
        }

        List<UserItemModel> UserItems(PlayerState p)
        {
            return p.Items.Where(x => x.Value > 0).OrderBy(x => x.Key).Select(x => new UserItemModel { item = Item(x.Key), num = x.Value }).ToList();
        }

        UserDeckModel DeckModel(PlayerState p)
        {
            Func<int, UserInsectModel> slot = i => Out(p, p.Insects.Find(x => x.id == p.Deck[i]));
            return new UserDeckModel { userInsect1 = slot(0), userInsect2 = slot(1), userInsect3 = slot(2) };
        }

        UserInsectModel AddInsect(PlayerState p, int insectId, int growth, int sex, int level, int colorId, int size)
        {
            bool isNew;
            return AddInsect(p, insectId, growth, sex, level, colorId, size, out isNew);
        }

        /// <summary>A new insect for the player (colour and size random when 0), recorded in the dictionary.</summary>
        UserInsectModel AddInsect(PlayerState p, int insectId, int growth, int sex, int level, int colorId, int size, out bool isNew)
        {
            SeedInsect s = Species(insectId);
            var ui = new UserInsectModel
            {
                id = nextUserInsectId++, insectId = insectId, growth = growth, sex = sex,
                colorId = colorId > 0 ? colorId : Random.Next(1, s.colorNum + 1),
                sizeType = size > 0 ? size : Random.Next(1, 6), level = Math.Max(1, level),
            };
            isNew = Record(p, insectId, sex, growth, ui.colorId);
            p.Insects.Add(ui);
            return Out(p, ui);
        }

        /// <summary>Fills the fields a user insect takes from the master data and the dictionary.</summary>
        UserInsectModel Out(PlayerState p, UserInsectModel ui)
        {
            if (ui == null) return null;
            SeedInsect s = Species(ui.insectId);
            int gi = Math.Max(0, s.growths.IndexOf(ui.growth));
            ui.insect = InsectOf(s);
            ui.sizeRate = SizeRate(s, gi, ui.sex);
            ui.moveType = s.moveTypes[gi];
            ui.hp = s.hp + (ui.level - 1) * 2 + gi * 10 + (ui.sizeType - 3) * 5;
            ui.isGotImago = GotImago(p, s.id);
            var evolve = new InsectEvolveModel { nextGrowth = gi + 1 < s.growths.Count ? s.growths[gi + 1] : 0, materialItems = new List<InsectEvolveItemModel>() };
            if (gi < s.evolve.Count)
                for (int i = 0; i + 1 < s.evolve[gi].Count; i += 2)
                    evolve.materialItems.Add(new InsectEvolveItemModel { itemId = s.evolve[gi][i], itemName = Item(s.evolve[gi][i]).name, num = s.evolve[gi][i + 1] });
            ui.insectEvolve = evolve;
            ui.insectSellItem = new InsectSellItemModel { itemId = s.sell[0], itemName = Item(s.sell[0]).name, itemNum = s.sell[1] };
            return ui;
        }

        static UserDictionaryModel NewDictionary(int insectId)
        {
            return new UserDictionaryModel { insectId = insectId, maleGrowths = new List<int>(), maleColorIds = new List<int>(), femaleGrowths = new List<int>(), femaleColorIds = new List<int>() };
        }

        /// <summary>Records a growth (and an adult's colour) for the sex; true when it was not obtained before.</summary>
        bool Record(PlayerState p, int insectId, int sex, int growth, int colorId)
        {
            UserDictionaryModel d;
            if (!p.Dictionary.TryGetValue(insectId, out d)) p.Dictionary[insectId] = d = NewDictionary(insectId);
            List<int> growths = sex == 2 ? d.femaleGrowths : d.maleGrowths;
            List<int> colors = sex == 2 ? d.femaleColorIds : d.maleColorIds;
            bool isNew = false;
            if (!growths.Contains(growth)) { growths.Add(growth); growths.Sort(); isNew = true; }
            if (growth == 5 && !colors.Contains(colorId)) { colors.Add(colorId); colors.Sort(); isNew = true; }
            return isNew;
        }

        bool GotImago(PlayerState p, int insectId)
        {
            UserDictionaryModel d;
            return p.Dictionary.TryGetValue(insectId, out d) && (d.maleGrowths.Contains(5) || d.femaleGrowths.Contains(5));
        }

        /// <summary>Takes the stored stamina up to what the client shows: +1 per 600 s since last use, up to 5.</summary>
        void SettleStamina(PlayerState p)
        {
            UserModel u = p.User;
            if (u.stamina >= 5) return;
            if (u.staminaLastUsed <= 0) { u.stamina = 5; return; }
            long steps = (UnixNow() - u.staminaLastUsed) / 600;
            if (steps <= 0) return;
            if (u.stamina + steps >= 5) u.stamina = 5;
            else { u.stamina += (int)steps; u.staminaLastUsed += steps * 600; }
        }

        void UseStamina(PlayerState p)
        {
            SettleStamina(p);
            Check(p.User.stamina > 0, "スタミナが足りません。");
            // From full the recovery clock starts now; below full it keeps running.
            if (p.User.stamina >= 5) p.User.staminaLastUsed = UnixNow();
            p.User.stamina--;
        }

        /// <summary>Marks the first undelivered receipt of the product delivered and returns it, or null.</summary>
        Receipt TakeReceipt(PlayerState p, string productId)
        {
            Receipt r = p.Receipts.Find(x => !x.Delivered && x.ProductId == productId);
            if (r != null) r.Delivered = true;
            return r;
        }

        List<SeedGacha> OpenGachas(PlayerState p)
        {
            return Seed.gachas.Where(g => !g.locked || p.UnlockedGachaIds.Contains(g.id)).ToList();
        }

        GachaModel GachaOf(PlayerState p, SeedGacha g)
        {
            return new GachaModel { id = g.id, name = g.name, description = g.description, itemCount = g.pool.Count, getCount = g.pool.Count(id => p.Dictionary.ContainsKey(id)) };
        }

        /// <summary>Rewards the player's level allows; a gacha reward goes away once its gacha is open.</summary>
        List<MissionRewardModel> MissionRewards(PlayerState p)
        {
            return Seed.missionRewards
                .Where(r => r.level <= p.User.level && !(r.type == 2 && p.UnlockedGachaIds.Contains(r.gachaId)))
                .Select(r => new MissionRewardModel
                {
                    id = r.id, type = r.type, point = r.point, level = r.level,
                    item = r.itemId != 0 ? Item(r.itemId) : null,
                    gacha = r.type == 2 ? GachaOf(p, Seed.gachas.Find(g => g.id == r.gachaId)) : null,
                }).ToList();
        }

        /// <summary>Hands out the seed's daily missions (slots 0-9) once per local day.</summary>
        void EnsureMissions(PlayerState p)
        {
            if (p.MissionDate == Today()) return;
            p.MissionDate = Today();
            p.DailyMissions.Clear();
            for (int i = 0; i < Seed.dailyMissions.Count && i < 10; i++)
            {
                SeedDailyMission d = Seed.dailyMissions[i];
                SeedMap map = Seed.questMaps.Find(x => x.id == d.questMapId);
                p.DailyMissions.Add(new UserDailyMissionModel
                {
                    slot = i, status = NotClear, count = 0,
                    dailyMission = new DailyMissionModel
                    {
                        type = d.type, point = d.point, count = d.count, target = d.target, sex = d.sex,
                        questMap = map != null ? MapOf(map) : null, insectId = d.insectId, growth = d.growth, colorType = d.colorType,
                    },
                });
            }
        }

        void Progress(PlayerState p, GameDef.DAILY_MISSION_TYPE type, Func<DailyMissionModel, bool> matches)
        {
            EnsureMissions(p);
            foreach (UserDailyMissionModel um in p.DailyMissions)
            {
                if (um.status != NotClear || um.dailyMission.type != (int)type || !matches(um.dailyMission)) continue;
                um.count = Math.Min(um.count + 1, um.dailyMission.count);
                if (um.count >= um.dailyMission.count) um.status = Clear;
            }
        }

        PlayerState CreateSeededPlayer(SeedPlayer sp)
        {
            var p = new PlayerState { TutorialCompleted = true };
            p.User = new UserModel { id = sp.id, name = sp.name, level = sp.level, stamina = 5, comment = sp.comment ?? "" };
            for (int i = 0; i < 3 && i < sp.deck.Count; i++)
                p.Deck[i] = AddInsect(p, sp.deck[i].insectId, sp.deck[i].growth, sp.deck[i].sex, sp.deck[i].level, 1, 3).id;
            return p;
        }
    }
}
