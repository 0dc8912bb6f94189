/*
 * Picks random positions, one centered on a field and one inside a given rectangle.
 */
using System;
using UnityEngine;

public class RectUtil {

	public static Vector3 GetRandomPositon(float fieldWidth, float fieldHeight, float objWidth, float objHeight) {
		// オブジェクトが収まる範囲内に限定
		float x = UnityEngine.Random.Range(-(fieldWidth - objWidth) / 2, (fieldWidth - objWidth) / 2);
		// As with x, half the leftover span sits on each side, so a 1000 tall field and a 200 tall
		// object give -400 to 400.
		float y = UnityEngine.Random.Range(-(fieldHeight - objHeight) / 2, (fieldHeight - objHeight) / 2);
		return new Vector3(x, y, 0f);
	}

	public static Vector2 GetRandomPositonByRect(Rect rect) {
		float x = UnityEngine.Random.Range(rect.position.x, rect.position.x + rect.size.x);
		// Y runs down from position.y by size.y, while x runs up.
		float y = UnityEngine.Random.Range(rect.position.y, rect.position.y - rect.size.y);
		return new Vector2(x, y);
	}
}
