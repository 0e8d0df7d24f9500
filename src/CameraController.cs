/*
 * Positions the camera in three modes: an intro glide, manual control, and following a target. The
 * glide runs first and moves toward either a saved pan position or a point in front of the player.
 * Once it arrives, it starts the tutorial chain and hands control to mouse or touch input. That
 * input either drags the player along a placement surface or pans the camera horizontally within
 * level bounds, and touch flicks coast to a stop. Setting follow mode overrides both: the camera
 * eases toward the player, then locks x and y to the target. Any change to orthographic size
 * rescales the render-texture background and foreground planes by the same relative amount.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

	/// <summary>
	/// Static, so any code can switch every camera into follow mode; Start clears it so each new
	/// scene begins with the glide.
	/// </summary>
	public static bool mFollowMode = false;
	/// <summary>
	/// True while the intro glide runs; Update clears it on arrival, which enables manual control.
	/// </summary>
	private bool mCameraPan = true;
	private bool mStop = false;
	/// <summary>
	/// Makes the saved pan position and ortho size be written only on the first follow frame.
	/// </summary>
	private bool mFirstFollow = true;
    public TutorialObject[] mTutorials;
    /// <summary>
    /// Index of the next tutorial to activate; after an activation the visible one is at
    /// mCurrTutorial - 1.
    /// </summary>
    private int mCurrTutorial = 0;

	public float mScreenScrollBoundOut = 0.09f;
	public float mScreenScrollBoundIn = 0.5f;
    public float mGameplayDistance = 15.0f;
	/// <summary>
	/// Fraction of the remaining offset covered per second while the follow approach eases in.
	/// </summary>
	public float mPlacementSpeed = 0.7f;
	public float mIntroPanSpeed = 50.0f;
	public float mBaseCamSpeed = 100.0f;
	public float mElasticityModifier = 2.0f;
	public float mMaxZoomMultiplier = 3.0f;
	public float mZoomFromSpeedModifier = 4.0f;
    public float mRampZoomOffset = 0.2f;
    public float mManualPanSpeed = 100.0f;
    /// <summary>
    /// These defaults are overwritten in Start from the level data and clamp every manual pan and
    /// easing move.
    /// </summary>
    private float mMaxCamX = 100.0f;
    private float mMinCamX = -200.0f;

    private Transform mPlayerRef;
    private bool mHasPlayer = false;
    private bool mFoundTarget = false;
    /// <summary>
    /// Pointer screen x on the previous and current drag frames; -1 in mNew2DPos means no drag has
    /// begun yet.
    /// </summary>
    private float mOld2DPos = -1.0f;
    private float mNew2DPos = -1.0f;
    private const int INVALID_TOUCH = -1;
    public int mPanTouch = INVALID_TOUCH;
    /// <summary>
    /// Static so DoubleSpeed can set it without an instance; it scales only the intro glide.
    /// </summary>
    private static float mPanSpeedMul = 1.0f;
    /// <summary>
    /// Depth used for the glide target; it is set only when no saved pan position exists.
    /// </summary>
    private float mPanDistance;
    private float mDialogTimer;
    private float mDialogMax = 15.0f;
    /// <summary>
    /// Ortho size at the start of Start, before any saved or distance adjustment. It is the divisor
    /// for every plane rescale, while mOldOrtho is the size the planes were last scaled for.
    /// </summary>
    private float mOrthoSizeBase;
    private float mOldOrtho;
    private const int INITIAL_ORTHO_TO_SCALE = 45;
    private RenderTexture rtB;
    private RenderTexture rtF;
    private bool mPinchCanceled = false;
    /// <summary>
    /// Units moved per frame after a touch flick; it is decayed toward zero by
    /// mEasingDecayPerSecond.
    /// </summary>
    private float mEasingSpeed = 0.0f;
    private float mEasingDecayPerSecond = 20.0f;
    private Transform mForegroundPlane;
    private Transform mBackgroundPlane;
    private Vector3 mBasePlaneScale;
    private float mZoomTimer;

    private float mHalfDepthWidthRatio;

    private GUIControl mGUIControl;

    public GameObject mTarget;
    public GameObject mRamp;

	public Vector2 mCameraOffset;

	// Use this for initialization
	void Start () {
        // CurrentWorld is treated as 1-based, hence the -1 when indexing the world list.
        mMaxCamX = DataManager.Instance().Worlds.WorldList[SaveData.Instance().CurrentWorld - 1].GetLevelByID(SaveData.Instance().CurrentLevel).MaxPanX;
        mMinCamX = DataManager.Instance().Worlds.WorldList[SaveData.Instance().CurrentWorld - 1].GetLevelByID(SaveData.Instance().CurrentLevel).MinPanX;

        // The first child of each helper camera is the plane that displays that camera's render
        // texture.
        mBackgroundPlane = transform.FindChild("CAM_Background").GetChild(0);
        mForegroundPlane = transform.FindChild("CAM_Foreground").GetChild(0);
        // Matching the main camera's aspect keeps the rendered textures from stretching on the
        // planes.
        mBackgroundPlane.parent.camera.aspect = Camera.main.aspect;
        mForegroundPlane.parent.camera.aspect = Camera.main.aspect;
        // Half-float screen-sized targets: each helper camera renders into one and its plane shows
        // it.
        rtB = new RenderTexture(Screen.width, Screen.height, 0, RenderTextureFormat.ARGBHalf, RenderTextureReadWrite.Default);
        rtF = new RenderTexture(Screen.width, Screen.height, 0, RenderTextureFormat.ARGBHalf, RenderTextureReadWrite.Default);
        mBackgroundPlane.renderer.material.mainTexture = rtB;
        mForegroundPlane.renderer.material.mainTexture = rtF;
        transform.FindChild("CAM_Background").camera.targetTexture = rtB;
        transform.FindChild("CAM_Foreground").camera.targetTexture = rtF;
        mForegroundPlane.parent.gameObject.SetActive(false);
        // Simplifies to tan(fov/2), the change in half-height per unit of depth. With a 60 degree
        // field of view that is about 0.577, so moving 10 units in depth changes the ortho size by
        // about 5.77.
        mHalfDepthWidthRatio = (2 * camera.farClipPlane * Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad)) / camera.farClipPlane * 0.5f;

        // Static values outlive scenes, so a DoubleSpeed from an earlier scene would otherwise
        // carry over.
        mPanSpeedMul = 1.0f;

        //Scale the background texture plane to fit the camera changes
        if (camera.orthographicSize != INITIAL_ORTHO_TO_SCALE)
        {
            // Plane scales correspond to an ortho size of 45; at size 90 both planes are doubled.
            mBackgroundPlane.localScale = mBackgroundPlane.localScale * (camera.orthographicSize / INITIAL_ORTHO_TO_SCALE);
            mForegroundPlane.localScale = mForegroundPlane.localScale * (camera.orthographicSize / INITIAL_ORTHO_TO_SCALE);
        }

        // Later rescales add multiples of this corrected scale rather than compounding the current
        // one.
        mBasePlaneScale = mBackgroundPlane.localScale;

        foreach (TutorialObject t in mTutorials)
        {
            // An empty slot ends the tutorial sequence early and has nothing to hook up.
            if (t != null)
                t.AddNextTutorialDelegate(new TutorialObject.NextTutorialDelegate(NextTutorial));
        }
        mFollowMode = false;
        mGUIControl = GameObject.Find("OBJ_GUI_Control").GetComponent<GUIControl>();

        //The default target is the player
        if (mTarget == null)
        {
            mTarget = GameObject.Find("OBJ_Player");
        }

		mOrthoSizeBase = camera.orthographicSize;
		mOldOrtho = mOrthoSizeBase;

        if (!mTarget)
        {
            Debug.LogError("Camera Target was not set and could not be defaulted");
        }

        // mPlayerRef drives the glide, follow approach and dragging, while locked following uses
        // mTarget.
        mPlayerRef = GameManager.Instance().GetPlayerReference().transform;

        //Update Pan animation to reflect Saved Position
        if (SaveData.Instance().CurrCamPanPos != Vector3.one)
        {
            // Vector3.one marks "no saved position". When one exists, only z is restored here and
            // the glide in Update brings x and y to it.
            transform.position = new Vector3(transform.position.x, transform.position.y, SaveData.Instance().CurrCamPanPos.z);
            camera.orthographicSize = SaveData.Instance().CurrLevelOrthoSize;

            // Example: base 45, restored 54 gives (54 - 45) / 45 = 0.2, so each plane grows by 20%
            // of its base scale.
            float ortho_delta = (camera.orthographicSize - mOldOrtho) / mOrthoSizeBase;
            mBackgroundPlane.localScale += mBasePlaneScale * ortho_delta;
            mForegroundPlane.localScale += mBasePlaneScale * ortho_delta;
        }
        else
        {
            // Example: mGameplayDistance 15 and a current separation of 10 give z_delta 5. The
            // ortho size grows by 5 times the ratio, and the camera translates by -5 on its local
            // z.
            float z_delta = mGameplayDistance - (transform.position.z - mPlayerRef.position.z);
            camera.orthographicSize += z_delta * mHalfDepthWidthRatio;
            transform.Translate(0, 0, -z_delta);

            mBackgroundPlane.localScale += mBasePlaneScale * ((camera.orthographicSize - mOldOrtho) / mOrthoSizeBase);
            mForegroundPlane.localScale += mBasePlaneScale * ((camera.orthographicSize - mOldOrtho) / mOrthoSizeBase);

			mPanDistance = mGameplayDistance;
		}

		// From here on, plane rescales are measured against this size.
		mOldOrtho = camera.orthographicSize;
	}

    void OnDestroy()
    {
        // Frees the GPU memory of the two textures created in Start.
        rtB.DiscardContents();
        rtF.DiscardContents();
        rtB.Release();
        rtF.Release();
    }
	
	// Update is called once per frame
	void Update () {

        // Discarding each frame tells the GPU the previous contents need not be preserved before
        // the cameras redraw.
        rtB.DiscardContents();
        rtF.DiscardContents();

		//If the game is not currently paused
		if(!GameManager.Instance().IsPaused())
		{
			// Precedence is follow, then manual control, then the glide; while paused nothing
			// moves.
			if(mFollowMode)
			{
				if(mFirstFollow)
				{
					// Snapshot so a later Start and glide restore this view instead of the default
					// framing.
					SaveData.Instance().CurrCamPanPos = transform.position;
					SaveData.Instance().CurrLevelOrthoSize = camera.orthographicSize;
					mFirstFollow = false;
				}

				if(!mFoundTarget)
				{
					// Goal is the player plus offset at mGameplayDistance in z, so move is the
					// full remaining offset.
					Vector3 move = mPlayerRef.position + new Vector3(mCameraOffset.x, 
						                                             mCameraOffset.y, 
					                                                 mGameplayDistance) - 
						                                                 transform.position;
					// Each frame covers a fixed fraction of what remains, easing out. Example: 10
					// units away, dt 0.02, speed 0.7 gives a 0.14 step.
					Vector3 step = move * Time.deltaTime * mPlacementSpeed;
					// Beyond one unit it keeps easing; within it, it snaps the rest and marks the
					// target found.
					if(move.sqrMagnitude > 1)
					{
						transform.position += step;
						// Ortho size follows the z movement through the depth ratio so the visible
						// width tracks depth.
						camera.orthographicSize += step.z * mHalfDepthWidthRatio;
					}
					else
					{
						transform.position += move;
						camera.orthographicSize += move.z * mHalfDepthWidthRatio;
						mFoundTarget = true;
					}

					// Planes grow or shrink by this frame's size change relative to the base size.
					float o_delta = (camera.orthographicSize - mOldOrtho) / mOrthoSizeBase;

					mBackgroundPlane.localScale += mBasePlaneScale * o_delta;
					mForegroundPlane.localScale += mBasePlaneScale * o_delta;

					mOldOrtho = camera.orthographicSize;
				}
				else
				{
					if(!mStop)
					{
						// Once arrived, x and y lock to the target plus offset and z is kept; Stop
						// freezes this.
						transform.position = new Vector3(mTarget.transform.position.x + mCameraOffset.x, 
						                                 mTarget.transform.position.y + mCameraOffset.y, 
						                                 transform.position.z);
					}
				}
			}

			//If intro glide is finished
			else if(!mCameraPan)
			{

                //////// MOUSE CONTROLS ///////
                if (GameManager.Instance().IsMouse())
                {
                    //On mouse down check to see if we're trying to move the player or the camera
                    if (Input.GetMouseButtonDown(0))
                    {
                        RaycastHit hit;
                        // The mask keeps only the Player layer, within 1000 units; a hit starts a
                        // player drag instead of a pan.
                        if (Physics.Raycast(GetComponent<Camera>().ScreenPointToRay(Input.mousePosition), out hit, 1000f, 1 << LayerMask.NameToLayer("Player")))
                        {
                            mHasPlayer = true;
                        }
                        else
                        {
                            if (hit.transform != null)
                                Debug.Log(hit.transform.name);
                        }
                        // Press x becomes the drag anchor, so the first held frame pans from here.
                        mNew2DPos = Input.mousePosition.x;
                    }
                    else if (Input.GetMouseButton(0))
                    {
                        //if the player has the mouse down then they are moving the player
                        if (mHasPlayer)
                        {
                            RaycastHit hit;
                            if (Physics.Raycast(GetComponent<Camera>().ScreenPointToRay(Input.mousePosition), out hit, 1000f, 1 << LayerMask.NameToLayer("Placement")))
                            {
                                // Only x follows the pointer; the player's y and z stay put, then
                                // CheckGhost runs.
                                mPlayerRef.position = new Vector3(hit.point.x, mPlayerRef.position.y, mPlayerRef.position.z);
                                mPlayerRef.GetComponent<PlayerController>().CheckGhost();

                                // Edge scrolling: below 9% or above 91% of the screen width, the
                                // camera moves at mManualPanSpeed units per second. This move does
                                // not apply the pan bounds.
                                if ((camera.WorldToScreenPoint(mPlayerRef.position).x / Screen.width) < 0.09f)
                                {
                                    transform.Translate(-mManualPanSpeed * Time.deltaTime, 0.0f, 0.0f);
                                }
                                else if ((camera.WorldToScreenPoint(mPlayerRef.position).x / Screen.width) > 0.91f)
                                {
                                    transform.Translate(mManualPanSpeed * Time.deltaTime, 0.0f, 0.0f);
                                }
                            }
                        }
                        else if (mNew2DPos != -1)//The player doesn't have the mouse down, we're moving the camera
                        {
                            mOld2DPos = mNew2DPos;
                            mNew2DPos = Input.mousePosition.x;

                            // Negated so content follows the pointer, and normalised by screen
                            // width. Example: a 200 px rightward drag on a 1000 px screen gives
                            // -0.2 * 100 = -20 units.
                            float delta = -(mNew2DPos - mOld2DPos);

                            transform.Translate(((delta) / Screen.width) * mManualPanSpeed, 0, 0);
                            // Clamps to the level's pan range after every manual move.
                            if (transform.position.x > mMaxCamX)
                            {
                                transform.position = new Vector3(mMaxCamX, transform.position.y, transform.position.z);
                            }
                            if (transform.position.x < mMinCamX)
                            {
                                transform.position = new Vector3(mMinCamX, transform.position.y, transform.position.z);
                            }
                        }
                    }
                    else if (Input.GetMouseButtonUp(0))
                    {
                        mHasPlayer = false;
                    }
                }
                    // ////// TOUCH SCREEN CONTROLS ///////
                // The player doesn't have any fingers on the screen, check to see if we have any easing action on the camera
                // Also cancel the panning if they were pinching to zoom in/out
                else if (Input.touchCount == 0)
                {
                    // No fingers down: coast on the speed left by the last flick.
                    if (mEasingSpeed != 0.0f)
                    {
                        transform.Translate(mEasingSpeed, 0.0f, 0.0f);

                        // Easing goes towards zero per frame
                        if (mEasingSpeed > 0.0f)
                        {
                            // Linear decay per second, clamped so it stops at zero rather than
                            // reversing. Example: 2 with decay 20 and dt 0.02 becomes 1.6,
                            // reaching zero after 0.1 s.
                            mEasingSpeed -= mEasingDecayPerSecond * Time.deltaTime;
                            if (mEasingSpeed < 0.0f)
                            {
                                mEasingSpeed = 0.0f;
                            }
                        }
                        else if (mEasingSpeed < 0.0f)
                        {
                            mEasingSpeed += mEasingDecayPerSecond * Time.deltaTime;
                            if (mEasingSpeed > 0.0f)
                            {
                                mEasingSpeed = 0.0f;
                            }
                        }
                        if (transform.position.x > mMaxCamX)
                        {
                            transform.position = new Vector3(mMaxCamX, transform.position.y, transform.position.z);
                        }
                        if (transform.position.x < mMinCamX)
                        {
                            transform.position = new Vector3(mMinCamX, transform.position.y, transform.position.z);
                        }
                    }
                    // Lifting all fingers clears the pinch flag so single-finger input works
                    // again.
                    if (mPinchCanceled)
                    {
                        mPinchCanceled = false;
                    }
                }
                    // The player has one finger on the screen, then check the player controls or camera pan
                else if (Input.touchCount == 1 && !mPinchCanceled)
                {
                    // Old and new x start equal, so the first Moved frame has no jump.
                    if (Input.touches[0].phase == TouchPhase.Began)
                    {
                        //First check if player pressed on the player
                        if (Physics.Raycast(GetComponent<Camera>().ScreenPointToRay(Input.mousePosition), 1000f, 1 << LayerMask.NameToLayer("Player")))
                        {
                            mHasPlayer = true;
                        }

                        mNew2DPos = Input.touches[0].position.x;
                        mOld2DPos = Input.touches[0].position.x;
                    }
                    else if (Input.touches[0].phase == TouchPhase.Moved)
                    {
                        //if the player has the mouse down then they are moving the player
                        if (mHasPlayer)
                        {
                            RaycastHit hit;
                            // Same drag as the mouse path, but the ray comes from the touch
                            // position.
                            if (Physics.Raycast(GetComponent<Camera>().ScreenPointToRay(new Vector3((Input.touches[0].position.x), (Input.touches[0].position.y), 0)),
                                                                                                                                                                  out hit,
                                                                                                                                                                  1000f,
                                                                                                                                                                  1 << LayerMask.NameToLayer("Placement")))

                            {
                                mPlayerRef.position = new Vector3(hit.point.x, mPlayerRef.position.y, mPlayerRef.position.z);
                                mPlayerRef.GetComponent<PlayerController>().CheckGhost();

                                if ((camera.WorldToScreenPoint(mPlayerRef.position).x / Screen.width) < 0.09f)
                                {
                                    transform.Translate(-mManualPanSpeed * Time.deltaTime, 0.0f, 0.0f);
                                }
                                else if ((camera.WorldToScreenPoint(mPlayerRef.position).x / Screen.width) > 0.91f)
                                {
                                    transform.Translate(mManualPanSpeed * Time.deltaTime, 0.0f, 0.0f);
                                }
                            }
                        }
                        else if (mNew2DPos != -1)//The player doesn't have the mouse down, we're moving the camera
                        {
                            mOld2DPos = mNew2DPos;
                            mNew2DPos = Input.touches[0].position.x;

                            // Same scaling and sign as the mouse pan.
                            float delta = -(mNew2DPos - mOld2DPos);

                            transform.Translate(((delta) / Screen.width) * mManualPanSpeed, 0, 0);
                            if (transform.position.x > mMaxCamX)
                            {
                                transform.position = new Vector3(mMaxCamX, transform.position.y, transform.position.z);
                            }
                            if (transform.position.x < mMinCamX)
                            {
                                transform.position = new Vector3(mMinCamX, transform.position.y, transform.position.z);
                            }
                        }
                    }
                    else if ((Input.touches[0].phase == TouchPhase.Ended) || Input.touches[0].phase == TouchPhase.Canceled)
                    {
                        if (!mHasPlayer)
                        {
                            // The last frame's drag delta, scaled like a pan, becomes the coasting
                            // speed used when no fingers remain.
                            mEasingSpeed = -(mNew2DPos - mOld2DPos) / Screen.width * mManualPanSpeed;
                        }
                        mHasPlayer = false;
                    }
                }

                // Count the time towards the idle dialog
                mDialogTimer += Time.deltaTime;
                // Plays the idle line every 15 seconds of manual control. The timer resets even if
                // dialog is busy, so that turn is skipped.
                if (mDialogTimer > mDialogMax)
                {
                    if (!SFXManager.Instance().GetDialogSource().isPlaying)
                    {
                        SFXManager.Instance().PlayDialog("IdleBill", 0.05f, 1.0f);
                    }

                    mDialogTimer = 0;
                }
            }

			//if glide isn't done then glide the camera towards its default position
			else
			{
                Vector3 startMove;

                //Update Pan animation to reflect Saved Position
                if (SaveData.Instance().CurrCamPanPos == Vector3.one)
                {
                    // Without a saved position the glide aims in front of the player at
                    // mPanDistance.
                    startMove = (mPlayerRef.position + new Vector3(mCameraOffset.x, mCameraOffset.y, mPanDistance))
                                        - transform.position;
                }
                else
                {
                    startMove = SaveData.Instance().CurrCamPanPos - transform.position;
                }

				// Units per frame. Example: speed 50 and dt 0.02 give 1 unit, or 9 after
				// DoubleSpeed.
				float stepLength = Time.deltaTime * mIntroPanSpeed * mPanSpeedMul;


				// Squared comparison avoids a square root. The camera takes fixed-length steps and
				// snaps once within one step.
				if(startMove.sqrMagnitude > stepLength * stepLength)
				{
					transform.position += startMove.normalized * stepLength;
				}
				else
				{
					transform.position += startMove;
					// Arrival ends the glide, tells the GUI, and starts the tutorials, all exactly
					// once.
					mCameraPan = false;
					mGUIControl.SkipPan();
                    StartTutorials();
				}
				

			}
		}
	}

	public static void DoubleSpeed()
	{
		// Raises the glide multiplier to 9 until the next Start resets it.
		mPanSpeedMul = 9.0f;
	}

	public bool StartingCamPanActive{
		get{return mCameraPan;}	
	}

    /// <summary>
    /// Only the locked-follow branch checks this; the approach still completes.
    /// </summary>
    public void Stop()
    {
        mStop = true;
    }

    private void StartTutorials()
    {
        // Pausing freezes all camera logic in Update until NextTutorial runs past the last
        // tutorial.
        if (mTutorials.Length > 0 && mTutorials[0] != null)
        {
            GameManager.Instance().SetPause(true);
            mTutorials[mCurrTutorial].Activate();
            ++mCurrTutorial;
        }
    }

    private void NextTutorial()
    {
        // Called through each tutorial's delegate. Example with three: Start shows 0; calls swap 0
        // to 1 and 1 to 2; the next call unpauses and hides 2.
        if (mCurrTutorial < mTutorials.Length && mTutorials[mCurrTutorial] != null)
        {
            mTutorials[mCurrTutorial-1].Deactivate();
            mTutorials[mCurrTutorial].Activate();
            ++mCurrTutorial;
        }
        else
        {
            GameManager.Instance().SetPause(false);
            mTutorials[mCurrTutorial-1].Deactivate();
        }
    }

}
