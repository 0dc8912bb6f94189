/*
 * Wraps a value so that every assignment through Value invokes the single action callback, even
 * when the new value equals the old.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

// 監視可能なデータ用ラッパークラス 
[Serializable]
public class NotificationObject<T>
{
  public delegate void NotificationAction (T t);

  private T data;

  public UnityAction<T> action;

  public NotificationObject (T t) {
    // Assigning through Value runs Notice, but no action can be attached yet at this point.
    this.Value = t;
  }

  public NotificationObject () {
  }

  ~NotificationObject () {
    // Dispose only drops the callback.
    Dispose();
  }

  public T Value {
    get {
      return this.data;
    }
    set {
      this.data = value;
      Notice();
    }
  }

  // 値の更新を通知するためのメソッド
  private void Notice () {
    if (this.action != null) {
      this.action(this.data);
    }
  }

  public void Dispose () {
    this.action = null;
  }
}
