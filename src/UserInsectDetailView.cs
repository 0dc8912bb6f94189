/*
 * An insect detail view that records which screen opened it and hands that mode to the info view;
 * only DECK mode reports a deck change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UserInsectDetailView : HomeInsectDetailView {
    public enum VIEW_MODE {
        DECK = 1,
        VIEW = 2,
        CHANGE_DECK = 3,
        // デッキ変更で詳細を表示した場合
    }
    
    private VIEW_MODE viewMode;

    public void Initialize(UserInsectModel userInsectModel, List<UserItemModel> userItemModels, VIEW_MODE viewMode) {
        base.Initialize(userInsectModel, userItemModels);

        this.viewMode = viewMode;
        // The cast relies on both VIEW_MODE enums sharing the values 1, 2 and 3.
        userInsectInfoView.SetViewMode((UserInsectInfoView.VIEW_MODE)this.viewMode);
    }

    protected override bool IsChangeDeckInUserInsectList() {
        if (viewMode == VIEW_MODE.DECK) {
            return true;
        } else {
            return false;
        }
    }
}
