/*
 * Restarts one chosen particle system by its list index; an index past the end or a null entry is
 * ignored.
 */
using System.Collections.Generic;
using UnityEngine;

public class Animator_particles : MonoBehaviour
{
	public List<ParticleSystem> particles = new List<ParticleSystem>();
	
	public void particle_play (int no)
	{
		if(no >= particles.Count)
        {
			return;
        }

		if(particles[no] == null)
        {
			return;
        }

		particles[no].Stop();
		particles[no].Play();
	}
}
