/*
 * Drives a Unity bike rider through a small state machine held in mCurrState. While in TRACK,
 * FixedUpdate applies drive, brake and grounding forces from mouse or touch input. Trigger volumes
 * can switch the rider to AIR, where Update runs tricks against a star timer and eases time scale
 * and pose. Ramp, ground and crash collisions either allow a landing, which leads to ENDING, or
 * call CrashBike, which hides the bike and launches a separate crash sprite with its own
 * rigidbody. From there the sprite moves through FLYING, GRINDING and STOPPED, and Reset puts
 * everything back for a fresh run in TRACK.
 */
using UnityEngine;

public class PlayerControllerOld : MonoBehaviour
{
	#region enums
	/// <summary>
	/// Update and FixedUpdate only act on TRACK, AIR, ENDING, FLYING and GRINDING, so INVALID and
	/// STOPPED leave the rider idle.
	/// </summary>
	public enum ePlayerState
	{
		INVALID = -1,
		TRACK,
		AIR,
		ENDING,
		FLYING,
		GRINDING,
		STOPPED
	}
	#endregion

	#region member variables
	/// <summary>
	/// Starts as INVALID, so nothing is driven until ActivateBike, StartTrackMode or Reset sets
	/// TRACK.
	/// </summary>
	private ePlayerState				mCurrState						= ePlayerState.INVALID;

	private Vector3						mLaunchVector					= Vector3.zero;
	private Vector3						mStartPos;
	private Vector3 					mLastPos						= Vector3.zero;
	private Animation					mTrackAnimator, mBikeAnimator; 
	private AudioSource					mRevSource, mIdleSource;

	private FlyText						mTrickFlyText;
	private InputStateManager_Revised		mTrickTracker					= null;
	private TrickNode					mCurrTrick						= null;
	private GUIControl					mGUIControl						= null;
	private GameObject					mStarOutline;
	private Transform					mStarFill;
	private ParticleSystem				mTrickCompleteParticle;
	/// <summary>
	/// mStarTimer counts up to mTrickTime. Both start at 0, so "timer &lt; time" is false and a
	/// landing before any trick does not count as a mid-trick crash.
	/// </summary>
	private float						mStarTimer, mTrickTime;

	private WheelCollider				mFrontWheelCol					= null;
	private WheelCollider				mRearWheelCol					= null;
	private GameObject					mHillBillStatic;
	private Transform					mFrontWheel, mRearWheel;	
	private ParticleSystem				mCrashParticle;
	private SuperSprite 				mCrashSuperSprite				= null;
	private Transform					mRollingTransform;

	private SuperSprite 				mBodySuperSprite				= null;
	private SuperSprite 				mLegSuperSprite					= null;
	private eTrickDir					mCurrTrackGesture;

	private float						mRevMeter						= 0.0f;
	private bool 						mIsInTrigger					= false, 
										mInputTrigger					= false,
										mGestureCompleted				= false;
	private bool						mGoButtonActive					= false;
	private float						mSpeedMod						= 1.0f;
	private int							mPoints							= 0;
	private int							mGestureNum						= 0, mCurrentLevel = 0;
	private int							mCurrTouch						= 0;
	private float						mAngularDrag;
	private float						mRotationPercentage;
	/// <summary>
	/// Nullable so that null can mean "no lerp endpoints captured yet" for RotationFix.
	/// </summary>
	private Quaternion?					mLerpTo = null, mLerpFrom = null;
	private bool 						mOnDownRamp						= false;

	/// <summary>
	/// Evaluated once, when the component is constructed, at 12% of the screen width. On a 1000 px
	/// wide screen that is 120 px, and CheckTrackGesture compares it squared (14400) with the
	/// swipe's squared length.
	/// </summary>
	private int							mMinTrackGestureDistance		= (int)(Screen.width * 0.12f);

	
	private Vector3 					mCrashOrigin;
	
	public ParticleSystem[]				mRampParticles;
	
	public float						mSlowMoRampUp					= 1.25f;
	public float						mSlowMoRampDown					= 1.0f;
	public float						mSlowMoScale					= 0.25f;
	
	public float						mWheelRotSpeed					= 500.0f;
	public float						mHillBillSpinSpeed				= 50.0f;
	
	/// <summary>
	/// Applied once as a world-space force to the crash sprite's body in CrashBike. The code treats
	/// negative world x as forward, since driving pushes toward local left and braking runs only
	/// while velocity.x is negative.
	/// </summary>
	public Vector3						mCrashLaunchForce				= new Vector3(-6000, 4000, 0);
	public float						mFaceGrindForce					= -6000.0f;
	
	public float						mAcceleration					= 100.0f;
	public float						mDeceleration					= 10.0f;
	public float 						mMaxVelocity					= 10000.0f;
    public float                        mMinVelocity                    = 200.0f;
	
	public float						mRotationCorrectionSpeed		= 3.0f;
	public float						mTargetAirEuler					= 75.0f;
	public float						mGroundingForce					= 1000.0f;
	public float						mBrakeValue						= 100.0f;
	
	private float						mOriginalDrag;
	#endregion

	#region member funcs
	private	void Awake()
	{

	}
	// Use this for initialization
	private void Start()
	{
		// Looks up the child and scene objects that the other methods use without null checks, so
		// those methods rely on Start having run first.
		mStartPos						= transform.position;
		mCurrentLevel					= GameManager.Instance().GetCurrentLevel();

		mBikeAnimator					= transform.FindChild("OBJ_Bike").animation;	
		mTrackAnimator					= animation;	
		mRearWheelCol					= mBikeAnimator.transform.FindChild("OBJ_RearWheelPhysics").GetComponent<WheelCollider>();
		mFrontWheelCol					= mBikeAnimator.transform.FindChild("OBJ_FrontWheelPhysics").GetComponent<WheelCollider>();
		mCrashParticle					= mBikeAnimator.transform.FindChild("PTL_CrashExplosion").particleSystem;
		mCrashSuperSprite				= transform.FindChild("SS_HillBillCrash").GetComponent<SuperSprite>();
		// Saved in world space because CrashBike unparents the crash sprite; Reset moves it back
		// here and reparents it.
		mCrashOrigin					= mCrashSuperSprite.transform.position;
		// Takes the sprite transform of the first sprite animation in the crash sprite's second
		// animation; FlyingThroughAir spins it.
		mRollingTransform				= mCrashSuperSprite.animations[1].spriteAnims[0].sprite.transform;
		// Kept off until CrashBike enables it, so the hidden crash sprite does not collide during
		// normal riding.
		mCrashSuperSprite.collider.enabled = false;
		
		mStarOutline					= transform.FindChild("OBJ_StarOutline").gameObject;
		mStarFill						= mStarOutline.transform.FindChild("OBJ_TrickFill");
		mTrickCompleteParticle			= mBikeAnimator.transform.FindChild("PTL_TrickComplete").particleSystem;
		mTrickFlyText					= transform.FindChild("OBJ_FlyText").GetComponent<FlyText>();
		
		mHillBillStatic					= mBikeAnimator.transform.FindChild("OBJ_HillBillStatic").gameObject;
		mRearWheel						= mRearWheelCol.transform.FindChild("OBJ_RearWheel");
		mFrontWheel						= mFrontWheelCol.transform.FindChild("OBJ_FrontWheel");

		mBodySuperSprite				= mHillBillStatic.transform.FindChild("SS_HillBillBody").GetComponent<SuperSprite>();
		mLegSuperSprite					= mHillBillStatic.transform.FindChild("SS_HillBillLeg").GetComponent<SuperSprite>();
		mBodySuperSprite.PlayAnim("Idle_Body");

		mTrickTracker					= GameObject.Find("MAN_TrickTracker").GetComponent<InputStateManager_Revised>();
		mLaunchVector					= new Vector3(20.0f, 50.0f, 0.0f);
		mGUIControl						= GameObject.Find("OBJ_GUI_Control").GetComponent<GUIControl>();
		// Both drags are saved because the collision handlers triple angularDrag, and Reset
		// restores these values.
		mAngularDrag					= rigidbody.angularDrag;
		mOriginalDrag					= rigidbody.drag;
		// Moves the centre of mass two units down the local y axis.
		rigidbody.centerOfMass			= new Vector3(0.0f, -2.0f, 0.0f);
	}

	/// <summary>
	/// Runs from FixedUpdate only in TRACK, and only while at least one wheel touches the ground.
	/// The mouse and touch paths differ only in how they decide that the go input has ended.
	/// </summary>
	private	void TrackState()
	{
		if(GameManager.Instance().IsMouse())
		{
			if((mRearWheelCol.isGrounded || mFrontWheelCol.isGrounded))
			{
				// When go is off, this branch still runs so the bike can brake. When go is set but
				// the button is not held, no force at all is applied in that step, and go clears
				// only on a step that sees the button-up frame.
				if(Input.GetMouseButton(0) || !mGoButtonActive)
				{
					if(mGoButtonActive)
					{
						// Drive is applied below the speed cap, or while moving toward positive x,
						// so a bike rolling backward can always be pushed forward. The cap is
						// compared squared: 10000 becomes 1e8.
						if( rigidbody.velocity.sqrMagnitude < mMaxVelocity * mMaxVelocity || rigidbody.velocity.x > 0.0f)
							rigidbody.AddRelativeForce(Vector3.left * mAcceleration * Time.fixedDeltaTime);

						// Rescales the velocity to exactly mMaxVelocity while keeping its
						// direction.
						if( rigidbody.velocity.sqrMagnitude > mMaxVelocity * mMaxVelocity )
							rigidbody.velocity = rigidbody.velocity.normalized * mMaxVelocity;
					}
					else
					{
						// Braking only acts while the bike moves forward (negative x), so it never
						// pushes a stopped or reversing bike.
						if( rigidbody.velocity.x < 0.0f )
							rigidbody.AddRelativeForce(Vector3.right * mDeceleration * Time.fixedDeltaTime);
					}

					// Under the (90,0,0) pose that Reset sets, local forward points down world y,
					// so this presses the bike onto the track.
					rigidbody.AddRelativeForce(Vector3.forward * mGroundingForce * Time.fixedDeltaTime);
				}
				else if(Input.GetMouseButtonUp(0))
				{
					mGoButtonActive = false;
				}
			}
		}
		else
		{
			if((mRearWheelCol.isGrounded || mFrontWheelCol.isGrounded))
			{
				if(mGoButtonActive)
				{
					// mCurrTouch is the index handed to GoButtonPressed. A touch that is gone
					// before a physics step sees it end counts as ended.
					if(mCurrTouch >= Input.touchCount || Input.touches[mCurrTouch].phase == TouchPhase.Ended || Input.touches[mCurrTouch].phase == TouchPhase.Canceled)
					{
						mGoButtonActive = false;	
					}
					else
					{
						if( rigidbody.velocity.sqrMagnitude < mMaxVelocity * mMaxVelocity || rigidbody.velocity.x > 0.0f)
							rigidbody.AddRelativeForce(Vector3.left * mAcceleration * Time.fixedDeltaTime);

						if( rigidbody.velocity.sqrMagnitude > mMaxVelocity * mMaxVelocity )
							rigidbody.velocity = rigidbody.velocity.normalized * mMaxVelocity;
					}
				}
				else
				{
					if( rigidbody.velocity.x < 0.0f )
						rigidbody.AddRelativeForce(Vector3.right * mDeceleration * Time.fixedDeltaTime);
				}

				rigidbody.AddRelativeForce(Vector3.forward * mGroundingForce * Time.fixedDeltaTime);
			}
		}
	}
	
	#region state machine
	/// <summary>
	/// Eases Time.timeScale down to mSlowMoScale. Because Time.deltaTime is itself scaled, each
	/// step gets smaller: with the defaults, 1.0 drops by about 0.016 in a 60 fps frame, and the
	/// value is clamped at 0.25.
	/// </summary>
	private void RampState()
	{
        if (Time.timeScale > mSlowMoScale)
        {
            Time.timeScale -= Time.deltaTime * mSlowMoRampDown;

            if (Time.timeScale < mSlowMoScale)
                Time.timeScale = mSlowMoScale;
        }
	}

	/// <summary>
	/// Called from Update each frame while in AIR. It handles landing, slow-motion recovery, pose
	/// correction and trick timing.
	/// </summary>
	private void AirState()
	{
		// Landing only counts after OnCollisionEnter has set mOnDownRamp. The bike brakes while
		// moving forward; once velocity.x turns positive it is zeroed and the state becomes
		// ENDING. A velocity.x of exactly 0 does neither.
		if(mFrontWheelCol.isGrounded && mRearWheelCol.isGrounded && mOnDownRamp)
		{
			if(rigidbody.velocity.x < 0.0f )
				rigidbody.AddRelativeForce(Vector3.right * mDeceleration * Time.deltaTime);
			else if(rigidbody.velocity.x > 0.0f)
			{
				rigidbody.velocity 				= Vector3.zero;
				mCurrState						= ePlayerState.ENDING;	
			}
		}

        // This is the inverse of RampState: it raises timeScale at mSlowMoRampUp per scaled second
        // and caps it at 1.
        if (Time.timeScale < 1.0f)
        {
            Time.timeScale += Time.deltaTime * mSlowMoRampUp;

            if (Time.timeScale > 1.0f)
                Time.timeScale = 1.0f;
        }
		
		// Pose correction and tricks only run while both wheels are off the ground.
		if(!mFrontWheelCol.isGrounded && !mRearWheelCol.isGrounded)
		{
			RotationFix();

            // The star fills while a trick plays. On the frame the timer reaches mTrickTime, the
            // star is hidden and reset to -90 degrees, and mPoints, set when the trick started, is
            // added to the score.
            if (mStarTimer < mTrickTime)
            {
                mStarTimer += Time.deltaTime;

                if (mStarTimer >= mTrickTime)
                {
                    mStarFill.localScale = Vector3.zero;
                    mStarOutline.transform.localScale = Vector3.zero;
                    Vector3 rot = mStarOutline.transform.eulerAngles;
                    rot.Set(mStarOutline.transform.eulerAngles.x,
                             mStarOutline.transform.eulerAngles.y,
                             -90.0f);
                    mStarOutline.transform.eulerAngles = rot;

                    if (mTrickCompleteParticle != null)
                        mTrickCompleteParticle.Play(true);

                    mTrickFlyText.PlayFlyText();
                    GameManager.Instance().AddScore(mPoints);
                }
                else
                {
                    // For example, mTrickTime 2 and mStarTimer 0.5 give mod 0.25: the fill is
                    // scaled to 0.25 and the outline is turned to -67.5 degrees around z.
                    float mod = mStarTimer / mTrickTime;
                    mStarFill.localScale = new Vector3(mod, mod, mod);
                    Vector3 rot = mStarOutline.transform.eulerAngles;
                    rot.Set(mStarOutline.transform.eulerAngles.x, mStarOutline.transform.eulerAngles.y, -90.0f + 90.0f * mod);
                    mStarOutline.transform.eulerAngles = rot;
                }
            }

            // Only the mouse path polls the tracker here; the tracker is called with false and 0.
            if (GameManager.Instance().IsMouse())
                mCurrTrick = mTrickTracker.TrickUpdate(false, 0);

            // A new trick starts only after the previous one has finished and only if the
            // tracker's node has an ID other than -1. A missing animation only logs a warning, so
            // the trick still times and scores.
            if (mCurrTrick != null && mStarTimer >= mTrickTime && mCurrTrick.GetTrickID() != -1)
            {
                if (mBodySuperSprite.GetAnim(mCurrTrick.Name + "_Body") != null)
                    mBodySuperSprite.PlayAnim(mCurrTrick.Name + "_Body");
                else
                    Debug.LogWarning("[PlayerController] Could not find hillbill body animation; Trick: " + mCurrTrick.Name + " ID: " + mCurrTrick.GetTrickID().ToString("00"));

                if (mLegSuperSprite.GetAnim(mCurrTrick.Name + "_Leg") != null)
                    mLegSuperSprite.PlayAnim(mCurrTrick.Name + "_Leg");
                else
                    Debug.LogWarning("[PlayerController] Could not find hillbill leg animation; Trick: " + mCurrTrick.Name + " ID: " + mCurrTrick.GetTrickID().ToString("00"));

                if (mBikeAnimator.animation[mCurrTrick.Name] != null)
                    mBikeAnimator.Play(mCurrTrick.Name);
                else
                    Debug.LogWarning("[PlayerController] Could not find hillbill bike animation; Trick: " + mCurrTrick.Name + " ID: " + mCurrTrick.GetTrickID().ToString("00"));

                // The trick's AnimationTime becomes the star duration, and its PointValue replaces
                // whatever mPoints held, including anything added through AddPoints.
                mTrickTime = mCurrTrick.AnimationTime;

                mTrickFlyText.SetFlyText(mCurrTrick.Name);

                mStarOutline.transform.localScale = Vector3.one;

                mStarTimer = 0.0f;
                mPoints = mCurrTrick.PointValue;
            }
		}
	}
	
	/// <summary>
	/// Only TRACK needs fixed-step physics forces; the other states are advanced per frame in
	/// Update.
	/// </summary>
	private void FixedUpdate()
	{
		if(mCurrState == ePlayerState.TRACK)
		{
			TrackState();
		}
	}

	private void Update()
	{
		#region wheel rotation
		if( rigidbody.velocity.sqrMagnitude > 0.0f )
		{
			// Forward (negative x) travel spins the wheels negatively around z. For example, at
			// speed 5000 with the defaults and a 0.02 s frame, each wheel turns 0.5 × 500 × 0.02 =
			// 5 degrees.
			if( rigidbody.velocity.x < 0.0f )
			{
				// The spin angle scales with the speed over maxVelocity, so the wheels spin at
				// mWheelRotSpeed per second at full speed and slower as the bike slows.
				mFrontWheel.RotateAround(mFrontWheel.position, Vector3.forward, -rigidbody.velocity.magnitude / mMaxVelocity * mWheelRotSpeed * Time.deltaTime);
				mRearWheel.RotateAround( mRearWheel.position,  Vector3.forward, -rigidbody.velocity.magnitude / mMaxVelocity * mWheelRotSpeed * Time.deltaTime);
			}
			else
			{
				mFrontWheel.RotateAround(mFrontWheel.position, Vector3.forward,  rigidbody.velocity.magnitude / mMaxVelocity * mWheelRotSpeed * Time.deltaTime);
				mRearWheel.RotateAround( mRearWheel.position,  Vector3.forward,  rigidbody.velocity.magnitude / mMaxVelocity * mWheelRotSpeed * Time.deltaTime);
			}
		}
		#endregion

        if (mCurrState == ePlayerState.AIR)
        {
            AirState();
        }
        else if (mCurrState == ePlayerState.ENDING)
        {
            if (rigidbody.IsSleeping() && !mLegSuperSprite.IsAnimating())
            {
            }
        }
        else if (mCurrState == ePlayerState.FLYING)
        {
            FlyingThroughAir();
        }
        else if (mCurrState == ePlayerState.GRINDING)
        {
            // GRINDING waits for the crash sprite's rigidbody, which CrashBike adds, to fall
            // asleep before playing the final animation.
            if (mCrashSuperSprite.rigidbody.IsSleeping())
            {
                GrindStopped();
            }
        }
        else if (mCurrState == ePlayerState.STOPPED)
        {
        }
	}
	
	/// <summary>
	/// Trigger volumes are distinguished by layer and only matter in TRACK.
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
        if (mCurrState == ePlayerState.TRACK)
        {
            if (other.gameObject.layer == LayerMask.NameToLayer("GestureTrigger"))
            {
                mIsInTrigger = true;
                mCurrTrackGesture = other.GetComponent<GestureTrigger>().GetGesture();

                // The enum values of E and the gesture are added, divided by 8 and taken as a
                // fraction of a full turn, then negated. Each step of one in that sum therefore
                // turns the prompt by -45 degrees.
                mGUIControl.BringInGesture(-(int)(((int)eTrickDir.E + (int)mCurrTrackGesture) / 8.0f * 360));
            }
            else if (other.gameObject.layer == LayerMask.NameToLayer("RampTrigger"))
            {
                foreach (ParticleSystem particle in mRampParticles)
                {
                    particle.Play(true);
                }
            }
            else if (other.gameObject.layer == LayerMask.NameToLayer("TrickEnabler"))
            {
                // From here on, FixedUpdate stops applying track forces and Update runs AirState.
                mCurrState = ePlayerState.AIR;
            }
        }
	}
	
	private void OnTriggerExit(Collider other)
	{
		if(mCurrState == ePlayerState.TRACK)
		{
			// Leaving a gesture zone without MultiplierBonus having run shows the fail particle.
			// mGestureCompleted is then cleared so the next zone starts fresh.
			if(other.gameObject.layer == LayerMask.NameToLayer("GestureTrigger"))
			{
				mIsInTrigger = false;
				mInputTrigger = false;
				mGUIControl.DismissGesture();
				if(!mGestureCompleted)
				{
					mGUIControl.TrackFailParticle(this.transform.position);
				}
				mGestureCompleted = false;
			}
		}
		else if(mCurrState == ePlayerState.AIR)
		{
		}
	}
	
	/// <summary>
	/// Collisions only matter in AIR. Touching a ramp or the ground before the star timer finishes
	/// counts as a crash.
	/// </summary>
	private void OnCollisionEnter(Collision collision)
	{
		if(mCurrState == ePlayerState.AIR)
		{
			if(collision.gameObject.layer == LayerMask.NameToLayer("Ramp"))
			{
				if(mStarTimer < mTrickTime)
				{
					CrashBike();
				}
				else 
				{
					// Hitting a ramp after the trick is done enables AirState's landing check.
					mOnDownRamp = true;
				}
			}
			else if(collision.gameObject.layer == LayerMask.NameToLayer("Ground"))
			{
				// The bike model's z rotation is levelled before the outcome is decided.
				Vector3 rot = mBikeAnimator.transform.eulerAngles;			
				rot.Set(mBikeAnimator.transform.eulerAngles.x, mBikeAnimator.transform.eulerAngles.y, 0);
				mBikeAnimator.transform.eulerAngles = rot;
				
				// The ground is only survivable after reaching the down ramp with the trick
				// finished. In either case the star is hidden and angularDrag is tripled, which
				// Reset undoes.
				if(!mOnDownRamp || mStarTimer < mTrickTime)
				{
					CrashBike();
				}
				
				mStarOutline.SetActive(false);
				rigidbody.angularDrag *= 3.0f;
			}
			else if(collision.gameObject.layer == LayerMask.NameToLayer("Crash"))
			{
				Vector3 rot = mBikeAnimator.transform.eulerAngles;			
				rot.Set(mBikeAnimator.transform.eulerAngles.x, mBikeAnimator.transform.eulerAngles.y, 0);
				mBikeAnimator.transform.eulerAngles = rot;
				
				// The Crash layer always crashes and forces the (90,0,0) pose.
				CrashBike();
				mStarOutline.SetActive(false);
				transform.eulerAngles = new Vector3(90, 0, 0);
				rigidbody.angularDrag *= 3.0f;
				
			}
		}
	}
	#endregion

	#region helper funcs
	private void RotationFix()
	{
		// The bike is eased toward a fixed air pose over mRotationCorrectionSpeed seconds. The
		// start and target are captured once, on the first call while null, and Reset clears
		// them.
		if(transform.rotation != mLerpTo)
		{
			// While mLerpTo is null, the lifted != comparison above is true, so the first call
			// always gets here.
			if(mLerpTo == null || mLerpFrom == null)
			{
				mLerpFrom = transform.rotation;
				mLerpTo = Quaternion.Euler(mTargetAirEuler, 90, 90);
				mRotationPercentage = 0.0f; 
			}

			// Advances by Time.deltaTime / mRotationCorrectionSpeed. With the default of 3 and a
			// 0.016 s frame, that is about 0.0053 per frame, reaching 1 after three scaled
			// seconds.
			if(mRotationPercentage != 1.0f)
				mRotationPercentage += Time.deltaTime / mRotationCorrectionSpeed;
			
			if(mRotationPercentage > 1.0f)
				mRotationPercentage = 1.0f;
			
			transform.rotation = Quaternion.Lerp(mLerpFrom.Value, mLerpTo.Value, mRotationPercentage);
		}
	}
	
	/// <summary>
	/// Ends the crash sequence; Update does nothing in STOPPED.
	/// </summary>
	private void GrindStopped()
	{
		mCrashSuperSprite.PlayAnim("Plant_Crash");	
		mCurrState = ePlayerState.STOPPED;
	}
	
	/// <summary>
	/// Swaps the bike for the crash sprite. The explosion particle is detached so it stays where it
	/// fired, and the bike, rider and wheels are hidden. The player's body is stopped and put to
	/// sleep.
	/// </summary>
	private void CrashBike()
	{
		mCrashParticle.Play(true);
		mCrashParticle.transform.parent 							= null;
		mBikeAnimator.renderer.enabled 								= false;
		mHillBillStatic.SetActive(false);
		mRearWheelCol.gameObject.SetActive(false);
		mFrontWheelCol.gameObject.SetActive(false);
		mCrashSuperSprite.PlayAnim("Rolling_Crash");
		mStarOutline.SetActive(false);
        
		rigidbody.velocity											= Vector3.zero;
		rigidbody.Sleep();
		
		mFrontWheelCol.brakeTorque 									= float.MaxValue;
		mRearWheelCol.brakeTorque 									= float.MaxValue;
		
		mCrashSuperSprite.collider.enabled							= true;
		// The Rigidbody is added only once, so a crash after Reset reuses the existing body.
		if(mCrashSuperSprite.gameObject.GetComponent<Rigidbody>() == null)
		{
			mCrashSuperSprite.gameObject.AddComponent<Rigidbody>();
		}
		mCrashSuperSprite.rigidbody.useGravity					= true;
		// Freezing z position and all rotation keeps the sprite sliding and falling within the x/y
		// plane.
		mCrashSuperSprite.rigidbody.constraints					= RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
		mCrashSuperSprite.rigidbody.AddForce(mCrashLaunchForce);
	
		Camera.main.GetComponent<CameraController>().mTarget	= mCrashSuperSprite.gameObject;
		
		mCurrState												= ePlayerState.FLYING;
	
		// Unparenting lets the sprite move independently of the player transform; Reset reparents
		// it.
		mCrashSuperSprite.transform.parent						= null;
	    mCrashSuperSprite.transform.eulerAngles 				= Vector3.zero;
        SFXManager.Instance().PlaySFX("PlayerCrash", this.transform.position, 0.0f, false, 90.0f, 160.0f, 0.0f, 1.0f);
	}
	
	private void FlyingThroughAir()
	{
		// Only the visual spins, at mHillBillSpinSpeed degrees per second: 50 × 0.02 gives 1
		// degree per frame. FLYING is left through StartFaceGrind.
		mRollingTransform.RotateAround(mRollingTransform.position, Vector3.forward, mHillBillSpinSpeed * Time.deltaTime);
	}

	private void CheckAccelerate()
	{
		// Above a rev of 0.05, speed is 0.5 + rev × 0.5. A rev of 0.6 gives 0.8, so the range runs
		// from 0.525 to 1.0.
		if(mRevMeter > 0.05f)
		{
			mSpeedMod								= 0.5f + mRevMeter * 0.5f;
			Debug.Log("[PlayerController - SpeedMod = " + mSpeedMod + "]");
			mCurrState								= ePlayerState.TRACK;
			SFXManager.Instance().PlaySFX("CycleRiding", Vector3.zero, 0.0f, true, 0.0f, 0.0f, 0.0f, 1.0f);
		}
	}

	private void LaunchPlayer()
	{
		// Stops the scripted track animation so the launch force and gravity take over.
		mTrackAnimator.Stop();
		rigidbody.interpolation						= RigidbodyInterpolation.Interpolate;
		rigidbody.AddForce(mLaunchVector);
		rigidbody.useGravity						= true;
	}

	private void GestureAnimation()
	{
		string gestureAnim;
		if(mGestureCompleted)
			gestureAnim = "GestureWin_" + mCurrentLevel.ToString("00") + "." + mGestureNum.ToString("00");
		else
			gestureAnim = "GestureMiss_" + mCurrentLevel.ToString("00") + "." + mGestureNum.ToString("00");

		if(mTrackAnimator[gestureAnim] != null)
		{
			// Multiplies the clip state's speed by mSpeedMod before playing it; a missing clip is
			// only logged.
			mTrackAnimator[gestureAnim].speed *= mSpeedMod;
			mTrackAnimator.Play(gestureAnim);
		}
		Debug.Log("[PlayerController - Animation: " + gestureAnim + "]");

		mGestureNum++;

		string trackAnim = "Track_" + mCurrentLevel.ToString("00") + "." + mGestureNum.ToString("00");
		if(mTrackAnimator[trackAnim] != null)
		{
			mTrackAnimator[trackAnim].speed *= mSpeedMod;
			mTrackAnimator.Play(trackAnim);
		}
		Debug.Log("[PlayerController - Animation: " + trackAnim + "]");
	}

	private void CheckTrackGesture()
	{
		// Mouse only, and only inside a gesture zone. The press records the start point, and
		// mInputTrigger makes sure a release without a matching press is ignored.
		if(mIsInTrigger && GameManager.Instance().IsMouse())
		{
			if(Input.GetMouseButtonDown(0))
			{
				mInputTrigger = true;
				mLastPos = Input.mousePosition;
			}
			else if(Input.GetMouseButtonUp(0))
			{
				// The swipe must be longer than mMinTrackGestureDistance and point in the zone's
				// direction.
				if((Input.mousePosition - mLastPos).sqrMagnitude > mMinTrackGestureDistance * mMinTrackGestureDistance && mInputTrigger)
				{
					Debug.Log(GetDirectionFromDot(Input.mousePosition - mLastPos).ToString() + " | " + mCurrTrackGesture.ToString());
					if(GetDirectionFromDot(Input.mousePosition - mLastPos) == mCurrTrackGesture)
					{
						MultiplierBonus();
					}
				}
				mInputTrigger = false;
			}
		}
	}

	private void MultiplierBonus()
	{
		Debug.Log("[PlayerController] Multiplier bonus obtained.");
		// Clearing mIsInTrigger ignores further swipes in the same zone. mGestureCompleted
		// suppresses the fail particle on exit.
		mIsInTrigger = false;
		mGUIControl.DismissGesture();
		mGUIControl.TrackWinParticle(transform.position);
		mGestureCompleted = true;
	}

	private void RevvingUp(float amount)
	{
		// Above 0.7 the increment is doubled. Overflow wraps through the modulo: 0.8 plus 0.15
		// doubled to 0.3 gives about 0.1.
		if(mRevMeter > 0.7f)
			amount += amount;

		if(mRevMeter < 0.0f)
			mRevMeter = 0.0f;

		// Clamp01 turns a negative result into 0. For example, 0.1 with an amount of -0.2 gives
		// -0.1 % 1 = -0.1, which becomes 0.
		mRevMeter = Mathf.Clamp01((mRevMeter + amount) % 1.0f);
		mGUIControl.RotateRev(-mRevMeter);
	}

	/// <summary>
	/// The dot product with +x of the normalized delta is the cosine of the swipe angle. A value of
	/// ≥0.75 (within about 41.4° of horizontal) gives E or W. Otherwise the sign of y picks north
	/// or south, |dot| &lt; 0.25 (within about 14.5° of vertical) gives N or S, and the rest are
	/// diagonals. For example, (10,10) gives 0.707, so NE.
	/// </summary>
	private eTrickDir GetDirectionFromDot(Vector3 deltaPos)
	{
		eTrickDir dir = eTrickDir.INVALID;
		float dot = Vector3.Dot(new Vector3(1.0f, 0.0f, 0.0f), deltaPos.normalized);

		if(dot >= 0.75f)
			dir = eTrickDir.E;
		else if(dot <= -0.75f)
			dir = eTrickDir.W;
		else if(deltaPos.y > 0.0f)
		{
			if(Mathf.Abs(dot) < 0.25f)
				dir = eTrickDir.N;
			else if(dot < 0.0f)
				dir = eTrickDir.NW;
			else
				dir = eTrickDir.NE;
		}
		else
		{
			if(Mathf.Abs(dot) < 0.25f)
				dir = eTrickDir.S;
			else if(dot < 0.0f)
				dir = eTrickDir.SW;
			else
				dir = eTrickDir.SE;
		}

		return dir;
	}
	
	#region points
	/// <summary>
	/// Holds the award that AirState adds to the score when the star fills; AirState overwrites it
	/// with each new trick's PointValue.
	/// </summary>
	public int Points
	{
		get { return mPoints; }
		set { mPoints = value; }
	}
	public void AddPoints(int amount)
	{
		mPoints += amount;	
	}
	#endregion
	
	#region control
	/// <summary>
	/// The index is read as a position in Input.touches by TrackState's touch path; the mouse path
	/// ignores it.
	/// </summary>
	public void GoButtonPressed(int index)
	{
		mGoButtonActive 						= true;
		mCurrTouch								= index;
	}
	
	public void ActivateBike()
	{	
		mCurrState								= ePlayerState.TRACK;
	}

	/// <summary>
	/// Returns the speed as the velocity's magnitude, or 0 when no rigidbody is attached.
	/// </summary>
	public float GetSpeed()
	{
		if(rigidbody != null)
			return rigidbody.velocity.magnitude;
		else 
			return 0.0f;
	}

	/// <summary>
	/// The constraints leave only z rotation and x/y movement free, so the bike pitches within the
	/// track plane.
	/// </summary>
	public void StartTrackMode()
	{
		mCurrState 								= ePlayerState.TRACK;
		CameraController.mFollowMode			= true;
		rigidbody.useGravity					= true;
		rigidbody.constraints 					= RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezePositionZ;
	}
	#endregion
	
	/// <summary>
	/// Requires CrashBike to have run first, because it uses the Rigidbody that CrashBike adds.
	/// Adding FreezePositionY to the existing flags makes the sprite slide along x under the push,
	/// and Update then waits for it to sleep.
	/// </summary>
	public void StartFaceGrind()
	{
		mCrashSuperSprite.PlayAnim("Grind_Crash");
		mCrashSuperSprite.rigidbody.constraints 			   |= RigidbodyConstraints.FreezePositionY;
		mCrashSuperSprite.rigidbody.AddForce(new Vector3(mFaceGrindForce, 0, 0));
		mCurrState												= ePlayerState.GRINDING;
	}

    public ePlayerState GetState() { return mCurrState; }

	/// <summary>
	/// Returns straight to TRACK instead of INVALID, restoring the bike transform, the crash
	/// sprite's parent and origin, drags and brakes.
	/// </summary>
	public void Reset()
	{
		mCurrState = ePlayerState.TRACK;

		mCrashSuperSprite.StopAnim();
		mCrashSuperSprite.PlayAnim("Invisible");
		
		mBodySuperSprite.StopAnim();
		mBodySuperSprite.PlayAnim("Idle_Body");
		mLegSuperSprite.StopAnim();
		
		mTrackAnimator.Stop();
		
		transform.position = mStartPos;		
		// Restores the same pose that the Crash collision forces and that TrackState's grounding
		// force depends on.
		transform.eulerAngles = new Vector3(90, 0, 0);

        mCrashSuperSprite.transform.eulerAngles = Vector3.zero;
		mCrashSuperSprite.collider.enabled = false;
		mCrashSuperSprite.transform.position = mCrashOrigin;
		mCrashSuperSprite.transform.parent = transform;
        if (mCrashSuperSprite.gameObject.GetComponent<Rigidbody>() != null)
        {
            mCrashSuperSprite.gameObject.GetComponent<Rigidbody>().useGravity = false;
            mCrashSuperSprite.gameObject.GetComponent<Rigidbody>().Sleep();
        }
		rigidbody.Sleep();
		rigidbody.angularDrag = mAngularDrag;
		rigidbody.drag = mOriginalDrag;
		mRearWheelCol.brakeTorque = 0.0f;
		mFrontWheelCol.brakeTorque = 0.0f;
		
		mIsInTrigger = false;
		mInputTrigger = false;

		// The crash hid the bike, rider, wheels and star; the run starts again from the top.
		mBikeAnimator.renderer.enabled = true;
		mHillBillStatic.SetActive(true);
		mRearWheelCol.gameObject.SetActive(true);
		mFrontWheelCol.gameObject.SetActive(true);
		mStarOutline.SetActive(true);
		mOnDownRamp = false;
		// Clearing the endpoints makes RotationFix capture a new start pose on its next call.
		mLerpTo = null;
		mLerpFrom = null;
		// Restarts gesture numbering so GestureAnimation picks the level's first clips again.
		mGestureNum = 0;
	}
	#endregion
	#endregion
}
