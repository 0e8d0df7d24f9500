using UnityEngine;

/* Class for emitting particles in crappy, high spam games */
public class ParticleRecycler : MonoBehaviour
{	
	/* Const value of maximum particles to allow to exist */
	private const int MAX_PARTICLE_CAP = 64;
	
	/* Define location of recyclers, this way they emit locally in world space */
	private static Transform m_RecyclerParent = null;
	
	/* Container for the particle to spam */
	GameObject[] m_ParticleSystems;
	
	/* The master base we instantiate multiple copies of */
	GameObject m_MasterParticle = null;
	
	/* Max number of particles to queue up in game for emission */
	int m_MaxParticles = 8;
	
	/* Store internal particle index */
	int m_CurrentIndex = 0;
	
	/* Optionally tint particles with a colour prereletions */
	Color m_ColorBias = Color.white;
	
	/* State of the game. If the particle was paused, it is resumed after the game enters an run state again */
	bool m_IsPaused = false;
	
	/// <summary>
	/// SetMaxParticles and SetMasterParticle must be called before Start; after this the pool size
	/// and template are fixed.
	/// </summary>
	void Start ()
	{
		#region CREATE_LOCALISATION_DIR
			//Cache the local recycler directory if it has not already been created
			if(m_RecyclerParent == null)
			{
				// One parent object is shared by every recycler, created by whichever recycler
				// starts first.
				m_RecyclerParent = new GameObject("_ParticleRecyclers").transform;
			}	
			
			//Set the position of this recycler under the recyler directory
			this.transform.parent = m_RecyclerParent;
		#endregion
			
		#region	INITIALIZE_EMITTERS
			//Setup the array with the required size
			m_ParticleSystems = new GameObject[m_MaxParticles];
			
			
			if(m_MasterParticle == null)
			{
				Debug.LogWarning("[ParticleRecycler] The Master Particle was not assigned before Start function or particle could not be found. Placeholder particle will be loaded");
				// Falls back to a placeholder from Resources. If that is also missing, Instantiate
				// below fails.
				m_MasterParticle = Resources.Load("_Particles/PTL_DEFAULT") as GameObject;
			}
			
			//Instantiate all view objects and set everything up for the user
			for(int i = 0; i < m_MaxParticles; i++)
			{
				// Every prefab is expected to carry a ParticleSystem; Update and EmitParticle
				// access it without checking.
				m_ParticleSystems[i] = Instantiate(m_MasterParticle) as GameObject;
				
				//Make the main recycler the parent
				m_ParticleSystems[i].transform.parent = this.transform;
			}
		#endregion
	}
	
	/// <summary>
	/// m_IsPaused makes pause and resume fire only on a state change, not every frame.
	/// </summary>
	void Update()
	{
		ReplaceDestroyedEmitters();

		//Map game states to particle states
		   	   
		//If the game is paused
		if(GameManager.Instance().IsPaused())
		{
			//Guard against pausing something more than once
			if(!m_IsPaused)
			{
				//If a particle is already emitting, pause it
				for(int i = 0; i < m_ParticleSystems.Length; i++)
				{
					// Only emitters that are still alive get paused, so on resume only those come
					// back.
					if(m_ParticleSystems[i].particleSystem.IsAlive(true))
					{
						m_ParticleSystems[i].particleSystem.Pause(true);
					}
				}
				
				//Set the internal flag
				m_IsPaused = true;
			}
		}
		//Apply only when a pause state is active
		else if(m_IsPaused)
		{
			//If a particle is paused, resume it
			for(int i = 0; i < m_ParticleSystems.Length; i++)
			{
				if(m_ParticleSystems[i].particleSystem.isPaused)
				{
					m_ParticleSystems[i].particleSystem.Play(true);
				}
			}
			
			//Set the internal flag
			m_IsPaused = false;
		}
	}
	
	/* Basic particle emission with no rotation markers or minigame info */
	public void EmitParticle(Vector3 pos, Transform parent, bool children)
	{
		ReplaceDestroyedEmitters();

		//Find the next emitter currently available
		int loopIndex = 0;
		// This searches in a ring starting at m_CurrentIndex for an emitter that is not alive.
		// Example with 8 slots at index 6: it checks 6, 7, 0, 1 and so on, giving up after 8
		// steps.
		while(m_ParticleSystems[m_CurrentIndex].particleSystem.IsAlive(true) == true)
		{
			m_CurrentIndex++;
			
			//Reasign the counter for the next run
			if(m_CurrentIndex == m_ParticleSystems.Length)
			{
				m_CurrentIndex = 0;
			}
			
			//Increment the detection loop counter
			loopIndex++;
			
			//Bail out if a particle could not be found
			if(loopIndex == m_MaxParticles)
			{
				// Bailing out leaves m_CurrentIndex back where the search began, since a full loop
				// wraps around.
				break;
			}
		}
		
		//If no free emitters could be found
		if(loopIndex == m_MaxParticles)
		{
			// When every emitter is busy, the request and any pending colour bias are kept for
			// next time rather than queued.
			Debug.Log("[ParticleRecycler] No free emitters could be found. Too many particles are playing at once.");
			return;
		
		}
		
		//Assign the position and parent
		m_ParticleSystems[m_CurrentIndex].transform.position = pos;
		
		if(parent != null)
		{
			// Once reparented, the emitter stays under that parent and is no longer a child of
			// this recycler; it is destroyed with that parent and then replaced.
			m_ParticleSystems[m_CurrentIndex].transform.parent = parent;
		}
		
		//Paint the discovered emitter with the colour bias value if it one exists
		if(m_ColorBias != Color.white)
		{
			// The tint applies to this one emission only; it is cleared to white afterwards.
			m_ParticleSystems[m_CurrentIndex].particleSystem.startColor = m_ColorBias;
		}
		else
		{
			// An untinted emission takes the master's own colour back from an earlier tint.
			m_ParticleSystems[m_CurrentIndex].particleSystem.startColor = m_MasterParticle.particleSystem.startColor;
		}
		
		//Emit the particle
		m_ParticleSystems[m_CurrentIndex].particleSystem.Play(true);
		
		//Reset the colour bias for the next item in the recycler
		m_ColorBias = Color.white;
		
		//Record the next index in the queue
		m_CurrentIndex++;
		
		//Reasign the counter for the next run
		if(m_CurrentIndex == m_ParticleSystems.Length)
		{
			m_CurrentIndex = 0;
		}
	} //EmitParticle() ends
	
	/* An emitter left under a parent that was destroyed goes with it; a new copy of the master takes its slot */
	void ReplaceDestroyedEmitters()
	{
		for(int i = 0; i < m_ParticleSystems.Length; i++)
		{
			if(m_ParticleSystems[i] == null)
			{
				m_ParticleSystems[i] = Instantiate(m_MasterParticle) as GameObject;
				m_ParticleSystems[i].transform.parent = this.transform;
			}
		}
	}
	
	/* Set the maximum number of particles to zap across the screen. This is a wonky function to use, but its implementation didnt need a copy but rather a reference over a copy */
	public void SetMaxParticles(int max)
	{
		// Values outside 1 to 64 are ignored and the previous size stays.
		if(max > 0 && max <= MAX_PARTICLE_CAP)
		{
			m_MaxParticles = max;
		}
	}
	
	/* The master particle system on which to base the recycler */
	public void SetMasterParticle(GameObject particle)
	{
		m_MasterParticle = particle;
	}
	
	//Tint the particle batch
	public void SetStartColor(Color c)
	{
		m_ColorBias = c;
	}
} //ParticleRecycler class ends
