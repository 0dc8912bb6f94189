using UnityEngine;

/// <summary>
/// SE用再生スクリプト
/// </summary>
public class SEPlayer : MonoBehaviour
{
		/// <summary>
		/// The sound played is chosen per instance in the inspector.
		/// </summary>
		[SerializeField]
		private SoundManager.SE seId;

		/// <summary>
		/// SE再生
		/// </summary>
		public void PlaySE ()
		{
				Singleton<SoundManager>.I.PlaySE (seId, false, 0f);
		}
}
