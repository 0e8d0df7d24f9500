using UnityEngine;

public class PlayerController : MonoBehaviour
{
	#region Public Datamembers

	public float					mSlowMoRampUp			= 1.25f;
	public float					mSlowMoRampDown			= 1f;
	public float					mSlowMoScale			= 0.25f;

	public ParticleSystem[]			mRampParticles			= null;

	//Animation speed of the wheel when the bike is in the air;
	public float					mWheelRotSpeed			= 500f;
	
	public float					mHillBillSpinSpeed		= 50f;

	public Vector3					mCrashLaunchForce		= new Vector3(-6000f, 4000f, 0f);
	public float					mFaceGrindForce			= -6000f;

	public float					mAcceleration			= 30000f;
	public float					mDeceleration			= 20000f;
	public float					mMaxVelocity			= 10000f;

	public float					mRotationCorrectionSpeed= 3f;
	public float					mTargetAirEuler			= 75f;

	public float					mGroundingForce			= 1000f;

	//Above this velocity particles trails will be emited
	private float					mGrindParticleThreshhold	= 22f;

	#endregion

	#region Private Datamembers

	//Animations
	private Animation				mAnimations				= null;

	//Level Ender script
	private LevelCompleter			mLevelEnder				= null;

	//Audio
	private float					mSavedRevTime			= 0f;
	private AudioSource				mRevSource				= null;
	private AudioSource				mIdleSource				= null;

	//Flytext
	private FlyText					mTrickFlyText			= null;
	private InputStateManager_Revised		mTrickTracker			= null;
	private TrickNode				mCurrTrick				= null;

	//GUI control
	private GUIControl				mGUIControl				= null;

	//Active ParticleSystems;
	private ParticleSystem			mMudFlinger				= null;
	
	//Trick Outline stuff
	private GameObject				mStarOutline			= null;
	private Transform				mStarFill				= null;
	private ParticleSystem			mTrickCompleteParticle	= null;
	private float					mStarTimer				= 0f;
	private float					mTrickTime				= 0f;

	//Wheels
	private WheelCollider			mFrontWheelCol			= null;
	private WheelCollider			mRearWheelCol			= null;
	private Transform				mFrontWheel				= null;
	private Transform				mRearWheel				= null;
	private Transform				mMainCol				= null;

	//Parent of the colliders. Mainly used for looking up animations.
	private Transform				mColParent				= null;

	//Ghost Bike
	private GameObject				mGhost					= null;

	//Collisions
	private BoxCollider				mBikeCollision			= null;

	private ParticleSystem			mSplashParticle			= null;
	private ParticleSystem			mCrashParticle			= null;
	private ParticleSystem			mGrindParticle			= null;

	//Used for Crash
	private Animation				mCrashAnimation			= null;
	private Transform				mRollingTransform		= null;
	
	//Used when crashing player
	private GameObject				mCrashPhysics			= null;
	
	//Used for airtime
	private bool					mGoButtonActive			= false;

	//Points given by successful trick.
	private int						mPoints					= 0;

	//Touch values currently tracking go button;
	private int						mCurrButtonTouch		= 0;

	//values used for the earlyRotation
	private float					mRotationPercentage		= 0f;
	private Quaternion?				mLerpTo					= null;
	private Quaternion?				mLerpFrom				= null;

	//Other values
	private bool					mOnDownRamp				= false;

	//State tracking and current state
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

	private ePlayerState			mCurrState				= ePlayerState.INVALID;

	//Holds values for linear and angular velocity when physics are paused.
	private Vector3					mPausedVelocity			= Vector3.zero;
	private Vector3					mPausedAngularVelocity	= Vector3.zero;

	//The speed multiplier when attempting a trick on the track.
	private float					mTrickSpeedMultiplier	= 1.2f;

	//The vector which the player's bike is launched
	private Vector3					mLaunchVector			= Vector3.zero;

	//The finger tha tis currently tracking a trick.
	int								mCurrTrickTouch			= -1;

	#endregion

	void Awake()
	{
		// Registered in Awake so other scripts can find the player in their Start.
		GameManager.Instance().SetPlayerReference(this);
	}

	void Start()
	{
		//Get Animations
		mAnimations = transform.FindChild("FBX_Bill02").GetComponent<Animation>();


		//Toggle on dust particles
		if(SaveData.Instance().CurrentWorld != 5 && SaveData.Instance().CurrentWorld != 6)
			mMudFlinger	= mAnimations.transform.FindChild("PTL_BikeDirtRoosterTail").particleSystem; 
		else
			mMudFlinger	= mAnimations.transform.FindChild("PTL_BikeDustRoosterTail").particleSystem;

		//Get bike animation parent - This is where we look for animations!
		mColParent = mAnimations.transform.FindChild("IK_Master_BikeBode_CTRL").GetChild(0).GetChild(0).FindChild("Bike_CTRL").FindChild("BikeBody_CTRL");

		//Get bike colliders - these have render components
		//which are turned of in editor.
		mRearWheelCol = mColParent.FindChild("OBJ_RearWheelPhysics").GetComponent<WheelCollider>();
		mFrontWheelCol = mColParent.FindChild("OBJ_FrontWheelPhysics").GetComponent<WheelCollider>();

		//Get wheels for rotation control
		mRearWheel	= mColParent.parent.FindChild("Wheels").FindChild("BikeWheel1");
		mFrontWheel	= mColParent.parent.FindChild("Wheels").FindChild("BikeWheel2");

		//Get bike primary collider
		mBikeCollision = mColParent.FindChild("OBJ_BikeCollision").GetComponent<BoxCollider>();

		//Pull bike out of main model.
		mBikeCollision.transform.parent = transform;
		mRearWheelCol.transform.parent = transform;
		mFrontWheelCol.transform.parent = transform;

		//Get LevelEnderScript
		mLevelEnder = GameObject.Find("OBJ_LevelCompleter").GetComponent<LevelCompleter>();

		//Crash Setup
		mCrashAnimation = transform.FindChild("SS_HillBillCrash").GetChild(0).animation;
		mCrashPhysics = mCrashAnimation.transform.parent.gameObject;
		// The crash body's collider stays off until CrashBike enables it.
		mCrashPhysics.collider.enabled = false;
		mRollingTransform = mCrashAnimation.transform;
		
		//Particle Systems
		mCrashParticle = mAnimations.transform.FindChild("PTL_CrashExplosion").particleSystem;
		mSplashParticle = mCrashAnimation.transform.FindChild("PTL_WaterSplash").particleSystem;
		mGrindParticle = mCrashAnimation.transform.FindChild("PTL_FaceGrindMud").particleSystem;

		//Disable crash set up
		mCrashAnimation.gameObject.SetActive(false);

		//Star Stuff
		mStarOutline = transform.FindChild("OBJ_StarOutline").gameObject;
		mStarFill = mStarOutline.transform.FindChild("OBJ_TrickFill");
		mTrickCompleteParticle = mAnimations.transform.FindChild("PTL_TrickComplete").particleSystem;

		//Flytext
		mTrickFlyText = transform.FindChild("OBJ_FlyText").GetComponent<FlyText>();
		mTrickTracker = GameObject.Find("MAN_TrickTracker").GetComponent<InputStateManager_Revised>();
		mLaunchVector = new Vector3(20f, 50f, 0f);

		//UI Control
		mGUIControl = GameObject.Find("OBJ_GUI_Control").GetComponent<GUIControl>();

		//move center of mass down
		rigidbody.centerOfMass = new Vector3(0f, -2f, 0f);

		//Start with right idle animation
		mAnimations.Play("Driving");

		//Set location from the last save (or random level).
		if(SaveData.Instance().CurrLevelPlacement != Vector3.one)
		{
			// Vector3.one means no saved placement; the scene's start position is kept.
			transform.position = SaveData.Instance().CurrLevelPlacement;
		}

		//Setup ghost
		mGhost = GameObject.Instantiate(Resources.Load("_Prefabs/_SceneEssentials/OBJ_Ghost")) as GameObject;
		mGhost.transform.position = new Vector3(transform.position.x,
												transform.position.y - 10f,
												transform.position.z - 1f);
		mGhost.SetActive(false);

		//Setup ghost colors based on current bike and costume preferences
		Material mat = Resources.Load("_FBXImports/Materials/MAT_ShowcaseBike") as Material;
		// The shared showcase material assets are recoloured here to a grey tint at 0.6 alpha.
		mat.color = new Color(0.2f, 0.2f, 0.2f, 0.6f);
		mat.mainTexture = Resources.Load("_FBXImports/FBX_Bill02.fbm/TEX_B_" + DataManager.Instance().Shop.Bikes.GetBikeByID(SaveData.Instance().CurrBikeID).Name.Replace(" ", string.Empty)) as Texture2D;

		//Finish setting up ghost!
		mat = Resources.Load("_FBXImports/Materials/MAT_ShowcaseCostume") as Material;
		mat.color = new Color(0.2f, 0.2f, 0.2f, 0.6f);
		mat.mainTexture = Resources.Load("_FBXImports/FBX_Bill02.fbm/TEX_C_" + DataManager.Instance().Shop.Costumes.GetCostumeByID(SaveData.Instance().CurrCostumeID).Name.Replace(" ", string.Empty)) as Texture2D;
	}

	/*
	 * The main check state
	 */
	private void TrackState()
	{
		#region Input Mouse
		if(GameManager.Instance().IsMouse())
		{
			if(mRearWheelCol.isGrounded || mFrontWheelCol.isGrounded)
			{
				//Attempt to accelerate
				if(Input.GetMouseButton(0) || mStarTimer < mTrickTime)
				{
					if(mGoButtonActive || mStarTimer < mTrickTime)
					{
						if(mStarTimer < mTrickTime)
						{
							//Add velocity by pressing times trick speed multiplier
							if(rigidbody.velocity.sqrMagnitude < mMaxVelocity * mMaxVelocity || rigidbody.velocity.x > 0f)
							{
								// While a trick star is still filling, thrust is multiplied by
								// mTrickSpeedMultiplier. With the defaults that is 30000 * 1.2 =
								// 36000 per second, scaled by the frame time.
								rigidbody.AddRelativeForce(Vector3.left * mAcceleration * mTrickSpeedMultiplier * Time.deltaTime);
							}
						}
						else
						{
							//add velocity by pressing
							if(rigidbody.velocity.sqrMagnitude < mMaxVelocity * mMaxVelocity || rigidbody.velocity.x > 0f)
							{
								rigidbody.AddRelativeForce(Vector3.left * mAcceleration * Time.deltaTime);
							}
						}

						//Make sure velocity is not greater than max
						if(rigidbody.velocity.sqrMagnitude > mMaxVelocity * mMaxVelocity)
						{
							// Keeps the direction and cuts the speed to mMaxVelocity. Comparing
							// squared values avoids a square root: 10000 squared is 1e8.
							rigidbody.velocity = rigidbody.velocity.normalized * mMaxVelocity;
						}

						//Determine if there is ground or asphault ot kick up rooster tail
						WheelHit hit;
						// The rooster tail runs only while the rear wheel touches something on the
						// "Ground" layer. It stops as soon as the wheel is on any other layer.
						if(mRearWheelCol.GetGroundHit(out hit))
						{
							if(!mMudFlinger.isPlaying)
							{
								if(hit.collider.gameObject.layer == LayerMask.NameToLayer("Ground"))
								{
									mMudFlinger.Play(true);
								}
							}
							else if(hit.collider.gameObject.layer != LayerMask.NameToLayer("Ground"))
							{
								mMudFlinger.Stop();
							}
						}
					}
					else //Not active
					{
						//apply small deceleration
						if(rigidbody.velocity.x < 0f)
						{
							// Braking is applied only while moving forward (negative x), so it
							// never pushes the bike backwards.
							rigidbody.AddRelativeForce(Vector3.right * mDeceleration * Time.deltaTime);
						}
					}

					//Bike should always feel like it's pushed against the ground
					rigidbody.AddRelativeForce(Vector3.forward * mGroundingForce * Time.deltaTime);
				}
				else if(Input.GetMouseButtonUp(0))
				{
					//When button is lifted bike stops being pushed against the ground

					//Stop dirt when not pressing accelerate
					if(mMudFlinger.isPlaying)
					{
						mMudFlinger.Stop(true);
					}

					//Save Rev time and stop rev sounds.
					if(mRevSource != null && mRevSource.isPlaying && mRevSource.isPlaying)
					{
						mSavedRevTime = mRevSource.time;
						mRevSource.Stop();
					}

					//Start idle sound if there is not one already playing.
					if(mIdleSource != null)
					{
						if(!mIdleSource.isPlaying || !mIdleSource.clip.name.Contains("SFX_MotorcycleIdle"))
						{
							mIdleSource = SFXManager.Instance().PlaySFX("BikeIdle",Vector3.zero,0,true,0,0,0,0.2f);
						}
					}
					else
					{
						mIdleSource = SFXManager.Instance().PlaySFX("BikeIdle",Vector3.zero,0,true,0,0,0,0.2f);
					}

					mGoButtonActive = false;
				}

				//Is trick still?
				if(mStarTimer < mTrickTime)
				{
					//Advance trick star, bottom half to top half.
					mStarTimer += Time.deltaTime;

					//Check for completion
					if(mStarTimer >= mTrickTime)
					{
						//Enable starefill, trick is completed.
						mStarFill.localScale = Vector3.zero;

						//Hide star outline
						mStarOutline.transform.localScale = Vector3.zero;
						Vector3 rot = mStarOutline.transform.eulerAngles;
						rot.Set(mStarOutline.transform.eulerAngles.x,
								mStarOutline.transform.eulerAngles.y,
								-90f);
						mStarOutline.transform.eulerAngles = rot;
						
						//Play success particle (star outline when everything is green)
						if(mTrickCompleteParticle != null)
						{
							mTrickCompleteParticle.Play(true);
						}

						//Fanfare!
						mTrickFlyText.PlayFlyText();
						GameManager.Instance().AddScore(mPoints);

						//Play idle!
						//This is specifically for hill bill.
						mAnimations.Play("Driving");
					}
					else //Not finished, adjust the trick star
					{
						//Scale up "fill", grows till trick star is full.
						float mod = mStarTimer / mTrickTime;
						
						// The fill grows linearly with elapsed trick time. With AnimationTime 2
						// and 0.5 s elapsed, mod is 0.25.
						mStarFill.localScale = new Vector3(mod, mod, mod);
						
						Vector3 rot = mStarOutline.transform.eulerAngles;
						rot.Set(mStarOutline.transform.eulerAngles.x,
						        mStarOutline.transform.eulerAngles.y,
						        -90f + (90) * mod);
						mStarOutline.transform.eulerAngles = rot;
					}
				}

				//Check for a valid trick
				mCurrTrick = mTrickTracker.TrickUpdate(true, 0);
	
				//If there is one and the star has already finished start up the new trick animation and flytext
				if(mCurrTrick != null && mStarTimer >= mTrickTime && mCurrTrick.GetTrickID() != -1 && SaveData.Instance().HasCompletedLevel(mCurrTrick.RequiredWorld, mCurrTrick.RequiredLevel) != 0)
				{
					// The Animation indexer gives null for a clip name it doesn't hold. A trick
					// with no matching clip still scores; it only logs a warning.
					if(mAnimations[mCurrTrick.Name] != null)
					{
						if(mAnimations.IsPlaying(mCurrTrick.Name))
						{
							//Restart animation
							mAnimations.Stop();
						}
						mAnimations.Play(mCurrTrick.Name, PlayMode.StopAll);
					}
					else
					{
						Debug.LogWarning("[PlayerController] Could not find hillbill animation; Trick: " + mCurrTrick.Name + " ID: " + mCurrTrick.GetTrickID().ToString("00"));
					}

					// Setting a new trick time and resetting mStarTimer to 0 restarts the star.
					// New tricks are ignored until mStarTimer reaches mTrickTime again.
					mTrickTime = mCurrTrick.AnimationTime;

					mTrickFlyText.SetFlyText(mCurrTrick.Name);
						
					//Initialize star
					mStarOutline.transform.localScale = Vector3.one;
					mStarTimer = 0f;
					// Points are only granted when the star completes, so a trick replaced or cut
					// short pays nothing.
					mPoints = mCurrTrick.PointValue;
				}
			}
		}
		#endregion
		#region Input Touch
		else
		{
				if(mRearWheelCol.isGrounded || mFrontWheelCol.isGrounded)
				{
					if(mGoButtonActive)
					{

						//Go through all active finger touches
						for(int i = 0; i < Input.touchCount; i++)
						{
							//Check against current accelerate finger ID
							if(Input.touches[i].fingerId == mCurrButtonTouch)
							{
								//Test for endphase
								if(Input.touches[i].phase == TouchPhase.Ended || Input.touches[i].phase == TouchPhase.Canceled)
								{
									//Unregister tracking, set value for busy functions to off.
									mCurrButtonTouch = -1;
									// Releasing the go finger ends acceleration and clears its
									// finger ID, so a later touch can claim the button.
									mGoButtonActive = false;

									//Save Rev time and stop rev sounds.
									if(mRevSource != null && mRevSource.isPlaying)
									{
										mSavedRevTime = mRevSource.time;
										mRevSource.Stop();
									}

									//Start idle sound if there is not one already playing.
									if(mIdleSource != null)
									{
										if(!mIdleSource.isPlaying || !mIdleSource.clip.name.Contains("SFX_MotorcycleIdle"))
										{
											mIdleSource = SFXManager.Instance().PlaySFX("BikeIdle",Vector3.zero,0,true,0,0,0,0.2f);
										}
									}
									else
									{
										mIdleSource = SFXManager.Instance().PlaySFX("BikeIdle",Vector3.zero,0,true,0,0,0,0.2f);
									}
								}
							}
						}

						//have we finished our trick
						if(mStarTimer < mTrickTime)
						{
							//Add velocity for trick
							if(rigidbody.velocity.sqrMagnitude < mMaxVelocity * mMaxVelocity || rigidbody.velocity.x > 0f)
							{
								rigidbody.AddRelativeForce(Vector3.left * mAcceleration * mTrickSpeedMultiplier * Time.deltaTime);
							}
						}
						else
						{
							//Add velocity
							if(rigidbody.velocity.sqrMagnitude < mMaxVelocity * mMaxVelocity || rigidbody.velocity.x > 0f)
							{
								rigidbody.AddRelativeForce(Vector3.left * mAcceleration * Time.deltaTime);
							}
						}

						//Make sure he doesn't go above max velocity
						if(rigidbody.velocity.sqrMagnitude > mMaxVelocity * mMaxVelocity)
						{
							rigidbody.velocity = rigidbody.velocity.normalized * mMaxVelocity;
						}

						//Determine if there is ground or asphault ot kick up rooster tail
						WheelHit hit;
						if(mRearWheelCol.GetGroundHit(out hit))
						{
							if(!mMudFlinger.isPlaying)
							{
								if(hit.collider.gameObject.layer == LayerMask.NameToLayer("Ground"))
								{
									mMudFlinger.Play(true);
								}
							}
							else if(hit.collider.gameObject.layer != LayerMask.NameToLayer("Ground"))
							{
								mMudFlinger.Stop();
							}
						}
					}
					else //not pressing to go
					{
						if(mMudFlinger.isPlaying)
						{
							mMudFlinger.Stop(true);
						}

						//Determine if we still have velocity from star to do
						if(mStarTimer < mTrickTime)
						{
							//Add velocity from clicking button before star is done.
							if(rigidbody.velocity.sqrMagnitude < mMaxVelocity * mMaxVelocity || rigidbody.velocity.x > 0f)
							{
								// After the go finger lifts, a trick still in progress keeps
								// pushing the bike, at the plain rate without the trick
								// multiplier.
								rigidbody.AddRelativeForce(Vector3.left * mAcceleration * Time.deltaTime);
							}

							//Make sure we don't fly to fast because we spammed go button
							if(rigidbody.velocity.sqrMagnitude > mMaxVelocity * mMaxVelocity)
							{
								rigidbody.velocity = rigidbody.velocity.normalized * mMaxVelocity;
							}
						}
						else
						{
							//decel
							if(rigidbody.velocity.x < 0f)
							{
								rigidbody.AddRelativeForce(Vector3.right * mDeceleration * Time.deltaTime);
							}
						}
					}

					//Check for trick star having to still be processed.
					if(mStarTimer < mTrickTime)
					{
						//advance timer by delta time
						mStarTimer += Time.deltaTime;

						//check for timer completion
						if(mStarTimer >= mTrickTime)
						{
							//re enable goodness
							mStarFill.localScale = Vector3.zero;
							mStarOutline.transform.localScale = Vector3.zero;
							Vector3 rot = mStarOutline.transform.eulerAngles;
							rot.Set(mStarOutline.transform.eulerAngles.x,
									mStarOutline.transform.eulerAngles.y,
									-90f);
							mStarOutline.transform.eulerAngles = rot;
						
							//Check if particles have been set up
							if(mTrickCompleteParticle != null)
							{
								mTrickCompleteParticle.Play(true);
							}

							mTrickFlyText.PlayFlyText();
							GameManager.Instance().AddScore(mPoints);

							mAnimations.Play("Driving");
						}
						else //NOt finished yet
						{
							//Scale gem size up as time passes
							float mod = mStarTimer / mTrickTime;
							
							mStarFill.localScale = new Vector3(mod, mod, mod);
							
							Vector3 rot = mStarOutline.transform.eulerAngles;
							rot.Set(mStarOutline.transform.eulerAngles.x,
							        mStarOutline.transform.eulerAngles.y,
							        -90f + (90) * mod);
							mStarOutline.transform.eulerAngles = rot;
						}
					}

					//Start checking for trick taps
					if(mCurrTrickTouch == -1)
					{
						//Iterate all touches to see if they where a tap and is not invalid (a tap might hold accelerate button
						//making it invalid for tracking tricks!)
						for(int i = 0; i < Input.touches.Length; i++)
						{
							//Is active button (go button) not being checked
							if(Input.touches[i].fingerId != mCurrButtonTouch)
							{
								//Is new touch to do tricks
								if(Input.touches[i].phase == TouchPhase.Began)
								{
									//Set tracking value
									mCurrTrickTouch = Input.touches[i].fingerId;
									// Only the first new touch that isn't the go finger is taken
									// per frame. Other new touches that frame are ignored.
									mCurrTrick = mTrickTracker.TrickUpdate(true, i);
									break;
								}
							}
						}
					}
					else
					{
						//Iterate through touches to find the one currently tracking
						for(int i = 0; i < Input.touches.Length; i++)
						{
							//We have found the correct finger ID
							if(Input.touches[i].fingerId == mCurrTrickTouch)
							{
								//Set fingerID currently tracking for trick
								mCurrTrickTouch = Input.touches[i].fingerId;

								//Do the update!
								mCurrTrick = mTrickTracker.TrickUpdate(true, i);

								//touch has ended
								if(Input.touches[i].phase == TouchPhase.Ended || Input.touches[i].phase == TouchPhase.Canceled)
								{
									// An ended or cancelled touch frees the slot, so the next
									// Began touch can start a new gesture.
									mCurrTrickTouch = -1;
								}

								break;
							}
						}
					}

					//Check for a valid trick and star has finished - Trick should not matter if WE ARE WORLD 0
					if(mCurrTrick != null && mStarTimer >= mTrickTime && mCurrTrick.GetTrickID() != -1 && SaveData.Instance().HasCompletedLevel(mCurrTrick.RequiredWorld, mCurrTrick.RequiredLevel) != 0)
					{
						//setup animation if it exists
						if(mAnimations[mCurrTrick.Name] != null)
						{
							//Reset animation if already playing
							if(mAnimations.IsPlaying(mCurrTrick.Name))
							{
								mAnimations.Stop();
							}
							mAnimations.Play(mCurrTrick.Name, PlayMode.StopAll);
						}
						else
						{
							Debug.LogWarning("[PlayerController] Could not find hillbill bike animation; Trick: " + mCurrTrick.Name + " ID: " + mCurrTrick.GetTrickID().ToString("00"));
						}

						mTrickTime = mCurrTrick.AnimationTime;

						//Set appropriate text for the trick
						mTrickFlyText.SetFlyText(mCurrTrick.Name);
						
						//Initialize star
						mStarOutline.transform.localScale = Vector3.one;
						mStarTimer = 0f;

						//Set point reward to given trick
						mPoints = mCurrTrick.PointValue;

						//Cache block
						mCurrTrickTouch = -1;
						// Clearing both values makes the same gesture fire only once. The next
						// trick needs a fresh touch.
						mCurrTrick = null;
					}

					//Bike should always feel like it's pushed to the ground on the track
					rigidbody.AddRelativeForce(Vector3.forward * mGroundingForce * Time.deltaTime);	
				}
		}
		#endregion
			
		//We have reached the end of the track stop moving
		if(rigidbody.velocity.x > 0f)
			rigidbody.Sleep();
	}

	//Called when the bike hits the jump.
	private void RampState()
	{
		//Transition to slow mo
		if(Time.timeScale > mSlowMoScale)
		{
			// Time.deltaTime is itself scaled, so the slowdown eases as time slows. The value is
			// clamped at mSlowMoScale, which is 0.25 by default.
			Time.timeScale -= Time.deltaTime * mSlowMoRampDown;
			if(Time.timeScale < mSlowMoScale)
				Time.timeScale = mSlowMoScale;
		}
	}

	//Called when player changes state to AIR.
	private void AirState()
	{
		//Check for landing, only activate when we are actually landing after getting some air.
		if(mFrontWheelCol.isGrounded && mRearWheelCol.isGrounded && mOnDownRamp) 
		{
			// Landing counts only with both wheels down and mOnDownRamp set. Touching the ramp top
			// with one wheel does not end the level.
			if(rigidbody.velocity.x < 0f)
			{
				rigidbody.AddRelativeForce(Vector3.right * mDeceleration * Time.deltaTime);
			}
			if(rigidbody.velocity.x > 0f)
			{
				// Once forward motion has been braked away (x turns positive), the bike sleeps,
				// the level moves to ENDING and the landing bonus is paid.
				rigidbody.Sleep();

				//End altitude display
				mGUIControl.EndAltitude();

				//Go to last state
				mCurrState = ePlayerState.ENDING;
				
				//Set sleep velocity high to avoid forces on collider sleeping
				rigidbody.sleepVelocity = float.MaxValue;
				
				//Add landing score
				GameManager.Instance().AddScore(DataManager.Instance().Worlds.WorldList[SaveData.Instance().CurrentWorld-1].Levels[SaveData.Instance().CurrentLevel-1].LandingBonus);
				
				//Set Celebration
				mLevelEnder.ActivateWin(mAnimations);
			}
		}
		#region Input Touch
		// In the air only the release of the go finger is tracked. No thrust is applied while
		// airborne.
		if(mGoButtonActive)
		{
			//Go through all active finger touches
			for(int i = 0; i < Input.touchCount; i++)
			{
				//Check against current accelerate finger ID
				if(Input.touches[i].fingerId == mCurrButtonTouch)
				{
					//Test for endphase
					if(Input.touches[i].phase == TouchPhase.Ended || Input.touches[i].phase == TouchPhase.Canceled)
					{
						//Unregister tracking, set value for busy functions to off.
						mCurrButtonTouch = -1;
						mGoButtonActive = false;
					}
				}
			}
		}
		#endregion

		#region Time Scaling
		if(Time.timeScale < 1f)
		{
			// Slow motion wears off in the air at mSlowMoRampUp per scaled second, capped at 1.
			Time.timeScale += Time.deltaTime * mSlowMoRampUp;
			if(Time.timeScale > 1f)
				Time.timeScale = 1f;
		}
		#endregion

		#region Before Landing
		//Before landing
		if(!mFrontWheelCol.isGrounded && !mRearWheelCol.isGrounded)
		{
			//Correct rotation
			RotationFix();
	
			#region Trick Star
			//Normal Star
			if(mStarTimer < mTrickTime)
			{
				//advance timer by delta time
				mStarTimer += Time.deltaTime;
				
				//check for timer completion
				if(mStarTimer >= mTrickTime)
				{
					//re enable goodness
					mStarFill.localScale = Vector3.zero;
					mStarOutline.transform.localScale = Vector3.zero;
					Vector3 rot = mStarOutline.transform.eulerAngles;
					rot.Set(mStarOutline.transform.eulerAngles.x,
					mStarOutline.transform.eulerAngles.y,
					-90f);
					mStarOutline.transform.eulerAngles = rot;
					
					//Check if particles have been set up
					if(mTrickCompleteParticle != null)
					{
						mTrickCompleteParticle.Play(true);
					}
					
					mTrickFlyText.PlayFlyText();
					GameManager.Instance().AddScore(mPoints);

					// In the air, a finished trick also plays a dialog line. Unlike on the track,
					// the animation is not reset to "Driving".
					SFXManager.Instance().PlayDialog("TrickSuccession");
				}
				else //NOt finished yet
				{
					//Scale gem size up as time passes
					float mod = mStarTimer / mTrickTime;
					
					mStarFill.localScale = new Vector3(mod, mod, mod);
					
					Vector3 rot = mStarOutline.transform.eulerAngles;
					rot.Set(mStarOutline.transform.eulerAngles.x,
					mStarOutline.transform.eulerAngles.y,
					-90f + (90) * mod);
					mStarOutline.transform.eulerAngles = rot;
				}
			}
			#endregion
			
			#region Trick Tracking
			//Are we in mouse mode?
			if(GameManager.Instance().IsMouse())
			{
				//Check for new trick
				mCurrTrick = mTrickTracker.TrickUpdate(false, 0);
			}
			else //Touch Mode
			{
				//Start tracking a new trick
				if(mCurrTrickTouch == -1)
				{
					//Iterate all touches to see if they where a tap and is not invalid (a tap might hold accelerate button
					//making it invalid for tracking tricks!)
					for( int i = 0; i < Input.touches.Length; i++)
					{
						//Is active button (go button) not being checked
						if(Input.touches[i].fingerId != mCurrButtonTouch)
						{
							//Is new touch to do tricks
							if(Input.touches[i].phase == TouchPhase.Began)
							{
								//Set tracking value
								mCurrTrickTouch = Input.touches[i].fingerId;
								mCurrTrick = mTrickTracker.TrickUpdate(false, i);
								break;
							}
						}
					}
				}
				else 
				{
					//Iterate through touches to find the one currently tracking
					for(int i = 0; i < Input.touches.Length; i++)
					{
						//We have found the correct finger ID
						if(Input.touches[i].fingerId == mCurrTrickTouch)
						{
							//Set fingerID currently tracking for trick
							mCurrTrickTouch = Input.touches[i].fingerId;
							
							//Do the update!
							mCurrTrick = mTrickTracker.TrickUpdate(false, i);
							
							//touch has ended
							if(Input.touches[i].phase == TouchPhase.Ended || Input.touches[i].phase == TouchPhase.Canceled)
							{
								mCurrTrickTouch = -1;
							}
							
							break;
						}
					}
				}
			}

			//Check for a valid trick and star has finished - Trick should not matter if WE ARE WORLD 0
			if(mCurrTrick != null && mStarTimer >= mTrickTime && mCurrTrick.GetTrickID() != -1 && SaveData.Instance().HasCompletedLevel(mCurrTrick.RequiredWorld, mCurrTrick.RequiredLevel) != 0)
			{
				//setup animation if it exists
				if(mAnimations[mCurrTrick.Name] != null)
				{
					//Reset animation if already playing
					if(mAnimations.IsPlaying(mCurrTrick.Name))
					{
						mAnimations.Stop();
					}
					mAnimations.Play(mCurrTrick.Name, PlayMode.StopAll);
				}
				else
				{
					Debug.LogWarning("[PlayerController] Could not find hillbill bike animation; Trick: " + mCurrTrick.Name + " ID: " + mCurrTrick.GetTrickID().ToString("00"));
				}

				//Start the star timer and accept new star value
				mTrickTime = mCurrTrick.AnimationTime;

				//Set appropriate text for the trick
				mTrickFlyText.SetFlyText(mCurrTrick.Name);
				
				//Initialize star
				mStarOutline.transform.localScale = Vector3.one;
				mStarTimer = 0f;

				//Set point reward to given trick
				mPoints = mCurrTrick.PointValue;

				//Cache block
				mCurrTrickTouch = -1;
				mCurrTrick = null;
			}

			#endregion
		}
		#endregion
	}

	//Update the animation speed when paused
	void Update()
	{
		if(!GameManager.Instance().IsPaused())
		{
			// The animation looked up is the one named by the current fly text. Only that clip is
			// frozen on pause and resumed afterwards.
			if(mAnimations[mTrickFlyText.GetFlyText()] != null)
			{
				if(mAnimations[mTrickFlyText.GetFlyText()].speed != 1f)
				{
					mAnimations[mTrickFlyText.GetFlyText()].speed = 1f;
				}
			}

			//Update rev gauge and altitude display.
			mGUIControl.RotateRev(rigidbody.velocity.sqrMagnitude / (mMaxVelocity * mMaxVelocity));
			mGUIControl.UpdateAltitude();


			if(rigidbody.velocity.sqrMagnitude > 0f)
			{

				if(rigidbody.velocity.x < 0f)
				{
					mFrontWheel.RotateAround(mFrontWheel.position, Vector3.forward, (rigidbody.velocity.sqrMagnitude/mMaxVelocity) * mMaxVelocity * mWheelRotSpeed * Time.deltaTime);
					mRearWheel.RotateAround(mRearWheel.position, Vector3.forward, (rigidbody.velocity.sqrMagnitude/mMaxVelocity) * mMaxVelocity * mWheelRotSpeed * Time.deltaTime);
				}
				else
				{
					mFrontWheel.RotateAround(mFrontWheel.position, Vector3.forward, (rigidbody.velocity.sqrMagnitude/mMaxVelocity) * mMaxVelocity * mWheelRotSpeed * Time.deltaTime);
					mRearWheel.RotateAround(mRearWheel.position, Vector3.forward, (rigidbody.velocity.sqrMagnitude/mMaxVelocity) * mMaxVelocity * mWheelRotSpeed * Time.deltaTime);
				}
			}

			//Check for state specific functions to perform
			if(mCurrState == ePlayerState.TRACK)
			{
				TrackState();
			}
			else if(mCurrState == ePlayerState.AIR)
			{
				AirState();
			}
			else if(mCurrState == ePlayerState.ENDING)
			{
				if(rigidbody.IsSleeping())
				{
				}
			}
			else if(mCurrState == ePlayerState.FLYING)
			{
				FlyingThroughAir();
			}
			else if(mCurrState == ePlayerState.GRINDING)
			{
				//Stop grinding particles if going too slowly
				if(mCrashPhysics.rigidbody.IsSleeping())
				{
					// A crash body that has come to rest ends the grind and triggers the crash
					// ending.
					GrindStopped();
				}
				else if(mCrashPhysics.rigidbody.velocity.magnitude < mGrindParticleThreshhold)
				{
					// Below mGrindParticleThreshhold (22) the grind and splash effects stop, while
					// the body keeps sliding.
					mGrindParticle.Stop();
					mSplashParticle.Stop();
				}
			}
			else if(mCurrState == ePlayerState.STOPPED)
			{
			}
		}
		else
		{
			//Starfill animation is still controlled when paused.
			if(mAnimations[mTrickFlyText.GetFlyText()] != null)
			{
				if(mAnimations[mTrickFlyText.GetFlyText()].speed != 0f)
				{
					mAnimations[mTrickFlyText.GetFlyText()].speed = 0f;
				}
			}
		}
	}

	//Used for ramps.
	void OnTriggerEnter(Collider other)
	{
		
		// catch tutorial trigger - hard coded for now
		if (other.transform.gameObject.layer == LayerMask.NameToLayer("Tutorial") && SaveData.Instance().CurrentLevel == 1 && SaveData.Instance().CurrentWorld == 1)
		{
			// On world 1 level 1 a "Tutorial" trigger forces the air state and marks the down ramp
			// at once, whatever the current state.
			ActivateAir();
			mOnDownRamp = true;
		}

		//No fall detection while on the jump
		if(mCurrState == ePlayerState.TRACK)
		{
			//Trigger ramp if layer == TrickEnabler
			if(other.gameObject.layer == LayerMask.NameToLayer("TrickEnabler"))
			{
				// Entering a "TrickEnabler" trigger is the only track-to-air transition besides
				// the tutorial trigger.
				ActivateAir();
			}
		}
		else if(mCurrState == ePlayerState.AIR)
		{
			//Fall off screen if layer == FallToDeath
			if(other.gameObject.layer == LayerMask.NameToLayer("FallToDeath"))
			{
				FallToDeath();
			}
		}
		else if(mCurrState == ePlayerState.FLYING)
		{
			//Fall off screen if layer == FallToDeath
			if(other.gameObject.layer == LayerMask.NameToLayer("FallToDeath"))
			{
				FallToDeath();
			}
		}
		else if(mCurrState == ePlayerState.GRINDING)
		{
			//Fall off screen if layer == FallToDeath
			if(other.gameObject.layer == LayerMask.NameToLayer("FallToDeath"))
			{
				FallToDeath();
			}
		}
		else if(mCurrState == ePlayerState.STOPPED)
		{
			//Stop direct camera movements
			if(other.gameObject.layer == LayerMask.NameToLayer("FallToDeath"))
			{
				// When already stopped, a fall trigger only halts the camera and does not start
				// the fall ending.
				Camera.main.GetComponent<CameraController>().Stop();
			}
		}
	}

	//Called when leaving a trigger
	void OnTriggerExit(Collider other)
	{
		if(mCurrState == ePlayerState.TRACK)
		{
		}
		else if(mCurrState == ePlayerState.AIR)
		{
		}
	}

	//Figures out when collision is not part of checking sleep
	void OnCollisionEnter(Collision collision)
	{
		if(mCurrState == ePlayerState.TRACK)
		{
			//Are we hitting the ramp, particles?
			if(collision.gameObject.layer == LayerMask.NameToLayer("Ramp"))
			{
				//Let particles go off when going up ramp.
					foreach(ParticleSystem particle in mRampParticles)
					{
						particle.Play(true);
					}
			}
			else if(collision.gameObject.layer == LayerMask.NameToLayer("Crash"))
			{
				CrashBike();
				mStarOutline.SetActive(false);
				transform.eulerAngles = new Vector3(90f, 0f, 0f);
				
				// Angular drag is multiplied on every such hit, so repeated contacts compound it
				// (3x, 9x, ...).
				rigidbody.angularDrag *= 3f;
			}
		}
		else if(mCurrState == ePlayerState.AIR)
		{
			//Hitting ramp in AIR state is crash but turnoff timer to goto trackmode from air.
			if(collision.gameObject.layer == LayerMask.NameToLayer("Ramp"))
			{
				// Touching a ramp while a trick star is still filling counts as a crash. Otherwise
				// it arms landing detection.
				if(mStarTimer < mTrickTime)
					CrashBike();
				else
					mOnDownRamp = true;
			}

			//Crash bike if hit ground, this test is before mountain but after sleep check.
			if(collision.gameObject.layer == LayerMask.NameToLayer("Ground"))
			{
				// Hitting ground crashes the bike unless it is over the down ramp with no
				// unfinished trick.
				if(!mOnDownRamp || mStarTimer < mTrickTime)
				{
					CrashBike();
				}
				mStarOutline.SetActive(false);
				
				rigidbody.angularDrag *= 3f;
			}
			else if(collision.gameObject.layer == LayerMask.NameToLayer("Crash"))
			{
				CrashBike();
				mStarOutline.SetActive(false);
				transform.eulerAngles = new Vector3(90f, 0f, 0f);
				
				rigidbody.angularDrag *= 3f;
			}
		}
	}

	/// <summary>
	/// Pauses the current physics on whatever has active ones.
	/// </summary>
	void PausePhysics()
	{
		// Velocities are saved first because making a body kinematic discards its motion. Before
		// the crash the bike body is paused; after it, the crash body is. In ENDING and STOPPED
		// nothing is paused.
		if(mCurrState == ePlayerState.TRACK || mCurrState == ePlayerState.AIR)
		{
			mPausedAngularVelocity = rigidbody.angularVelocity;
			mPausedVelocity = rigidbody.velocity;

			rigidbody.isKinematic = true;
			rigidbody.useGravity = false;
		}
		else if(mCurrState == ePlayerState.GRINDING || mCurrState == ePlayerState.FLYING)
		{
			mPausedAngularVelocity = mCrashPhysics.rigidbody.angularVelocity;
			mPausedVelocity = mCrashPhysics.rigidbody.velocity;
			
			mCrashPhysics.rigidbody.isKinematic = true;
			mCrashPhysics.rigidbody.useGravity = false;

			foreach(AnimationState state in mCrashAnimation)
			{
				// The crash animations are frozen too, so the ragdoll doesn't keep moving visually
				// while paused.
				state.speed = 0;
			}
		}
	}

	/// <summary>
	/// Unpauses the current physics state
	/// </summary>
	void UnpausePhysics()
	{
		if(mCurrState == ePlayerState.TRACK || mCurrState == ePlayerState.AIR)
		{
			rigidbody.isKinematic = false;
			rigidbody.useGravity = true;
			// Velocities are restored after isKinematic is turned off, so the body resumes with
			// its saved motion.
			rigidbody.angularVelocity = mPausedAngularVelocity;
			rigidbody.velocity = mPausedVelocity;
		}
		else if(mCurrState == ePlayerState.GRINDING || mCurrState == ePlayerState.FLYING)
		{
			mCrashPhysics.rigidbody.isKinematic = false;
			mCrashPhysics.rigidbody.useGravity = true;
			mCrashPhysics.rigidbody.angularVelocity = mPausedAngularVelocity;
			mCrashPhysics.rigidbody.velocity = mPausedVelocity;

			foreach(AnimationState state in mCrashAnimation)
			{
				state.speed = 1;
			}
		}
	}

	/*
	 * Controls rotating the main object.
	 * Called when gameplay involves the bike in air.
	 */ 
	void RotationFix()
	{
		//Determine if we want to set new lerp values.
		if (transform.rotation != mLerpTo || mLerpTo == null)
		{
			// Start and target rotations are captured only when one is unset. Later calls keep
			// blending toward the same target.
			if (mLerpTo == null || mLerpFrom == null)
			{
				mLerpFrom = transform.rotation;
				mLerpTo = Quaternion.Euler(mTargetAirEuler, 90f, 90f);
				mRotationPercentage = 0f;
			}
		
			//Advance percentage
			if (mRotationPercentage != 1)
			{
				// With mRotationCorrectionSpeed 3, the blend takes 3 scaled seconds. At 60 fps
				// each frame adds about 0.0056.
				mRotationPercentage += Time.deltaTime / mRotationCorrectionSpeed;
			}
			
			//Cap at 1
			if (mRotationPercentage > 1)
			{
				mRotationPercentage = 1;
			}
			
			//Lerp towards the target air angle
			transform.rotation = Quaternion.Lerp((Quaternion)mLerpFrom, (Quaternion)mLerpTo, mRotationPercentage);
		}
	}

	//Called when grinded player comes to a stop
	void GrindStopped()
	{
		//Play crash stopping animations, just do a standard crash goodbye!
		mCrashAnimation.Play("Crash Stop", PlayMode.StopAll);
		// "Crash Stop" clears every running clip first, then "Crash Stuck" plays once it ends.
		mCrashAnimation.PlayQueued("Crash Stuck");

		//Explicitly set state
		mCurrState = ePlayerState.STOPPED;

		//Turn off grind particles
		if(mGrindParticle.isPlaying)
		{
			mGrindParticle.Stop(true);
		}

		//Set sleep value to avoid interpolation during sleeps
		mCrashPhysics.rigidbody.sleepVelocity = float.MaxValue;

		//Play celebration
		mLevelEnder.ActivateCrash();
	}

	/*
	 * Called when player hits the pylons
	 */
	void CrashBike()
	{
		//Play explosion, turn off model, turn on crash model, switch to rolling animation, turn off timer
		mCrashParticle.transform.parent = null;
		// The explosion is detached first so it stays in place and visible when the bike model is
		// hidden.
		mCrashParticle.transform.eulerAngles = Vector3.zero;
		mCrashParticle.Play(true);
		mCrashAnimation.gameObject.SetActive(true);
		mAnimations.gameObject.SetActive(false);
		mRearWheelCol.gameObject.SetActive(false);
		mFrontWheelCol.gameObject.SetActive(false);
		mCrashAnimation.Play("Crash Roll");
		mStarOutline.SetActive(false);
		
		//Kill off velocity
		rigidbody.velocity = Vector3.zero;
		// The bike body is stopped and put to sleep; from here the crash body carries the motion.
		rigidbody.Sleep();
		
		//Lock brakes
		mFrontWheelCol.brakeTorque = float.MaxValue;
		mRearWheelCol.brakeTorque = float.MaxValue;
		
		//Turn of bike collider
		transform.FindChild("OBJ_BikeCollision").collider.enabled = false;
		
		//Cut idle and rev sounds if present
		if(mIdleSource != null && mIdleSource.isPlaying && mIdleSource.clip.name.Contains("SFX_MotorcycleIdle"))
		{
			mIdleSource.Stop();
		}
		
		if(mRevSource != null && mRevSource.isPlaying && mRevSource.clip.name.Contains("SFX_MotorcycleGo"))
		{
			mRevSource.Stop();
		}
		
		//Turn back on the model's collider, add physics to it, move camera to it, change state to FLYING
		mCrashPhysics.collider.enabled = true;
		// A Rigidbody is added only if none exists, so a second crash call doesn't stack
		// components.
		if(mCrashPhysics.GetComponent<Rigidbody>() == null)
		mCrashPhysics.AddComponent<Rigidbody>();
		mCrashPhysics.rigidbody.useGravity = true;
		// Rotation is frozen on the crash body; the tumbling seen on screen comes from
		// FlyingThroughAir rotating mRollingTransform.
		mCrashPhysics.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
		mCrashPhysics.rigidbody.AddForce(mCrashLaunchForce);
		// The camera follows the crash body from this point on.
		Camera.main.GetComponent<CameraController>().mTarget = mCrashPhysics;
		mCurrState = ePlayerState.FLYING;

		//Crashes bike means we no longer need altitude display
		mGUIControl.EndAltitude();

		//Unparent crash stuff
		mCrashPhysics.transform.parent = null;
		// Unparented so the crash body moves freely of the bike root.
		mCrashPhysics.transform.eulerAngles = Vector3.zero;

		//Crash into wall sound!
		SFXManager.Instance().PlaySFX("PlayerCrash",transform.position,0,false,90,160,0,1f);
	}

	//Called when starting to do ramps and tricks.
	void ActivateAir()
	{
		// Entering the air state drops any trick finger, so a gesture begun on the track is not
		// carried into the air.
		mCurrState = ePlayerState.AIR;

		//Stop tracking tricks while in air
		mCurrTrickTouch = -1;

		//Get rid of rev
		mGUIControl.DismissRev();

		//Reinitialize star
		mStarFill.localScale = Vector3.zero;
		mStarOutline.transform.localScale = Vector3.zero;
		// Setting the timer equal to the trick time marks the star as finished. A trick in
		// progress at takeoff pays nothing and no longer blocks new ones.
		mStarTimer = mTrickTime;
		Vector3 rot = mStarOutline.transform.eulerAngles;
		rot.Set(mStarOutline.transform.eulerAngles.x,
		        mStarOutline.transform.eulerAngles.y,
		        -90f);
		mStarOutline.transform.eulerAngles = rot;

		//Get rid of dust
		mMudFlinger.Stop();

		//Cut rev sound if necisary
		if(mRevSource != null && mRevSource.isPlaying && mRevSource.clip.name.Contains("SFX_MotorcycleGo"))
		{
			mRevSource.Stop();
		}

		//Start idle sound if there is not one already playing.
		if(mIdleSource != null)
		{
			if(!mIdleSource.isPlaying || !mIdleSource.clip.name.Contains("SFX_MotorcycleIdle"))
			{
				mIdleSource = SFXManager.Instance().PlaySFX("BikeIdle",Vector3.zero,0,true,0,0,0,0.2f);
			}
		}
		else
		{
			mIdleSource = SFXManager.Instance().PlaySFX("BikeIdle",Vector3.zero,0,true,0,0,0,0.2f);
		}
	}

	//Simple function used for rolling around
	void FlyingThroughAir()
	{
		// Spins at mHillBillSpinSpeed degrees per scaled second, 50 by default.
		mRollingTransform.RotateAround(mRollingTransform.position, Vector3.forward, mHillBillSpinSpeed * Time.deltaTime);
	}

	//Used to launch bike into air
	void LaunchPlayer()
	{
		//Make bike more stupid so physics won't mess with the launch
		rigidbody.interpolation = RigidbodyInterpolation.Interpolate;

		//Add launch vector to get over first obstacle
		rigidbody.AddForce(mLaunchVector);
	}

	/*
	 * Accessor for current speed
	 */
	public float GetSpeed()
	{
		// Returns 0 when there is no rigidbody.
		if(rigidbody != null)
			return rigidbody.velocity.magnitude;
		return 0f;
	}

	/*
	 * Acccessor for current state
	 */
	public ePlayerState GetState()
	{
		return mCurrState;
	}

	//Called by conditions for level end due to falling
	public void FallToDeath()
	{
		//Stop camera from moving
		Camera.main.GetComponent<CameraController>().Stop();

		//Play end of level animation, trigger submission gui
		mLevelEnder.ActivateFall();
	}

	/*
	 * Accessor for accelerate button being pressed on mobile
	 */
	public void GoButtonPressed(int index)
	{
		// Repeated presses while already active are ignored, so the rev sound isn't restarted.
		if(!mGoButtonActive)
		{
			//Stop rev sound if there is one
			if(mRevSource != null && mRevSource.isPlaying && mRevSource.clip.name.Contains("SFX_MotorcycleGo"))
			{
				mRevSource.Stop();
			}
			
			//Start go sound;
			mRevSource = SFXManager.Instance().PlaySFX("BikeGo",Vector3.zero,0,false,0,0,0,0.6f);	
			// The rev clip resumes from where it was cut on the last release.
			mRevSource.time = mSavedRevTime;

			//Stop idle sound
			if(mIdleSource != null && mIdleSource.isPlaying && mIdleSource.clip.name.Contains("SFX_MotorcycleIdle"))
			{
				mIdleSource.Stop();
			}
			
			//Don't track tricks on accelerate button
			if(index == mCurrTrickTouch)
			{
				mCurrTrickTouch = -1;
			}
			
			//Hey, start going!
			mGoButtonActive = true;
			mCurrButtonTouch = index;
		}
	}

	/*
	 * Start physics stuff for player driving track.
	 */
	public void StartTrackMode()
	{
		//Toggle Track mode, turn on physcics
		mCurrState = ePlayerState.TRACK;

		//Say some stuff
		if(!SFXManager.Instance().GetDialogSource().isPlaying && Random.value > 0.5f && !SFXManager.Instance().GetDialogSource().isPlaying)
			SFXManager.Instance().PlayDialog("PreRamp",0.5f);

		//Ghost goes away
		mGhost.SetActive(false);

		//set save location to current
		SaveData.Instance().CurrLevelPlacement = transform.position;

		//Toggle track movement on camera
		CameraController.mFollowMode = true;
		
		//Set physics variables
		rigidbody.useGravity = true;
		// Only Z rotation stays free, so the bike can pitch along the track but cannot yaw or
		// roll.
		rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
	}

	/*
	 * Starts FaceGrind Physics
	 */
	public void StartFaceGrind(bool hitWater)
	{
		//Move face, lock it in place, move it and start particles.
		mCrashAnimation.Play("Crash Drag");
		SFXManager.Instance().PlaySFX("BodyGroundHit",Vector3.zero,0,false,0,0,0,2f);
		mRollingTransform.eulerAngles = Vector3.zero;
		// Freezing Y keeps the face on the ground while the sideways force drags it.
		mCrashPhysics.rigidbody.constraints |= RigidbodyConstraints.FreezePositionY;
		mCrashPhysics.rigidbody.AddForce(new Vector3(mFaceGrindForce, 0f, 0f));

		if(hitWater)
		{
			mSplashParticle.Play(true);
		}
		else if(SaveData.Instance().CurrentWorld != 5) //Dirt particles are Disabled
		{
			// World 5 gets no grind particles. Water hits always splash.
			mGrindParticle.Play(true);
		}

		//Change Crash to Grinding
		mCurrState = ePlayerState.GRINDING;
	}

	//Public interface for controlling ghost
	public void CheckGhost()
	{
		if(!mGhost.activeSelf)
		{
			mGhost.SetActive(true);
		}
	}

	public void PausePlayer()
	{
		//Stop bike in its tracks
		PausePhysics();
		
		// Only systems still alive are paused. Unpause resumes only those reporting isPaused, so
		// finished effects don't restart.
		if(mMudFlinger != null && mMudFlinger.IsAlive(true))
		{
			mMudFlinger.Pause(true);
		}
		if(mCrashParticle != null && mCrashParticle.IsAlive(true))
		{
			mCrashParticle.Pause(true);
		}
		if(mGrindParticle != null && mGrindParticle.IsAlive(true))
		{
			mGrindParticle.Pause(true);
		}
		if(mSplashParticle != null && mSplashParticle.IsAlive(true))
		{
			mSplashParticle.Pause(true);
		}
		if(mTrickCompleteParticle != null && mTrickCompleteParticle.IsAlive(true))
		{
			mTrickCompleteParticle.Pause(true);
		}
		// mRampParticles must hold no null entries; each one is accessed without a check.
		foreach(ParticleSystem system in mRampParticles)
		{
			if(system.IsAlive(true))
			{
				system.Pause(true);
			}
		}

	}

	public void UnpausePlayer()
	{
		//resume bike physics and tracking
		UnpausePhysics();
		
		if(mMudFlinger != null && mMudFlinger.isPaused)
		{
			mMudFlinger.Play(true);
		}
		if(mCrashParticle != null && mCrashParticle.isPaused)
		{
			mCrashParticle.Play(true);
		}
		if(mGrindParticle != null && mGrindParticle.isPaused)
		{
			mGrindParticle.Play(true);
		}
		if(mSplashParticle != null && mSplashParticle.isPaused)
		{
			mSplashParticle.Play(true);
		}
		if(mTrickCompleteParticle != null && mTrickCompleteParticle.isPaused)
		{
			mTrickCompleteParticle.Play(true);
		}
		foreach(ParticleSystem system in mRampParticles)
		{
			if(system.isPaused)
			{
				system.Play(true);
			}
		}

	}
}
