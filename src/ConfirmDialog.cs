/*
 * A yes/no dialog that records which button was pressed and then closes. When the close animation
 * ends, it runs the matching callback and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ConfirmDialog : Dialog
{
    [SerializeField]
    private Text messageText;

    private Boolean isYes;
    public Action onClickYes;
    public Action onClickNo;
    
	// Use this for initialization
	void Start ()
    {
	
	}

    // Initialize
    public void Initialize(string message)
    {
        messageText.text = message;
    }

    public void OnClickYesButton()
    {
        isYes = true;
        CloseDialog();
    }

    public void OnClickNoButton()
    {
        isYes = false;
        CloseDialog();
    }

    /// <summary>
    /// This is the name that Dialog.CloseDialog gives as the close tween's completion callback, so
    /// isYes is read only after the dialog has shrunk.
    /// </summary>
    public void OnCloseAnimationFinish()
    {
        if (isYes)
        {
            if (onClickYes != null)
            {
                onClickYes();
            }
        }
        else
        {
            if (onClickNo != null)
            {
                onClickNo();
            }
        }

        Destroy(gameObject);
    }
}
