/*
 * Drives the ball's visual effects: a timed blink that toggles the mesh renderer and raises
 * OnActionFinished when it ends, a shrinking speed-up burst, skill charge and release effects, and
 * aura and trail changes for rally level and for held speed and attack items. Update runs the
 * blink and sizes the burst, and the public methods are called from outside to switch effects on
 * and off. The item methods share itemState with the two run-out methods. Each pickup must be
 * matched by its run-out before the aura and tails return to their starting look.
 */
using UnityEngine;
using System.Collections;

public class BallFXControl : MonoBehaviour {
	public delegate void OnFinished();
    /// <summary>
    /// Raised once each time a blink reaches lastingTime; BeginBlink arms it again.
    /// </summary>
    public event OnFinished OnActionFinished;
    /// <summary>
    /// Aura tints for the speed item, the attack item, and both held at once.
    /// </summary>
    private Color spdAuraColor = new Color(15f/255.0f, 86f/255.0f, 1f);
    private Color atkAuraColor = new Color(1f, 52f/255.0f, 28f/255.0f);
    private Color MixAuraColor = new Color(215f/255.0f, 32f/255.0f, 1f);
    /// <summary>
    /// 0 means no item, 1 speed only, 2 attack only, 3 both; the Get and RunOut methods move
    /// between these and set the aura to match.
    /// </summary>
    private int itemState = 0;
    
    //time
    public float intervalTime = 0.15f;
    public float lastingTime = 1.0f;
    /// <summary>
    /// Time since BeginBlink, and time since the last renderer flip. isFinished starts false, so
    /// the blink also runs from the first frame until lastingTime passes.
    /// </summary>
    private float _totalTime = 0f;
    private float _totalIntervalTime = 0f;
    
    // fx
    private float initialSpdFXSize = 35;
    private float finalSpdFXSize = 10;
    /// <summary>
    /// Indexed by rally level in UpdateFX, so valid levels are 0 to 5.
    /// </summary>
    private float[] AURA_SIZE = { 12f, 14f, 16f, 18f, 20f, 22f };
    private float[] TRAIL_LENGTH = { 0.25f, 0.35f, 0.45f, 0.55f, 0.65f, 0.75f };
    private float[] TRAIL_WIDTH_START = { 7f, 9f, 11f, 13f, 15f, 17f };
    private float[] TRAIL_WIDTH_END = { 6f, 6.5f, 7f, 7.5f, 8f, 8.5f };
    //flag
	public bool isPaused = false;
    private bool isFinished = false;

    
    // components
    private TrailRenderer tail;
    private TrailRenderer speedTail;
    private TrailRenderer atkTail;
    private ParticleSystem aura;
    private Transform skillChargeVFX;
    private Transform skillReleaseVFX;
    private ParticleSystem SpeedUpVFX;
    private ParticleSystem SpeedUpVFXSub;
    private VFXBallStrike strike;
    private Color initialAuraColor;
    private bool flag_SpeedUp = false;
    private float spdUpTiming;
    private Coroutine spdUpCoroutine;
    private Renderer render;

    void Awake()
    {
        render = transform.FindChild("ball").GetComponent<MeshRenderer>();
        tail = transform.FindChild("tail").GetComponent<TrailRenderer>();
        speedTail = transform.FindChild("speedTail").GetComponent<TrailRenderer>();
        atkTail = transform.FindChild("attackTail").GetComponent<TrailRenderer>();
        aura = transform.FindChild("BallAura").GetComponent<ParticleSystem>();
        skillChargeVFX = transform.FindChild("VFX_SkillCharge");
        skillReleaseVFX = transform.FindChild("VFX_SkillRelease");
        strike = transform.FindChild("VFX_StrikeBall").GetComponent<VFXBallStrike>();
        SpeedUpVFX = transform.FindChild("VFX_SpeedUp").particleSystem;
        SpeedUpVFXSub = transform.FindChild("VFX_SpeedUp").FindChild("SpeedUpAura").particleSystem;
        // Kept so the aura can go back to its starting tint when the last item runs out.
        initialAuraColor = aura.startColor;
    }
	
	void Update ()
    {
        
        if (flag_SpeedUp)
        {
            // Mathf.Lerp clamps its factor, so the burst shrinks from 35 to 10 over the first
            // second after ShowSpeedUpVFX and stays at 10 until the finish coroutine clears the
            // flag. This sits before the pause check so the burst keeps animating while the blink
            // is paused or done.
            SpeedUpVFX.startSize = Mathf.Lerp(initialSpdFXSize, finalSpdFXSize, Time.time - spdUpTiming);  
        }
        if (isFinished || isPaused)
            return;

        _totalTime += Time.deltaTime;
        _totalIntervalTime += Time.deltaTime;
        
        // On the frame lastingTime is reached the blink stops, and later frames return early until
        // BeginBlink clears isFinished.
        if (_totalTime >= lastingTime)
        {
			isFinished = true;
            // The blink can end on either toggle, so the ball is shown again.
            render.enabled = true;
            if (OnActionFinished != null)
            {
                OnActionFinished();
            }
            return;
        }
        
        if (_totalIntervalTime >= intervalTime)
        {
            // Toggling every 0.15s by default over the 1s lasting time gives roughly six or seven
            // flips.
            render.enabled = !render.enabled;
            _totalIntervalTime = 0;
		}
	}

    public void EnableBallVFXs()
    {
        // During play or the ready phase the effects come on at once; in any other state the
        // coroutine staggers them.
        if (MainGameCtrl.instance.state == MainGameCtrl.GAME_STATE.PLAYING || MainGameCtrl.instance.state == MainGameCtrl.GAME_STATE.READY)
        {
            aura.Play();
            transform.FindChild("shadow").gameObject.SetActive(true);
            tail.enabled = true;
        }
        else
        {
            StartCoroutine(EnableBallVFXCoroutine());
        }
    }

    /// <summary>
    /// The aura starts now, the shadow after 3 seconds and the tail a second later, then the
    /// animator is reset to its Init state and turned off.
    /// </summary>
    IEnumerator EnableBallVFXCoroutine()
    {
        aura.Play();
        yield return new WaitForSeconds(3.0f);
        transform.FindChild("shadow").gameObject.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        tail.enabled = true;
        this.GetComponent<Animator>().Play("Init", 0);
        GetComponent<Animator>().enabled = false;
    }

    public void UpdateFX(int rallyLevel)
    {
        // For example rallyLevel 2 gives aura size 16, trail time 0.45 and widths from 11 down to
        // 7.
        aura.startSize = AURA_SIZE[rallyLevel];
        tail.time = TRAIL_LENGTH[rallyLevel];
        tail.endWidth = TRAIL_WIDTH_END[rallyLevel];
        tail.startWidth = TRAIL_WIDTH_START[rallyLevel];
    }
    
    public void BeginBlink()
    {
        // Both timers are reset so a new blink gets the full lastingTime and counts a fresh
        // interval.
        isPaused = false;
        isFinished = false;
		_totalTime = 0;
        _totalIntervalTime = 0;
    }
    
    public void SkillReady()
    {
        skillChargeVFX.gameObject.SetActive(true);
    }

    public void PowerDown()
    {

    }

    public void SkillRelease(float stillTime=0.5f)
    {
        var particleSystems = skillReleaseVFX.GetComponentsInChildren<ParticleSystem>();
        foreach (var p in particleSystems)
        {
            // Each system is primed with stillTime through the unTimeScaledParticle on the release
            // root before it plays.
            skillReleaseVFX.GetComponent<unTimeScaledParticle>().PrepareForPlay(stillTime);
            p.Play();
        }
    }

    public VFXBallStrike GetBallStrike()
    {
        return strike;
    }

    public void ShowSpeedUpVFX()
    {
        SpeedUpVFX.enableEmission = true;
        SpeedUpVFXSub.enableEmission = true;
        flag_SpeedUp = true;
        spdUpTiming = Time.time;
        // A repeat restarts the one-second finish, so the newer burst is not cut short.
        if (spdUpCoroutine != null) StopCoroutine(spdUpCoroutine);
        spdUpCoroutine = StartCoroutine(BallSpeedUpFinishCoroutine(1f));
        
    }
    
    public void GetSpeedItem() //star
    {
		// The plain tail gives way to the item tail; a second speed pickup in state 1 or 3 changes
		// only the tails. For example speed then attack goes from 0 to 1 (speed tint, size 22) and
		// then to 3 (mixed tint, size kept).
		tail.enabled = false;
        speedTail.enabled = true;
        if (itemState == 0)
        {
            aura.startColor = spdAuraColor;
            aura.startSize = 22;
            itemState = 1;
        }
        else if (itemState == 2)
        {
            aura.startColor = MixAuraColor;
            itemState = 3;
        }
    }

	public void GetAtkItem() //sword
    {
		tail.enabled = false;
        atkTail.enabled = true;
        if (itemState == 0)
        {
            aura.startColor = atkAuraColor;
            aura.startSize = 22;
            itemState = 2;
        }
        else if (itemState == 1)
        {
            aura.startColor = MixAuraColor;
            itemState = 3;
        }
    }

	public void SpeedItemRunOut()
    {
        // With both items held the aura falls back to the attack tint; with speed alone the
        // starting size 16, tint and plain tail come back. From states 0 or 2 only the speed tail
        // is turned off.
        if (itemState == 3)
        {
            itemState = 2;
            aura.startColor = atkAuraColor;
        }
        else if (itemState == 1)
        {
            itemState = 0;
			aura.startSize = 16;
            aura.startColor = initialAuraColor;
            tail.enabled = true;
        }
        speedTail.enabled = false;
    }

	public void AtkItemRunOut()
    {
        // Mirrors SpeedItemRunOut: with both items held the aura falls back to the speed tint, and
        // with attack alone the starting look returns.
        if (itemState == 3)
        {
            itemState = 1;
            aura.startColor = spdAuraColor;
        }
        else if (itemState == 2)
        {
            itemState = 0;
			aura.startSize = 16;
			aura.startColor = initialAuraColor;
			tail.enabled = true;
        }
		atkTail.enabled = false;
    }

    /// <summary>
    /// Ends the speed-up burst after t seconds; ShowSpeedUpVFX passes one second.
    /// </summary>
    IEnumerator BallSpeedUpFinishCoroutine(float t)
    {
        yield return new WaitForSeconds(t);
        flag_SpeedUp = false;
        SpeedUpVFX.enableEmission = false;
        SpeedUpVFXSub.enableEmission = false;
    }
}
