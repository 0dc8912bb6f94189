/*
 * Base class for pop-up dialogs animated with iTween. OpenDialog scales the background from zero
 * to full size over 0.3 seconds, and CloseDialog scales it back to zero. Each tween sends its
 * completion message to this GameObject, which runs onClickOpen or onClickClose. Closing also
 * destroys the GameObject.
 */
using UnityEngine;
using System;

// ダイアログの制御
public class Dialog : MonoBehaviour
{
    [SerializeField]
    protected GameObject dialogBgObj;

    public Action onClickOpen;
    public Action onClickClose;
    
	// Use this for initialization
	void Start ()
    {
	     
	}

    public void OpenDialog()
    {
         // 非表示状態から開始
        dialogBgObj.transform.localScale = new Vector2(0, 0);

        // iTween 開く
        iTween.ScaleTo(dialogBgObj, iTween.Hash(
            "x", 1f,
            "y", 1f,
            "time", 0.3f,
            "easetype", iTween.EaseType.easeInCubic,
            "oncomplete", "OnOpenAnimationFinish",
            "oncompletetarget", gameObject));
    }

    public void CloseDialog()
    {
        // iTween 閉じる
        iTween.ScaleTo(dialogBgObj, iTween.Hash(
            "x", 0f,
            "y", 0f,
            "time", 0.3f,
            "easetype", iTween.EaseType.easeOutCubic,
            "oncomplete", "OnCloseAnimationFinish",
            "oncompletetarget", gameObject));        
    }

    public virtual void OnOpenAnimationFinish()
    {
        if(onClickOpen != null)
        {
            onClickOpen();
        }
    }

    /// <summary>
    /// The callback runs before Destroy is requested on the dialog.
    /// </summary>
    public void OnCloseAnimationFinish()
    {
        if(onClickClose != null)
        {
            onClickClose();
        }

        Destroy(gameObject);
    }
}
