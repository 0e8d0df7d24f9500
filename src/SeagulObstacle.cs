/*
 * A moving obstacle that drifts at a constant velocity while oscillating across its direction of
 * travel. When it touches the player it scores points, emits a particle and plays a sound, then
 * disables itself, either at once or after a death delay. Particle recyclers are kept in static
 * tables keyed by object name: the first instance with a name creates one, and later instances
 * reuse its index. Movement and the death countdown stop while the GameManager is paused.
 */
using UnityEngine;
using System.Collections.Generic;

public class SeagulObstacle : Obstacle
{
    public Vector3 m_MovementVelocity = Vector3.zero;
    public int m_PointsForDestruction = 10;
    public float m_OscillationSpeed = 1.0f;
    public float m_Oscillation = 0.0f;
    public string m_ParticleFile = System.String.Empty;
    public string m_SoundID = "SeagulSmack";

    /// <summary>
    /// Index into the shared m_DestroyParticle list, found or created in Start.
    /// </summary>
    private int m_MyRecycler = 0;
    private float m_TimePast = 0.0f;
    private float m_MiddleOscillationValue = 0.0f;
    public float m_TimeToDeath = 0.0f;
    private float m_DeathTimer = 0.0f;
    private bool m_DeathFlag = false;

    private float m_SinOffset = 0.0f;

    private static Dictionary<string, int> m_Finder = new Dictionary<string, int>();
    private static List<ParticleRecycler> m_DestroyParticle = new List<ParticleRecycler>();

    /// <summary>
    /// Destroying any instance empties both shared tables; the next instance to run Start registers
    /// a new recycler.
    /// </summary>
    void OnDestroy()
    {
        if (m_Finder.Count > 0)
        {
            m_Finder.Clear();
        }

        if (m_DestroyParticle.Count > 0)
        {
            m_DestroyParticle.Clear();
        }
    }

	// Use this for initialization
	void Start () 
    {
        // Random phase in [-1, 1] radians so flyers spawned together do not bob in step.
        m_SinOffset = 1.0f - (Random.value * 2.0f);

        // Instances with the same name share one recycler, limited to 20 particles and loaded from
        // m_ParticleFile.
        if (!m_Finder.TryGetValue(this.name, out m_MyRecycler))
        {
            m_MyRecycler = m_DestroyParticle.Count;
            m_Finder.Add(this.name, m_MyRecycler);
            m_DestroyParticle.Add(new GameObject("_" + this.name + "ParticleRecycler").AddComponent<ParticleRecycler>());
            m_DestroyParticle[m_MyRecycler].SetMaxParticles(20);
            m_DestroyParticle[m_MyRecycler].SetMasterParticle(Resources.Load(m_ParticleFile) as GameObject);
        }
	}

    /// <summary>
    /// The oscillation centre is captured on every activation, so a reused pool object oscillates
    /// around its new spawn point. Horizontal movers oscillate in Y; others oscillate in X.
    /// </summary>
    void OnEnable()
    {
        if (m_MovementVelocity.x != 0.0f)
        {
            m_MiddleOscillationValue = transform.position.y;
        }
        else
        {
            m_MiddleOscillationValue = transform.position.x;
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
        if (!GameManager.Instance().IsPaused())
        {
            if (m_DeathFlag)
            {
                // When the countdown ends, flag and timer are reset so a reused object starts
                // clean.
                if (m_DeathTimer < m_TimeToDeath)
                {
                    m_DeathTimer += Time.deltaTime;

                    if (m_DeathTimer >= m_TimeToDeath)
                    {
                        m_DeathTimer = 0.0f;
                        m_DeathFlag = false;
                        this.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                if (m_MovementVelocity.x != 0.0f)
                {
                    // The oscillating axis is rebuilt each frame from the fixed centre as centre +
                    // v*dt + sin(t*speed + offset)*amplitude, so velocity on that axis never
                    // builds up drift. For example, amplitude 5 at a sine of 1 gives centre + 5.
                    transform.position = new Vector3(transform.position.x + m_MovementVelocity.x * Time.deltaTime, m_MiddleOscillationValue + m_MovementVelocity.y * Time.deltaTime + Mathf.Sin((m_TimePast * m_OscillationSpeed) + m_SinOffset) * m_Oscillation, transform.position.z + m_MovementVelocity.z * Time.deltaTime);
                }
                else
                {
                    transform.position = new Vector3(m_MiddleOscillationValue + m_MovementVelocity.x * Time.deltaTime + Mathf.Sin((m_TimePast * m_OscillationSpeed) + m_SinOffset) * m_Oscillation, transform.position.y + m_MovementVelocity.y * Time.deltaTime, transform.position.z + m_MovementVelocity.z * Time.deltaTime);
                }

                // m_TimePast is not reset on reactivation, so the oscillation phase continues
                // across reuses.
                m_TimePast += Time.deltaTime;
            }
        }
	}

    void OnTriggerEnter(Collider other)
    {
        // Contacts on either the Player or the FaceGrind layer count as hits.
        if (other.gameObject.layer == LayerMask.NameToLayer("Player") || other.gameObject.layer == LayerMask.NameToLayer("FaceGrind"))
        {
            GameManager.Instance().AddScore(m_PointsForDestruction);

            // The particle is emitted one unit further along Z than the obstacle.
            m_DestroyParticle[m_MyRecycler].EmitParticle(new Vector3(transform.position.x, transform.position.y, transform.position.z + 1.0f), null, true);

            SFXManager.Instance().PlaySFX(m_SoundID, transform.position, 0.0f, false, 90.0f, 160.0f, 0.0f, 1.0f);

            // A death time of 0 disables the obstacle at once; a positive time plays "Death" and
            // lets Update finish the countdown.
            if (m_TimeToDeath > 0.0f)
            {
                if (animation != null)
                {
                    animation.Play("Death");
                }

                m_DeathFlag = true;
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }
        else if (other.gameObject.name.Contains("Blocker"))
        {
            // Any object whose name contains "Blocker" removes the flyer without awarding points.
            this.gameObject.SetActive(false);
        }
    }
}
