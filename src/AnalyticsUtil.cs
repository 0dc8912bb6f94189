/*
 * Sends user attributes and custom events to Unity Analytics through static calls. Each custom
 * event is an event name plus a one-entry dictionary. SendBootApp checks a date string kept in
 * UserPrefsManager and sends only when the stored value differs from today's.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

// Analyticsのユーティリティクラス
public class AnalyticsUtil : MonoBehaviour
{
  //【開始初回】生年を送信する
  //【開始タイミング】オンボーディング開始時
  public static void SetBirthYear (int birthYear) {
    Analytics.SetUserBirthYear(birthYear);
  }

  //【開始初回】性別を送信する
  //【開始タイミング】オンボーディング開始時
  public static void SetGender (Gender gender) {
    Analytics.SetUserGender(gender);
  }

  //【カスタムイベント】オンボーディングで完了したステップを送信する
  //【開始タイミング】オンボーディング終了時（最後のチュートリアルが終了したとき）
  public static void SendTutorialStatus (int tutorialStatus) {
    string eventName = "UpdateTutorialStatus";
    Dictionary<string, object> eventData = new Dictionary<string, object>();
    eventData.Add("status", tutorialStatus);
    Analytics.CustomEvent(eventName, eventData);
  }

  //【カスタムイベント】アプリインストールしてから初回起動した場合に送信する
  //【開始タイミング】アプリのバージョンダウンロード検知時
  public static void SendFirstBoot () {
    string eventName = "FirstBoot";
    Dictionary<string, object> eventData = new Dictionary<string, object>();
    eventData.Add("booted", 1);
    Analytics.CustomEvent(eventName, eventData);
  }

  //【カスタムイベント】アプリ起動時に送信する（1日1回）
  public static void SendBootApp (int userLevel) {
    DateTime nowTime = DateTime.Now;
    // Builds today's local date as a zero-padded year, month and day string, which is both
    // compared and stored as-is.
    string todayString = string.Format("{0:D4}{1:D2}{2:D2}", nowTime.Year, nowTime.Month, nowTime.Day);
    string bootPrefs = UserPrefsManager.GetBootDate();
    if (!string.IsNullOrEmpty(bootPrefs) && (bootPrefs == todayString)) {
      // 今日送信済みだったら、何もしない
      return;
    }
    // The date is saved before the event is sent, so any later call on the same day returns early
    // whatever the CustomEvent call does.
    UserPrefsManager.SaveBootDate(todayString);

    string eventName = "BootApp";
    Dictionary<string, object> eventData = new Dictionary<string, object>();
    eventData.Add("userLevel", userLevel);
    Analytics.CustomEvent(eventName, eventData);
  }
}
