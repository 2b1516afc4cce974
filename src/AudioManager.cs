/*
 * Plays the scene's sounds through the static Instance set in Awake. One-shot effects play on this
 * object's own AudioSource, and the array effects pick a random clip on each call. Music runs on a
 * separate source. Asking for combat music resets a timer and enables Update, which switches back
 * to casual music and disables itself after about 10 seconds without another combat request.
 * Ambience switches between two looping objects.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

	public static AudioManager Instance;

	AudioSource AS;

	public AudioClip FX_Coin;
	public AudioClip FX_Click;
	public AudioClip FX_GroundImpact;
	public AudioClip FX_Feather;
	public AudioClip FX_Eagle;
	public AudioClip FX_HeartShard;
	public AudioClip FX_Teleport;
	public AudioClip FX_OpenMenu;
	public AudioClip[] FX_WaterSplash;
	public AudioClip[] FX_PlayerDamage;
	public AudioClip[] FX_PlayerAttack;
	public AudioClip[] FX_EnemyDamage;
	public AudioClip[] FX_PositiveTune;
	public AudioClip[] FX_NegativeTune;
	public AudioClip[] FX_SubtleExplosion;
	public AudioClip[] FX_FootSteps;

	public AudioClip[] Music_Casual;
	public AudioClip[] Music_Combat;

	public GameObject Ambience_Forest;
	public GameObject Ambience_Underwater;

	public AudioSource Ambience_Music;

	[HideInInspector]
	public float CombatMusic;

	[HideInInspector]
	public Music CurretnMusicType = Music.None;

	public enum Music
	{
		Combat,
		Casual,
		None,
	}


	public enum Ambiences
	{
		Forest,
		Underwater,
		None,
	}

	void Awake(){
		Instance = this;

		AS = GetComponent<AudioSource>();

		// Starts with both ambience objects off, so a later Play_Ambience call turns exactly the
		// requested one on.
		Play_Ambience (Ambiences.None);
	}

	void Update(){

		CombatMusic += Time.deltaTime;

		// Play_Music(Combat) resets this timer on every call, so repeated combat calls keep combat
		// music going; e.g. a last call at t=3 s hands back to casual near t=13 s.
		if (CombatMusic > 10.0f) {
	
			CombatMusic = 0.0f;
			Play_Music(Music.Casual);
			enabled = false;
		}
	}

	public void Play_FX_OpenMenu(){
		AS.PlayOneShot (FX_OpenMenu);
	}

	public void Play_FX_Teleport(){
		AS.PlayOneShot (FX_Teleport);
	}

	public void Play_FX_GroundImpact(){
		AS.PlayOneShot (FX_GroundImpact);
	}

	public void Play_FX_HeartShard(){
		AS.PlayOneShot (FX_HeartShard);
	}
	
	public void Play_FX_Feather(){
		AS.PlayOneShot (FX_Feather);
	}

	public void Play_FX_Eagle(){
		AS.PlayOneShot (FX_Eagle);
	}

	public void Play_FX_Coin(){
		AS.PlayOneShot (FX_Coin);
	}

	public void Play_FX_Click(){
		AS.PlayOneShot (FX_Click);
	}

	public void Play_FX_WaterSplash(){
		// Random.Range with int bounds excludes the upper bound, so the index stays in
		// 0..Length-1; an empty array leaves no valid index.
		AS.PlayOneShot (FX_WaterSplash[ Random.Range(0,FX_WaterSplash.Length)]);
	}
	
	public void Play_FX_SubtleExplosion(){
		AS.PlayOneShot (FX_SubtleExplosion[ Random.Range(0,FX_SubtleExplosion.Length)]);
	}

	public void Play_FX_EnemyDamage(){
		AS.PlayOneShot (FX_EnemyDamage[ Random.Range(0,FX_EnemyDamage.Length)]);
	}
	
	public void Play_FX_PlayerDamage(){
		AS.PlayOneShot (FX_PlayerDamage[ Random.Range(0,FX_PlayerDamage.Length)]);
	}
	
	public void Play_FX_PlayerAttack(){
		AS.PlayOneShot (FX_PlayerAttack[ Random.Range(0,FX_PlayerAttack.Length)]);
	}
	
	
	public void Play_FX_PositiveTune(){
		AS.PlayOneShot (FX_PositiveTune[ Random.Range(0,FX_PositiveTune.Length)]);
	}
	
	public void Play_FX_NegativeTune(){
		AS.PlayOneShot (FX_NegativeTune[ Random.Range(0,FX_NegativeTune.Length)]);
	}

	public void Play_FX_FootSteps(){
		AS.PlayOneShot (FX_FootSteps[ Random.Range(0,FX_FootSteps.Length)]);
	}

	public void Play_Ambience(Ambiences Am){

		// These are separate ifs, but only one can match because Am has a single value.
		if (Am == Ambiences.None) {

			Ambience_Forest.SetActive (false);
			Ambience_Underwater.SetActive (false);
		}
		// The activeSelf check skips the switch when this ambience is already on, so repeated
		// calls leave it running.
		if (Am == Ambiences.Forest && ! Ambience_Forest.activeSelf) {
			Ambience_Forest.SetActive (true);
			Ambience_Underwater.SetActive (false);
		}
		if (Am == Ambiences.Underwater && !Ambience_Underwater.activeSelf) {
			Ambience_Underwater.SetActive (true);
			Ambience_Forest.SetActive (false);
		}


	}

	public void Play_Music(Music MusicType){
		
		// None only mutes the music source by volume rather than stopping it, and turns the combat
		// timer off.
		if (MusicType == Music.None) {
			Ambience_Music.volume = 0;
			CombatMusic = 0;
			enabled = false;
		}
		
		// Casual picks a new random track only when coming from another type, and it also stops
		// the combat countdown.
		if (MusicType == Music.Casual && CurretnMusicType != Music.Casual) {
			Ambience_Music.volume = 0.5f;
			Ambience_Music.clip = Music_Casual[ Random.Range(0,Music_Casual.Length)];
			CombatMusic = 0.0f;
			Ambience_Music.Play();
			enabled = false;
		}
		
		// Every combat request restarts the 10 second countdown, but a new combat track is chosen
		// only when coming from another type.
		if (MusicType == Music.Combat) {

			CombatMusic = 0.0f;
			enabled = true;

			if(CurretnMusicType != Music.Combat){

				Ambience_Music.volume = 0.5f;
				Ambience_Music.clip = Music_Combat[ Random.Range(0,Music_Combat.Length)];
				Ambience_Music.Play();

			}

		}

		// Set last so the checks above compare against the previous type.
		CurretnMusicType = MusicType;
	}
}
