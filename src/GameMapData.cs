/*
 * Supplies fixed layout constants for each quest map: the field width, a shared height of 1200,
 * spot coordinates by spot number, and the size of a spot's background field. Each map or tutorial
 * map is a subclass returning literal values. An unknown spot number yields (0, 0). The shown
 * subclasses ignore spotImageType, so every spot on a map gets the same field size.
 * GameInsectDialog uses that size for its zoomed background.
 */
using UnityEngine;

public abstract class BaseGameMapData {
	
	protected BaseGameMapData() {
	}
	
	public abstract float GetFieldWidth();
	
	/// <summary>
	/// Height is the same 1200 for every map; only the width varies per subclass.
	/// </summary>
	public float GetFieldHeight() {
		return 1200f;
	}
	
	/// <summary>
	/// Spot numbers start at 1. Any number without a case returns the origin rather than failing.
	/// </summary>
	public abstract Vector2 GetSpotPosition(int position);

	/// <summary>
	/// The size is used as the background's sizeDelta before the dialog's 2× zoom.
	/// </summary>
	public abstract Vector2 GetSpotFieldSize(int spotImageType);
}

public class GameMapData1 : BaseGameMapData {

	public GameMapData1() {
	}

	public override float GetFieldWidth() {
		return 1000f;
	}

	/// <summary>
	/// Six spots on a 1000-wide field.
	/// </summary>
	public override Vector2 GetSpotPosition(int position) {
		switch (position) {
		case 1:
			return new Vector2(310f, -320f);
		case 2:
			return new Vector2(-380f, -400f);
		case 3:
			return new Vector2(380f, 20f);
		case 4:
			return new Vector2(100f, 100f);
		case 5:
			return new Vector2(-130f, -20f);
		case 6:
			return new Vector2(-360f, 160f);
		}
		return new Vector2(0f, 0f);
	}

	public override Vector2 GetSpotFieldSize(int spotImageType) {
		// Same size for any spotImageType on this map.
		return new Vector2(1300f, 1600f);
	}
}

public class GameMapData2 : BaseGameMapData {

	public GameMapData2() {
	}

	public override float GetFieldWidth() {
		return 1500f;
	}
	
	/// <summary>
	/// Ten spots on a 1500-wide field.
	/// </summary>
	public override Vector2 GetSpotPosition(int position) {
		switch (position) {
		case 1:
			return new Vector2(530f, 30f);
		case 2:
			return new Vector2(80f, -210f);
		case 3:
			return new Vector2(-400f, 50f);
		case 4:
			return new Vector2(390f, -150f);
		case 5:
			return new Vector2(640f, -170f);
		case 6:
			return new Vector2(150f, 80f);
		case 7:
			return new Vector2(-490f, -180f);
		case 8:
			return new Vector2(390f, -380f);
		case 9:
			return new Vector2(-40f, -60f);
		case 10:
			return new Vector2(-220f, -410f);
		}

		return new Vector2(0f, 0f);
	}

	public override Vector2 GetSpotFieldSize(int spotImageType) {
		return new Vector2(1500f, 1800f);
	}
}

public class GameMapData3 : BaseGameMapData {

	public GameMapData3() {
	}

	public override float GetFieldWidth() {
		return 1500f;
	}
	
	/// <summary>
	/// Eleven spots on a 1500-wide field.
	/// </summary>
	public override Vector2 GetSpotPosition(int position) {
		switch (position) {
		case 1:
			return new Vector2(240f, -500f);
		case 2:
			return new Vector2(-230f, -220f);
		case 3:
			return new Vector2(130f, 90f);
		case 4:
			return new Vector2(60f, -120f);
		case 5:
			return new Vector2(-380f, 90f);
		case 6:
			return new Vector2(630f, 80f);
		case 7:
			return new Vector2(620f, -100f);
		case 8:
			return new Vector2(-170f, 0f);
		case 9:
			return new Vector2(-640f, -10f);
		case 10:
			return new Vector2(470f, -270f);
		case 11:
			return new Vector2(-510f, -180f);
		}
		
		return new Vector2(0f, 0f);
	}
	
	public override Vector2 GetSpotFieldSize(int spotImageType) {
		return new Vector2(1600f, 2000f);
	}
}

public class GameMapData4 : BaseGameMapData {

	public GameMapData4() {
	}

	public override float GetFieldWidth() {
		return 1500f;
	}
	
	/// <summary>
	/// Ten spots on a 1500-wide field, with the largest spot field size of the shown maps.
	/// </summary>
	public override Vector2 GetSpotPosition(int position) {
		switch (position) {
		case 1:
			return new Vector2(640f, 300f);
		case 2:
			return new Vector2(600f, -190f);
		case 3:
			return new Vector2(370f, 60f);
		case 4:
			return new Vector2(60f, 90f);
		case 5:
			return new Vector2(-150f, 180f);
		case 6:
			return new Vector2(-420f, 50f);
		case 7:
			return new Vector2(-500f, -180f);
		case 8:
			return new Vector2(-670f, 200f);
		case 9:
			return new Vector2(170f, -480f);
		case 10:
			return new Vector2(-200f, -340f);
		}
		
		return new Vector2(0f, 0f);
	}
	
	public override Vector2 GetSpotFieldSize(int spotImageType) {
		return new Vector2(1800f, 2200f);
	}
}

public class GameMapDataTutorial1 : BaseGameMapData {

	public GameMapDataTutorial1() {
	}

	public override float GetFieldWidth() {
		return 1000f;
	}

	/// <summary>
	/// Tutorial map with a single spot; every other number falls back to (0, 0).
	/// </summary>
	public override Vector2 GetSpotPosition(int position) {
		switch (position) {
		case 1:
			return new Vector2(100f, 100f);
		}
		return new Vector2(0f, 0f);
	}
	
	public override Vector2 GetSpotFieldSize(int spotImageType) {
		return new Vector2(1300f, 1600f);
	}
}

//チュートリアル用2
public class GameMapDataTutorial2 : BaseGameMapData {
	
	public GameMapDataTutorial2() {
	}
	
	public override float GetFieldWidth() {
		return 1000f;
	}
	
	/// <summary>
	/// Same single-spot layout as the first tutorial map.
	/// </summary>
	public override Vector2 GetSpotPosition(int position) {
		switch (position) {
		case 1:
			return new Vector2(100f, 100f);
		}
		return new Vector2(0f, 0f);
	}
	
	public override Vector2 GetSpotFieldSize(int spotImageType) {
		return new Vector2(1300f, 1600f);
	}
}
