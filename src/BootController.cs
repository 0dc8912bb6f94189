/*
 * Routes the first scene. On the first launch it sends the first-boot event and stores the flag so
 * this happens once. It then loads Home if a user token is saved, and Introduction otherwise.
 */
using UnityEngine;

public class BootController : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
        // fist bootの判定
        if(UserPrefsManager.GetBooted() == 0)
        {
            //　トラッキング(Fist Boot)
            AnalyticsUtil.SendFirstBoot();
            UserPrefsManager.SaveBooted(1);
        }

        // ローカルユーザートークンがあるかどうかで分岐
        if(!string.IsNullOrEmpty(UserPrefsManager.GetUserToken()))
        {
			Application.LoadLevel("Home");
        }
        else
        {
			Application.LoadLevel("Introduction");
        }
	}
}
