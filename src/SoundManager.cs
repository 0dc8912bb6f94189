using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays background music on one AudioSource and sound effects on another, loading clips from
/// Resources by enum name.
/// </summary>
public class SoundManager : Singleton<SoundManager> {

	/* BGM */
	public enum BGM
	{
		/// <summary>
		/// Each enum name must match a clip file under Sounds/BGM, because clips are loaded by
		/// name.
		/// </summary>
		game = 1,//ゲーム画面
		home = 2,//ホーム画面
		labo = 3,//研究所
		
		None = -1,
	}

	/* SE */
	public enum SE
	{
		/// <summary>
		/// Each enum name must match a clip file under Sounds/SE.
		/// </summary>
		common_click = 1,//クリック
		common_close = 2,//クローズ

		insect_sell = 21,//売却時
		insect_feed = 22,//餌を食べる時
		insect_evolve = 23,//進化演出
		insect_evolve_finish = 24,//進化完了時

		gacha_result = 31,//ガチャ結果表示時

		labo_levelup = 41,//研究所レベルアップ時

		game_dropitem = 51,//アイテムゲット時
		game_obstacle = 52,//障害給付出現時
		game_insect_appear = 53,//全員集合
		game_result = 54,//結果表示
		game_encount_user = 55,//対戦相手登場
		game_encount_user_finish = 56,//対戦相手確認時

		mission_received = 61,

		levelup = 101,//レベルアップ演出開始時
		levelup_end = 102,//レベルアップ演出終了時
		countup = 103,//カウントアップ演出時

		None = -1,
	}

	[SerializeField]
	AudioSource m_AudioSourceBGM;

	[SerializeField]
	AudioSource m_AudioSourceSE;


	public BGM lastBgmIndex{ get; private set; }


	/// <summary>
	/// 一度ロードしたAudioClipを格納するDictionary（resourcesから毎回Loadしないように）
	/// </summary>
	Dictionary<string, AudioClip> cachedAudioClipDic = new Dictionary<string, AudioClip>();

	
	/// <summary>
	/// SeのPlayが現在のframeで呼び出されているかどうか（ループSE以外）
	/// </summary>
	Dictionary<string, int> playSEDic = new Dictionary<string, int>();


	void Start()
	{
	}

	void Update()
	{
		// Cleared every frame, so the same sound effect plays at most once per frame.
		playSEDic.Clear();
	}



	/// <summary>
	/// BGMをセットして再生（ループ, コールバック付き）
	/// </summary>
	public void PlayBGM(BGM index, bool isLoop = true, System.Action onPlay = null)
	{
		// A fade-out still running would otherwise keep lowering the volume of the new track.
		this.StopCoroutine("FadeOutBGM");

		if (index == BGM.None)
		{
			this.StopBGM();

			if (onPlay != null)
			{
				onPlay();
			}

			return;
		}

		if(null == m_AudioSourceBGM)
		{
			return;
		}

		// The same track is resumed, not restarted, if it is already set, at the volume a fade-out
		// took away.
		if (this.lastBgmIndex == index) {
			m_AudioSourceBGM.volume = 1f;
			if (!m_AudioSourceBGM.isPlaying) {
				m_AudioSourceBGM.Play ();
			}
			return;
		}

		// This is set before the load, so a missing clip still records the index, and a later call
		// with the same index never retries the load.
		this.lastBgmIndex = index;

		var clip = Resources.Load ("Sounds/BGM/" + index.ToString()) as AudioClip;
		if (clip == null)
		{
			return;
		}

		if(m_AudioSourceBGM.clip != null)
		{
			m_AudioSourceBGM.clip = null;
		}

		m_AudioSourceBGM.transform.parent = transform;
		m_AudioSourceBGM.clip = clip;
		// Resets the volume after an earlier fade-out left it low.
		m_AudioSourceBGM.volume = 1f;
		m_AudioSourceBGM.loop = isLoop;
		m_AudioSourceBGM.Play();


		if (onPlay != null)
		{
			onPlay();
		}
	}

	/// <summary>
	/// BGMを停止する（フェードタイム付き）
	/// </summary>
	public void StopBGM(float time = 0f)
	{
		if (time <= 0f)
		{
			if (null != m_AudioSourceBGM)
			{
				m_AudioSourceBGM.Stop();
			}
		}
		else
		{
			this.StartCoroutine("FadeOutBGM", time);
		}
	}

	/// <summary>
	/// Volume falls linearly from its start value to zero. It steps by fixedDeltaTime while waiting
	/// 0.02 seconds per step, so the real duration differs whenever those two values differ. The
	/// source is then stopped.
	/// </summary>
	IEnumerator FadeOutBGM(float duration)
	{
		float currentTime = 0f;

		float waitTime = 0.02f;
		float firstVol = m_AudioSourceBGM.volume;

		while (duration > currentTime)
		{
			currentTime += Time.fixedDeltaTime;

			m_AudioSourceBGM.volume = Mathf.Clamp01(firstVol * (duration - currentTime) / duration);

			yield return new WaitForSeconds(waitTime);
		}

		m_AudioSourceBGM.Stop();
	}

	/// <summary>
	/// BGMを再生中かどうか
	/// </summary>
	/// <returns><c>true</c> if BGM is playing; otherwise, <c>false</c>.</returns>
	public bool IsPlayingBGM()
	{
		if (null == m_AudioSourceBGM)
		{
			return false;
		}

		if(null == m_AudioSourceBGM.clip)
		{
			return false;
		}

		return m_AudioSourceBGM.isPlaying;
	}

	public void ResumeBGM() {
		// This skips None, which is -1. Before any music plays the value is 0, which is not an
		// enum member.
		if ((int)this.lastBgmIndex > (int)BGM.None) {
			this.PlayBGM (this.lastBgmIndex);
		}
	}

	/// <summary>
	/// SEのPlay（ループ付き）
	/// </summary>
	/// <param name="isLoop">If set to <c>true</c> is loop.</param>
	public void PlaySE(SE index, bool isLoop = false , float octa = 0f)
	{
		this.PlaySE (index.ToString (), 1f, isLoop, octa);
	}

	void PlaySE(string name, float volume, bool isLoop, float octa = 0f)
	{
		// Repeat requests for the same name in one frame are ignored.
		if(this.playSEDic.ContainsKey(name))
		{
			return;
		}

		this.playSEDic.Add(name, 1);

		AudioClip clip = null;
		// A null result is cached too, so a missing clip is not loaded again.
		if (this.cachedAudioClipDic.ContainsKey (name) == false) {
			clip = (AudioClip)Resources.Load ("Sounds/SE/" + name);
			this.cachedAudioClipDic.Add (name, clip);
		} else {
			clip = this.cachedAudioClipDic [name];
		}

		// A loop that is playing is stopped, even when the new sound is a one-shot on the same
		// source.
		if (m_AudioSourceSE.loop == true) {
			//ループSE再生中なら一度止める（その後、再生する）
			this.StopSELoop ();
		}
			
		//再生速度（半音単位）
		m_AudioSourceSE.pitch = Mathf.Pow(2, octa / 12f);

		if (isLoop) {
			m_AudioSourceSE.loop = true;
			m_AudioSourceSE.clip = clip;
			m_AudioSourceSE.Play ();
		}
		else
		{
			//一回再生
			if(null != clip)
			{
				m_AudioSourceSE.PlayOneShot(clip, volume);
			}
		}

	}
		
	/// <summary>
	/// 鳴っているループSEを止める
	/// </summary>
	public void StopSELoop()
	{
		m_AudioSourceSE.Stop();
		m_AudioSourceSE.loop = false;
	}
}
