/*
 * Singleton that holds session-wide data as settable properties: hosts, token and user identity,
 * store product ids and Product objects for gacha and stamina, insect and labo level tables, and
 * the current quest map id. It has no logic of its own.
 */
using System.Collections.Generic;
using UnityEngine.Purchasing;

public class GlobalGameData : Singleton<GlobalGameData>
{
	public string appHost { get; set; }
	public string imgHost { get; set; }
	public string token { get; set; }
	public string userHash { get; set; }
	public int userId { get; set; }
	public string userName { get; set; }
	public List<string> productIds { get; set; }
	public string gachaProductId { get; set; }
	public Product gachaProduct { get; set; }
	public string staminaProductId { get; set; }
	public Product staminaProduct { get; set; }
	public List<InsectMaxLevelModel> insectMaxLevels { get; set; }
	public List<InsectLevelModel> insectLevels { get; set; }
	public int maxLaboLevel { get; set; }
	public List<LaboLevelModel> laboLevels { get; set; }
	public int currentQuestMapId { get; set; }
}
