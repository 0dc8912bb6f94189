// Stand-in for the game's server: each player's state as the server keeps it in memory, and the
// shape of the seed master data read from seed.json. Plain public fields, so tests can read and set them.
using System.Collections.Generic;

namespace GameServer
{
    /// <summary>One player. Insects, presents, missions and the dictionary are the client's own models.</summary>
    public class PlayerState
    {
        /// <summary>The insect2-token header value; null for a seeded other player.</summary>
        public string Token;
        /// <summary>id, name, labo level and exp, stamina and staminaLastUsed (unix seconds).</summary>
        public UserModel User = new UserModel();
        public bool TutorialCompleted;
        public List<UserInsectModel> Insects = new List<UserInsectModel>();
        /// <summary>User insect ids of the three deck slots.</summary>
        public int[] Deck = new int[3];
        /// <summary>Item id to the number held.</summary>
        public Dictionary<int, int> Items = new Dictionary<int, int>();
        public List<UserPresentModel> Presents = new List<UserPresentModel>();
        public int Tickets;
        /// <summary>Local date (yyyy-MM-dd) of the last movie draw; one movie draw a day.</summary>
        public string MovieUsedDate;
        /// <summary>Locked gachas opened by a mission reward.</summary>
        public List<int> UnlockedGachaIds = new List<int>();
        /// <summary>Lab data gathered on quests, not yet moved into the user's labo exp.</summary>
        public UserLaboStatusModel LaboStatus = new UserLaboStatusModel();
        /// <summary>Insect id to the growths and adult colours obtained per sex.</summary>
        public Dictionary<int, UserDictionaryModel> Dictionary = new Dictionary<int, UserDictionaryModel>();
        public UserMissionStatusModel MissionStatus = new UserMissionStatusModel();
        public List<UserDailyMissionModel> DailyMissions = new List<UserDailyMissionModel>();
        /// <summary>Local date the daily missions were handed out for.</summary>
        public string MissionDate;
        /// <summary>Greetings received (and their rewards, already granted) not yet shown in allInfo.</summary>
        public int GreetNum;
        public List<QuestGreetRewardModel> GreetRewards = new List<QuestGreetRewardModel>();
        /// <summary>The running quest: its map id (0 when none) and the spots handed out by quests/start.</summary>
        public int QuestMapId;
        public List<QuestMapSpotModel> QuestSpots;
        /// <summary>The player met at the last quests/finish, who may be greeted once.</summary>
        public int EncounteredUserId;
        public List<Receipt> Receipts = new List<Receipt>();
    }

    /// <summary>A receipt sent to billings/saveReceipt; a paid draw or stamina recovery delivers it once.</summary>
    public class Receipt
    {
        public string ProductId;
        public string TransactionId;
        public string Data;
        public string Option;
        public float Yen;
        public bool Delivered;
    }

    public class Seed
    {
        public int noticeVersion;
        public List<string> productIds;
        public string gachaProductId;
        public string staminaProductId;
        public List<InsectMaxLevelModel> insectMaxLevels;
        /// <summary>Element n-1 is the exp needed from level n to n+1.</summary>
        public List<int> insectLevelExps;
        public List<SeedInsect> insects;
        public List<ItemModel> items;
        public int maxLaboLevel;
        public List<LaboLevelModel> laboLevels;
        public int insectBookLevel;
        public int reviewRequestLevel;
        public string laboStoryTeller;
        public List<SeedStory> laboStories;
        public List<SeedMap> questMaps;
        public List<SeedGacha> gachas;
        public List<SeedDailyMission> dailyMissions;
        public List<SeedReward> missionRewards;
        public List<SeedItemNum> greetRewards;
        public SeedNewPlayer newPlayer;
        public List<SeedPlayer> otherPlayers;
    }

    public class SeedInsect
    {
        public int id, element, order, colorNum, hp;
        public string name, description;
        /// <summary>Growth stages of the species; sizeRates, moveTypes and evolve follow this list.</summary>
        public List<int> growths, sizeRates, moveTypes;
        /// <summary>Size rates of females, per growth; absent means the same as sizeRates.</summary>
        public List<int> femaleSizeRates;
        /// <summary>Materials to evolve from growths[i]: itemId, num, itemId, num...</summary>
        public List<List<int>> evolve;
        /// <summary>itemId, num given when the insect is released.</summary>
        public List<int> sell;
    }

    public class SeedStory
    {
        public int level;
        public List<string> messages;
    }

    public class SeedMap
    {
        public int id, type, level;
        public string name;
        public bool tutorial;
        /// <summary>Spot templates; spot n of the map uses template (n-1) mod count.</summary>
        public List<SeedSpot> spots;
    }

    public class SeedSpot
    {
        public string name;
        public int imageType, colorType;
        public List<SeedSpotInsect> insects;
        public List<SeedObstacle> obstacles;
        public List<SeedDrop> drops;
    }

    public class SeedSpotInsect
    {
        public int insectId, growth, rate, position, escapeRate, exp, itemId;
        public bool isHide;
        /// <summary>Index of the spot obstacle the insect hides under, or -1.</summary>
        public int under = -1;
    }

    public class SeedObstacle
    {
        public int id, position;
        public string name;
        public List<int> hideTypes;
    }

    public class SeedDrop
    {
        public int itemId, rate;
    }

    public class SeedGacha
    {
        public int id;
        public string name, description;
        public bool locked;
        public List<int> pool;
    }

    public class SeedDailyMission
    {
        public int type, point, count, target, sex, questMapId, insectId, growth, colorType;
    }

    public class SeedReward
    {
        public int id, type, point, level, gachaId, itemId, num;
    }

    public class SeedItemNum
    {
        public int itemId, num;
        public string message;
    }

    public class SeedDeckInsect
    {
        public int insectId, growth, sex, level;
    }

    public class SeedNewPlayer
    {
        public int stamina, tickets;
        public List<SeedDeckInsect> deck;
        /// <summary>itemId, num pairs.</summary>
        public List<List<int>> items;
        public List<SeedItemNum> presents;
    }

    public class SeedPlayer
    {
        public int id, level;
        public string name, comment;
        public List<SeedDeckInsect> deck;
    }
}
