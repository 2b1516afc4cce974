/*
 * Keeps a single reachable instance that plays pooled particle effects at a given position.
 * Callers pick an effect by its PS value, the enum overload maps that value to its array, and the
 * array overload reuses the first system that isn't playing.
 */
using UnityEngine;

public class ParticleHandler : MonoBehaviour 
{
	public static ParticleHandler Instance;
	
	public enum PS
	{
		SmallPoof,
		CollectFeather, 
		CollectCoin, 
		Teleport,
		HeartShard,
		JumpAndLand,
		Hits,
		BigPoof
	}
	public ParticleSystem[] PS_SmallPoof;
	public ParticleSystem[] PS_CollectFeather;
	public ParticleSystem[] PS_CollectCoin;
	public ParticleSystem[] PS_Teleport;
	public ParticleSystem[] PS_HeartShard;
	public ParticleSystem[] PS_JumpAndLand;
	public ParticleSystem[] PS_Hits;
	public ParticleSystem[] PS_BigPoof;
	
	void Awake()
	{
		// Each Awake overwrites Instance, so callers reach the last ParticleHandler to wake.
		Instance = this;
	}
	public void SpawnParticles(PS ps, Vector3 POS)
	{
		if(ps == PS.SmallPoof){ SpawnParticles(PS_SmallPoof, POS);}
		if(ps == PS.CollectFeather){ SpawnParticles(PS_CollectFeather, POS);}
		if(ps == PS.CollectCoin){ SpawnParticles(PS_CollectCoin, POS);}
		if(ps == PS.Teleport){ SpawnParticles(PS_Teleport, POS);}
		if(ps == PS.HeartShard){ SpawnParticles(PS_HeartShard, POS);}
		if(ps == PS.JumpAndLand){ SpawnParticles(PS_JumpAndLand, POS);}
		if(ps == PS.Hits){ SpawnParticles(PS_Hits, POS);}
		if(ps == PS.BigPoof){ SpawnParticles(PS_BigPoof, POS);}
	}
	public void SpawnParticles(ParticleSystem[] ps, Vector3 POS)
	{
		foreach(ParticleSystem particle in ps)
		{
			// If every system in the array is still playing, the request is dropped and nothing
			// spawns.
			if(!particle.isPlaying)
			{
				particle.transform.position = POS;
				particle.Play();
				break;
			}
		}
	}
}
