/*
 * Static lookups that turn insect attribute codes (sex, growth stage, size class, element) into
 * display text, colours, scale factors and Resources sprite paths, plus searches over level tables
 * and the three-slot deck. Unknown codes map to an empty string, a fallback value or null instead
 * of throwing. The sprite methods build a path from the codes and return whatever Resources.Load
 * finds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 昆虫ユーティリティ
/// </summary>
public class InsectUtil
{
		/// <summary>
		/// 昆虫の名前を判定
		/// </summary>
		/// <returns>The name string.</returns>
		/// <param name="insectModel">Insect model.</param>
		public static String GetNameString (InsectModel insectModel, int growth, Boolean isDispFullName)
		{
				// The short form joins element and growth text, e.g. element 1 and growth 5 give
				// コウチュウの成虫; unknown codes leave empty parts around の.
				if (!isDispFullName) {
						return GetElementString (insectModel.element) + "の" + GetGrowthString (growth);
				} else {
						return insectModel.name;
				}
		}

		public static String GetSexString (int sex)
		{
				//１：♂ ２：♀
				switch (sex) {
				case (int)GameDef.INSECT_SEX.MALE:
						return "♂";

				case (int)GameDef.INSECT_SEX.FEMALE:
						return "♀";

				default:
						return String.Empty;
				}
		}

		public static Color GetSexColor (int sex)
		{
				switch (sex) {
				case (int)GameDef.INSECT_SEX.MALE:
						return new Color (0f, 0f, 1f);

				case (int)GameDef.INSECT_SEX.FEMALE:
						return new Color (1f, 0f, 0f);

				default:
						// Unknown sex codes get the male blue, whereas GetSexString returns empty
						// for them.
						return new Color (0f, 0f, 1f);
				}
		}

		public static String GetGrowthString (int growth)
		{
				//１：卵 ２：幼虫1 ３：幼虫2 ４：さなぎ ５：成虫
				switch (growth) {
				case 1:
						return "卵";

				// Growth 2 and 3 share one label, so the two larva stages read the same.
				case 2:
						return "幼虫";

				case 3:
						return "幼虫";

				case 4:
						return "さなぎ";

				case 5:
						return "成虫";

				default:
						return String.Empty;
				}
		}

		public static Color GetGrowthColor (int growth)
		{
				// Growth 2 and 3 share a colour as they share a label; any other code gives black.
				switch (growth) {
				case 1:
						return new Color (1f, 0.70980392156862745098039215686275f, 0f);

				case 2:
						return new Color (0.41960784313725490196078431372549f, 0.79607843137254901960784313725490f, 0.11764705882352941176470588235294f);

				case 3:
						return new Color (0.41960784313725490196078431372549f, 0.79607843137254901960784313725490f, 0.11764705882352941176470588235294f);

				case 4:
						return new Color (0.29411764705882352941176470588235f, 0.729411764705882352941176470588230f, 0.94901960784313725490196078431373f);

				case 5:
						return new Color (1f, 0.32941176470588235294117647058824f, 0.27843137254901960784313725490196f);

				default:
						return new Color (0f, 0f, 0f);
				}
		}

		public static String GetSizeString (int size)
		{
				//１：XSサイズ ２：Sサイズ ３：Mサイズ ４：Lサイズ ５:XLサイズ
				switch (size) {
				case 1:
						return "XSサイズ";

				case 2:
						return "Sサイズ";

				case 3:
						return "Mサイズ";

				case 4:
						return "Lサイズ";

				case 5:
						return "XLサイズ";

				default:
						return String.Empty;
				}
		}

		//ベースサイズに倍率をかける
		public static float GetSizeRate (int size)
		{
				//１：XSサイズ ２：Sサイズ ３：Mサイズ ４：Lサイズ ５:XLサイズ
				switch (size) {
				case 1:
						return 0.9f;

				case 2:
						return 0.95f;

				case 3:
						return 1f;

				case 4:
						return 1.1f;

				case 5:
						return 1.2f;

				// Unknown size classes scale by 1, the same as M.
				default:
						return 1f;
				}
		}

		public static String GetElementString (int element)
		{
				//１：コウチュウ ２：チョウ ３：バッタ ４：ハチ ５：カメムシ ６：トンボ
				switch (element) {
				case 1:
						return "コウチュウ";

				case 2:
						return "チョウ";

				case 3:
						return "バッタ";

				case 4:
						return "ハチ";

				case 5:
						return "カメムシ";

				case 6:
						return "トンボ";

				default:
						return String.Empty;
				}
		}

		/// <summary>
		/// 昆虫のサイズからサイズを作成
		/// </summary>
		/// <returns>The insect size.</returns>
		/// <param name="sizeRate">Size rate.</param>
		/// <param name="sizeType">Size type.</param>
		/// <param name="originSize">Origin size.</param>
		public static Vector2 GetInsectSize (int sizeRate, int sizeType, float originSize)
		{
				// sizeRate is a percentage: originSize 100, size class 5 and sizeRate 80 give 100
				// * 1.2 * 0.8 = 96 for both width and height.
				float size = originSize * GetSizeRate (sizeType) * ((float)sizeRate/100f);
				return new Vector2 (size, size);
		}

		/// <summary>
		/// 昆虫レベルモデルを取得
		/// </summary>
		/// <returns>The insect level model.</returns>
		/// <param name="insectLevels">昆虫のレベル情報.</param>
		/// <param name="targetLevel">.</param>
		public static InsectLevelModel GetInsectLevelModel (List<InsectLevelModel> insectLevels, int targetLevel)
		{
				// Returns the first entry with the matching level, or null if none; the list
				// itself must not be null.
				foreach (InsectLevelModel model in insectLevels) {
						if (model.level == targetLevel) {
								return model;
						}
				}
				return null;
		}

		//昆虫レベルの最大値を取得
		public static int GetMaxLevel (List<InsectMaxLevelModel> insectMaxLevels, int growth)
		{
				foreach (InsectMaxLevelModel model in insectMaxLevels) {
						if (model.growth == growth) {
								return model.maxLevel;
						}
				}
				// -1 signals that no entry exists for this growth stage.
				return -1;
		}

		//昆虫のレベルが最大になっているかどうか
		public static Boolean IsMaxLevel (List<InsectMaxLevelModel> insectMaxLevels, int growth, int level)
		{
				// When no entry exists maxLevel is -1, so any level of 0 or more counts as maxed.
				int maxLevel = GetMaxLevel (insectMaxLevels, growth);
				return (maxLevel <= level) ? true : false;
		}

		/// <summary>
		/// デッキから昆虫を取得
		/// </summary>
		/// <returns>The insect model from deck.</returns>
		/// <param name="userDeckModel">User deck model.</param>
		/// <param name="index">Index.</param>
		public static UserInsectModel GetUserInsectModelFromDeck (UserDeckModel userDeckModel, int index)
		{
				// Slots are indexed 0 to 2; any other index, or a null deck, yields null.
				if (userDeckModel == null) {
						return null;
				}
				switch (index) {
				case 0:
						return userDeckModel.userInsect1;

				case 1:
						return userDeckModel.userInsect2;

				case 2:
						return userDeckModel.userInsect3;

				default:
						return null;
				}
		}

		public static UserInsectModel GetUserInsectModelFromDeckByUserInsectId (UserDeckModel userDeckModel, int userInsectId)
		{
				if (userDeckModel == null) {
						return null;
				}
				// Slots are checked in order and the first id match wins; each slot up to the
				// match must be non-null, since its id is read.
				if (userInsectId == userDeckModel.userInsect1.id) {
						return userDeckModel.userInsect1;
				} else if (userInsectId == userDeckModel.userInsect2.id) {
						return userDeckModel.userInsect2;
				} else if (userInsectId == userDeckModel.userInsect3.id) {
						return userDeckModel.userInsect3;
				}
				return null;
		}

		/// <summary>
		/// 昆虫スプライトを取得
		/// </summary>
		/// <returns>The insect sprite.</returns>
		/// <param name="insectId">昆虫ID.</param>
		/// <param name="sex">性別.</param>
		/// <param name="growth">成長段階.</param>
		/// <param name="colorId">カラーID.</param>
		public static Sprite GetInsectSprite (int insectId, int sex, int growth, int colorId)
		{
				// Only adults (growth 5) use their own colour; every earlier stage loads colour 1,
				// e.g. insect 12, sex 2, growth 3, colour 4 loads Textures/Insect/12_2_3_1.
				if (growth != 5) {
						colorId = 1;
				}
				Debug.Log ("Textures/Insect/" + insectId + "_" + sex + "_" + growth + "_" + colorId);
				return Resources.Load<Sprite> ("Textures/Insect/" + insectId + "_" + sex + "_" + growth + "_" + colorId);
		}

		/// <summary>
		/// 昆虫データを元に画像を取得
		/// </summary>
		/// <returns>The insect sprite by user insect model.</returns>
		/// <param name="userInsectModel">User insect model.</param>
		public static Sprite GetInsectSpriteByUserInsectModel (UserInsectModel userInsectModel)
		{
				// userInsectModel must be non-null, since its fields are read directly.
				return GetInsectSprite (userInsectModel.insectId, userInsectModel.sex, userInsectModel.growth, userInsectModel.colorId);
		}

		/// <summary>
		/// 性別画像を取得
		/// </summary>
		/// <returns>The sex sprite.</returns>
		/// <param name="sex">Sex.</param>
		public static Sprite GetSexSprite (int sex)
		{
				// The path ends in the raw code, so an unknown code gets null from Resources.Load.
				return Resources.Load<Sprite> ("Textures/Common/ic_insect_sex_" + sex);
		}

		//属性画像を取得
		public static Sprite GetElementSprite (int element)
		{
				return Resources.Load<Sprite> ("Textures/Element/ic_element_" + element);
		}
}
