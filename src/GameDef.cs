/*
 * Shared enum definitions for insect sex, game state, field kind, mission status and daily mission
 * kind; MALE and FEMALE start at 1, and TARGET is fixed at 31.
 */
using UnityEngine;

//ゲーム全体で使う定義
public static class GameDef
{
    //虫の性別
    public enum INSECT_SEX
    {
        MALE = 1,
        FEMALE = 2,
    }

    //ゲームの状態
    public enum GAME_STATUS
    {
        READY,
        PLAYING,
        PAUSE,
        FINISH,
    }

    //フィールドの種類
    public enum FIELD_TYPE
    {
        MAP,
        GAME,
    }

    //ミッションの状態
    public enum MISSION_STATUS
    {
        NOT_CLEAR,
        CLEAR,
        RECEIVED,
    }

    //デイリーミッションの種類
    public enum DAILY_MISSION_TYPE
    {
        FEED_COUNT,
        EVOLVE_COUNT,
        GREET_COUNT,
        QUEST_COUNT,
        TARGET = 31,
    }
}
