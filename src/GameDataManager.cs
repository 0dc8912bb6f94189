/// <summary>
/// Singleton holding per-game state: the map, the deck and the current insect. It also holds
/// notification objects for game status, field type, remaining time and deck index, so other code
/// can be told when these values change.
/// </summary>
public class GameDataManager : Singleton<GameDataManager>
{
    // マップ情報
    public BaseGameMapData mapData;
    public UserDeckModel userDeckModel;
    public UserInsectModel currentUserInsectModel;

    // ゲーム状態を更新通知できるようにする
    public NotificationObject<GameDef.GAME_STATUS> gameStatusNotifObj = new NotificationObject<GameDef.GAME_STATUS>();
    public NotificationObject<GameDef.FIELD_TYPE> fieldTypeNotifObj = new NotificationObject<GameDef.FIELD_TYPE>();
    public NotificationObject<float> remainTimeNotifObj = new NotificationObject<float>();
    public NotificationObject<int> deckIndexNotifObj = new NotificationObject<int>();
}
