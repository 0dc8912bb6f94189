/*
 * Growth-stage tile in a list row: when enabled its background takes InsectUtil's color for its
 * growth, otherwise flat grey. Initialize always starts it disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class DictionaryListGrowthImage : MonoBehaviour
{
	[SerializeField]
	private Image bgImage;
	[SerializeField]
	private Text growthText;

	/// <summary>
	/// Keys that DictionaryListItem matches when it enables tiles.
	/// </summary>
	public int sex;
	public int growth;
	public int colorId;

	private bool isEnabled;

	public void Initialize (string text, int sex, int growth, int colorId)
	{
		this.sex = sex;
		this.growth = growth;
		this.colorId = colorId;
		
		growthText.text = text;

		isEnabled = false;
		UpdateDisplay ();
	}

	private void UpdateDisplay ()
	{
		if (isEnabled) {
			bgImage.color = InsectUtil.GetGrowthColor (growth);
		} else {
			bgImage.color = new Color (0.5f, 0.5f, 0.5f);
		}
	}

	public void SetEnabled (bool isEnabled)
	{
		this.isEnabled = isEnabled;
		UpdateDisplay ();
	}
}
