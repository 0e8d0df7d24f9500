/*
 * A breakable physics box. It freezes its rigidbody while the game is paused and restores the
 * saved motion afterwards. It breaks on a hard enough impact or on any contact with the FaceGrind
 * layer; breaking adds score, hides the box, plays a sound and emits a particle. Boxes with the
 * same object name share one particle recycler, which Awake creates and stores in two static
 * tables.
 */
using UnityEngine;

public class BoxObstacle : Obstacle
{
	public int m_PointsForDestruction = 10;
	public float m_ForceToBreak = 50.0f;
	public string m_ParticleFile = string.Empty;
	public string m_SoundCalloutID = "BoxBreak";
	public float m_CloseDist = 90f;
	public float m_FarDist = 160f;
	public float m_VolumeMultiplier = 1.0f;

	private int m_MyRecycler;
	private Vector3 m_SavedVel = Vector3.zero;
	private Vector3 m_SavedAngVel = Vector3.zero;

	/// <summary>
	/// Maps an object name to an index into m_DestroyParticle; both collections grow together in
	/// Awake, so the index matches the recycler's position.
	/// </summary>
	private static System.Collections.Generic.Dictionary<string, int>
		m_Finder = new System.Collections.Generic.Dictionary<string, int>();
	private static System.Collections.Generic.List<ParticleRecycler>
		m_DestroyParticle = new System.Collections.Generic.List<ParticleRecycler>();

	/// <summary>
	/// Destroying any one box clears both shared tables for every box, so later Awake calls build
	/// new recyclers.
	/// </summary>
	void OnDestroy()
	{
		if(m_Finder.Count > 0)
		{
			m_Finder.Clear();
		}
		if(m_DestroyParticle.Count > 0)
		{
			m_DestroyParticle.Clear();
		}
	}
	// Use this for initialization
	void Awake()
	{
		// Only the first box with a given name creates a recycler; two boxes named "Crate" both
		// get index 0.
		if(!m_Finder.TryGetValue(this.name, out m_MyRecycler))
		{
			// The count is read before Add, so it equals the new recycler's position in the list.
			m_MyRecycler = m_DestroyParticle.Count;
			m_Finder.Add(this.name, m_MyRecycler);

			m_DestroyParticle.Add(new GameObject("_" + this.name + "ParticleRecycler").AddComponent<ParticleRecycler>());
			m_DestroyParticle[m_MyRecycler].SetMaxParticles(20);
			m_DestroyParticle[m_MyRecycler].SetMasterParticle(Resources.Load(m_ParticleFile) as GameObject);
		}
	}
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		if(GameManager.Instance().IsPaused())
		{
			// The motion is saved only on the first paused frame, because later paused frames find
			// the body already kinematic.
			if(!rigidbody.isKinematic)
			{
				m_SavedVel = rigidbody.velocity;
				m_SavedAngVel = rigidbody.angularVelocity;
				rigidbody.isKinematic = true;
			}
		}
		else
		{
			if(rigidbody.isKinematic)
			{
				rigidbody.isKinematic = false;
				rigidbody.velocity = m_SavedVel;
				rigidbody.angularVelocity = m_SavedAngVel;
			}
		}
	}
	void OnCollisionEnter(Collision collision)
	{
		// Squared speeds avoid a square root: with m_ForceToBreak 50, any relative speed above 50
		// (2500 squared) breaks the box.
		if(collision.relativeVelocity.sqrMagnitude > m_ForceToBreak*m_ForceToBreak
			|| collision.gameObject.layer == LayerMask.NameToLayer("FaceGrind"))
		{
			GameManager.Instance().AddScore(m_PointsForDestruction);
			this.gameObject.SetActive(false);

			SFXManager.Instance().PlaySFX(
				m_SoundCalloutID,
				this.transform.position,
				0f, false,
				m_CloseDist, m_FarDist, 0f,
				m_VolumeMultiplier);
			// The particle is placed 1 unit further along z than the box.
			m_DestroyParticle[m_MyRecycler].EmitParticle(new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z + 1.0f), null, true);
		}
	}
}
