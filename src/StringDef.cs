/*
 * Maps TextId values to UI strings. On first use, GetString builds the Japanese table, then
 * returns the entry for an id or an empty string when the id has no entry. Some entries are
 * composite format strings with {0} and {1} placeholders and Unity rich-text color tags, and they
 * come back unformatted.
 */
using System.Collections.Generic;

public class StringDef
{
    /// <summary>
    /// Ids are grouped by range: 1–10 basic words, 1001–1011 lab, insect, ticket and mission text,
    /// 2001–2002 people, 3001–3004 dictionary and video, 10001–10016 message boxes, and 20001–20006
    /// errors and validation. Two members with the same value would be the same dictionary key, and
    /// the table initializer would then throw.
    /// </summary>
    public enum TextId
    {
        /// <summary>
        /// None has no entry, so GetString(None) returns an empty string.
        /// </summary>
        None = -1,
    
        // 基本
        TEXT_START = 1,
        TEXT_RETRY = 2,
        TEXT_NONE = 3,
        TEXT_BACK = 4,
        TEXT_CLOSE = 5,
        TEXT_MAX = 6,
        TEXT_LEVEL = 7,
        TEXT_HP = 8,
        TEXT_NO = 9,
        TEXT_VERSION = 10,

        // 研究所
        TEXT_LABO_EXP_NAME = 1001,
        TEXT_LABO_EXP_NAME_FULL = 1002,
        /// <summary>
        /// This id maps to an empty string, so GetString returns the same result for it as for an
        /// id with no entry.
        /// </summary>
        TEXT_LABO_EXP_UNIT = 1003,

        // 通常ダンゴ
        TEXT_INSECT_UNIT = 1004,
        TEXT_INSECT_LEVEL = 1005,

        // 特殊ダンゴ
        TEXT_TICKET_UNIT = 1006,
        
        // ミッション
        TEXT_MISSION_LIST_TITLE = 1007,
        TEXT_MISSION_REWARD_TITLE = 1008,
        TEXT_MISSION_POINT_UNIT = 1009,
        /// <summary>
        /// Its text "{0}pt\n受取" takes one format argument; string.Format with 50 gives "50pt" and
        /// "受取" on two lines.
        /// </summary>
        TEXT_MISSION_RECEIVE_TITLE = 1010,
        TEXT_MISSION_RECEIVED = 1011,

        // 人
        PERSON_GUIDE_NAME = 2001,
        PERSON_UNKNOWN_NAME = 2002,
        
        // 図鑑
        DICTIONARY_UNKNOWN_NAME = 3001,
        DICTIONARY_UNKNOWN_DESCRIPTION = 3002,

        // 動画
        MOVIE_NORMAL_TITLE = 3003,
        MOVIE_YET_LOAD_TITLE = 3004,

        // メッセージボックス
        MESSAGE_CONFIRM_BYE_INSECT = 10001,
        MESSAGE_FINISH_BYE_INSECT = 10002,
        MESSAGE_CONFIRM_RECOVER_STAMINA = 10003,
        MESSAGE_FINISH_RECOVER_STAMINA = 10004,
        MESSAGE_QUEST_CONFIRM_RECOVER_STAMINA = 10005,
        MESSAGE_QUEST_GREET_REWARDS = 10006,
        MESSAGE_NEXT_GACHA_DESCRIPTION = 10007,
        MESSAGE_NEXT_QUEST_DESCRIPTION = 10008,
        MESSAGE_GREETED = 10009,
        MESSAGE_CONNECTION_ERROR = 10010,
        MESSAGE_IAP_FAILED = 10011,
        MESSAGE_IAP_REMAIN_PRODUCT = 10012,
        MESSAGE_IAP_SELECT_GACHA = 10013,
        MESSAGE_IAP_RESTORE_SUCCEED = 10014,
        MESSAGE_IAP_RESTORE_FAILED = 10015,
        MESSAGE_REVIEW_REQUEST = 10016,

        // エラーダイアログ
        ERROR_NETWORK_CODE = 20001,
        ERROR_NETWORK_COMMON = 20002,
        ERROR_NETWORK_RETRY_LATER = 20003,
        ERROR_NETWORK_CONFIRM_RETRY = 20004,
        ERROR_NETWORK_BACK_HOME = 20005,

        // バリデーション
        ERROR_INPUT_NAME = 20006
    }

    /// <summary>
    /// Null until the first GetString call fills it; after that it is built once and reused.
    /// </summary>
    private static Dictionary<TextId, string> jpStrings = null;
    private static Dictionary<TextId, string> enStrings;

    public StringDef()
    {}

    /// <summary>
    /// Returns a new dictionary on each call. Because a collection initializer calls Add, a
    /// repeated key here would throw ArgumentException when the table is first built.
    /// </summary>
    private static Dictionary<TextId, string> InitializeJpStrings()
    {
        return new Dictionary<TextId, string>() {
            // 基本
            {TextId.TEXT_START, "スタート"},
            {TextId.TEXT_RETRY, "リトライ"},
            {TextId.TEXT_NONE, "なし"},
            {TextId.TEXT_BACK, "戻る"},
            {TextId.TEXT_CLOSE, "閉じる"},
            {TextId.TEXT_MAX, "MAX"},
            {TextId.TEXT_LEVEL, "Lv"},
            {TextId.TEXT_HP, "HP"},
            {TextId.TEXT_NO, "No"},
            {TextId.TEXT_VERSION, "Version"},

            // 研究所
            {TextId.TEXT_LABO_EXP_NAME, "データ量"},
            {TextId.TEXT_LABO_EXP_NAME_FULL, "研究データ"},
            {TextId.TEXT_LABO_EXP_UNIT, string.Empty},

            // 通常ダンゴ
            {TextId.TEXT_INSECT_UNIT, "匹"},
            {TextId.TEXT_INSECT_LEVEL, "虫Lv"},

            // 特殊ダンゴ
            {TextId.TEXT_TICKET_UNIT, "枚"},

            // ミッション
            {TextId.TEXT_MISSION_LIST_TITLE, "今日のミッション"},
            {TextId.TEXT_MISSION_REWARD_TITLE, "ポイント交換"},
            {TextId.TEXT_MISSION_POINT_UNIT, "pt"},
            {TextId.TEXT_MISSION_RECEIVE_TITLE, "{0}pt\n受取"},
            {TextId.TEXT_MISSION_RECEIVED, "受取済"},

            // 人
            {TextId.PERSON_GUIDE_NAME, "ワン吉"},
            {TextId.PERSON_UNKNOWN_NAME, "？？？"},
        
            // 図鑑
            {TextId.DICTIONARY_UNKNOWN_NAME, "？？？？？？"},
            {TextId.DICTIONARY_UNKNOWN_DESCRIPTION, "成虫を見つけたら見ることができるよ"},
        
            // 動画
            {TextId.MOVIE_NORMAL_TITLE, "1日1回\n動画でGet"},
            {TextId.MOVIE_YET_LOAD_TITLE, "動画\nロード中"},
            
            // メッセージボックス
            {TextId.MESSAGE_CONFIRM_BYE_INSECT, "{0}を自然に帰しますか？\n\n<color=#ff4040>{1}</color>\nが入手できます。"},
            {TextId.MESSAGE_FINISH_BYE_INSECT, "{0}を自然に帰してあげた。\n\n今までのお礼に、\n<color=#ff4040>{1}</color>\nを置いていったようだ。"},
            {TextId.MESSAGE_CONFIRM_RECOVER_STAMINA, "{0} でスタミナを +{1} しますか？"},
            {TextId.MESSAGE_FINISH_RECOVER_STAMINA, "スタミナを +{0} しました。"},
            {TextId.MESSAGE_QUEST_CONFIRM_RECOVER_STAMINA, "スタミナが足りません。\n\n{0} でスタミナを +{1} しますか？"},
            {TextId.MESSAGE_QUEST_GREET_REWARDS, "<color=#ff4040>{0}</color>\n\nを手に入れた！"},
            {TextId.MESSAGE_NEXT_GACHA_DESCRIPTION, "Lv {0} で解放されます"},
            {TextId.MESSAGE_NEXT_QUEST_DESCRIPTION, "Lv {0} で解放されます"},
            {TextId.MESSAGE_GREETED, "{0} 回あいさつされました！"},
            {TextId.MESSAGE_CONNECTION_ERROR, "通信できません。\n通信環境および端末設定をご確認の上再度お試しください。"},
            {TextId.MESSAGE_IAP_FAILED, "購入処理に失敗しました。\nお手数ですがアプリを再起動してお試しください。\n\nそれでも解決しない場合は、「ヘルプ」メニューよりお問い合わせください。"},
            {TextId.MESSAGE_IAP_REMAIN_PRODUCT, "未完了の購入処理が残っています。\n処理を続行します。"},
            {TextId.MESSAGE_IAP_SELECT_GACHA, "卵の種別が特定できませんでした。\n再度卵を選択してください。\n（追加課金はされません）"},
            {TextId.MESSAGE_IAP_RESTORE_SUCCEED, "購入は全て正常に完了しています。"},
            {TextId.MESSAGE_IAP_RESTORE_FAILED, "リストアに失敗しました。\nお手数ですがアプリを再起動してお試しください。"},
            {TextId.MESSAGE_REVIEW_REQUEST, "「{0}」を遊んでいただき、ありがとうございます。\n\nアプリをより良くするため、よろしければアプリの評価・レビューをお願いします！"},
        
            // エラーダイアログ
            {TextId.ERROR_NETWORK_CODE, "(コード: {0})"},
            {TextId.ERROR_NETWORK_COMMON, "通信に失敗しました。"},
            {TextId.ERROR_NETWORK_RETRY_LATER, "通信に失敗しました。\n通信環境の良いところで再度お試しください。"},
            {TextId.ERROR_NETWORK_CONFIRM_RETRY, "リトライしますか？"},
            {TextId.ERROR_NETWORK_BACK_HOME, "ホームに戻ります。"},
        
            // バリデーション
            {TextId.ERROR_INPUT_NAME, "名前が入力されていません。。"},
        };
    }

    private static Dictionary<TextId, string> InitializeEnStrings()
    {
        return new Dictionary<TextId, string>() {
            // 基本
            {TextId.TEXT_START, "Start"},
        };
    }

    /// <summary>
    /// Builds the Japanese table on the first call and returns the cached instance after that;
    /// every lookup goes through here.
    /// </summary>
    private static Dictionary<TextId, string> GetStringDictionary()
    {
        if (jpStrings == null)
        {
            jpStrings = InitializeJpStrings();
        }

        return jpStrings;
    }

    /// <summary>
    /// ContainsKey avoids the KeyNotFoundException that the indexer would throw, so an id with no
    /// entry yields string.Empty.
    /// </summary>
    public static string GetString(TextId textId)
    {
        Dictionary<TextId, string> textDic = GetStringDictionary();
        if(!textDic.ContainsKey(textId))
            return string.Empty;

        return textDic[textId];
    }
}
