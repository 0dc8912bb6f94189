/*
 * Hides a shared blocking object on Awake and lets other scenes show or hide it through
 * SetEnabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommonColider : Singleton<CommonColider>
{
    [SerializeField]
    private GameObject coliderObj;

    [SerializeField]
    Text loadingText;

    void Awake()
    {
        coliderObj.SetActive(false);
    }
    
	// Use this for initialization
	void Start ()
    {
   
	}

    // 他のシーンで制御するため
    public void SetEnabled(bool enabled)
    {
        coliderObj.SetActive(enabled);
    }
}
