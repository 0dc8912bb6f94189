/*
 * A one-button message dialog. Initialize sets the text, and the OK button runs onClickOk, if set,
 * before the close animation starts.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CommonDialog : Dialog
{
    [SerializeField]
    private Text messageText;

    public Action onClickOk;
    
	// Use this for initialization
	void Start ()
    {
	
	}

    // Initialize
    public void Initialize(string message)
    {
        messageText.text = message;
    }

    public void OnClickOkButton()
    {
        if (onClickOk != null)
        {
            onClickOk();
        }

        CloseDialog();
    }
}
