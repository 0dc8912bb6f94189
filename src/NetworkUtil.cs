/*
 * Sorts server error codes into success, retryable or fatal, and opens the matching dialogs. Both
 * failure paths can end by returning to the Boot scene.
 */
using UnityEngine;
using System;

public class NetworkUtil
{
    public enum ErrorType
    {
        SUCCESS = 1,
        RETRY = 2,
        ERROR = 3
    };

    /// <summary>
    /// SUCCESS is tested first. After that, the two network error codes and any code of 200000 or
    /// more count as retryable (for example, 200001 gives RETRY), and every other code gives ERROR.
    /// </summary>
    public static ErrorType CheckErrorCode(int errorCode)
    {
        if (errorCode == (int)NetworkErrorCode.ErrorCode.SUCCESS)
        {
            return ErrorType.SUCCESS;
        }

        // リトライ可能なエラー (リトライ可能かどうかは共通エラーコードとは大部門が異なるので注意)
        if (errorCode == (int)NetworkErrorCode.ErrorCode.NETWORK_ERROR ||
			errorCode == (int)NetworkErrorCode.ErrorCode.NETWORK_INVALID_RESPONSE ||
            (200000 <= errorCode))
        {
            return ErrorType.RETRY;
        }

        return ErrorType.ERROR;
    }

    public static void OpenRetryDialog(string errorString, Transform transform, Action onClickYes = null, Action onClickNo = null)
    {
        string message = errorString + "\n\n" + StringDef.GetString(StringDef.TextId.ERROR_NETWORK_CONFIRM_RETRY);

        // Without a no handler, declining the retry falls back to ForceFinish.
        if (onClickNo == null)
        {
            onClickNo = () =>
            {
                ForceFinish();
            };
        }

        CommonUIUtil.OpenConfirmDialog(message, transform, onClickYes, onClickNo);
    }

    public static void OpenForceFinishDialog(string errorString, Transform transform)
    {
        string message = errorString + "\n\n" + StringDef.GetString(StringDef.TextId.ERROR_NETWORK_BACK_HOME);

        CommonUIUtil.OpenCommonDialog(message, transform, () =>
        {
            ForceFinish();
        });
    }

    public static void ForceFinish()
    {
        CommonUIUtil.ChangeScene("Boot");
    }
};
