using UnityEngine;

public class NetworkErrorCode
{
    /// <summary>
    /// The codes the game names. NetworkUtil.CheckErrorCode decides which of them can be retried.
    /// </summary>
    public enum ErrorCode
    {
        SUCCESS = 0,
        ALREADY_RECEIPT = 9005,     //保存済みのレシート
        MAINTENANCE = 9101,         //メンテナンス中
        NETWORK_ERROR = 100000,     //通信エラー・タイムアウト
        NETWORK_INVALID_RESPONSE = 100001,  //返答が読めない
    };
};
