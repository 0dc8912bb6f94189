/*
 * Converts between Unix timestamps in seconds and DateTime values, both measured from a UTC 1970
 * epoch.
 */
using UnityEngine;
using System;

// 日付（時間）操作用ユーティリティクラス
public class DateUtil : MonoBehaviour
{
  // unixエポック（1970年）
  private static readonly DateTime UNIX_EPOCH = CreateUnixEpoch();

  // unix_epoch（1970年） 用のDate型の値を作成する
  public static DateTime CreateUnixEpoch () {
    return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
  }

  // unixタイムスタンプ（秒）をDate型に変換する
  public static DateTime ToDateTimeFromUnixTime (double unixTime) {
    // The result has Kind Utc, so callers wanting local time must convert.
    DateTime date = CreateUnixEpoch();
    date = date.AddSeconds(unixTime);
    return date;
  }

  // Date型をunixタイムスタンプ（秒）に変換する
  public static long ToUnixTimeFromDateTime (DateTime dateTime) {
    // ToUniversalTime treats Unspecified kinds as local time; the long cast truncates toward zero,
    // so 1.9 seconds gives 1 and -1.5 gives -1.
    double unixTime = (dateTime.ToUniversalTime() - UNIX_EPOCH).TotalSeconds;
    return (long)unixTime;
  }
}
