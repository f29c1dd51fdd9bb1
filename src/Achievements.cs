/*
 * Scene components that feed achievements from gameplay events, plus helpers controlling when a
 * golden spirit can be seen. Trigger scripts check the entering collider for a player component,
 * then call Progress, Unlock or CheckItem on static fields of InBetween.Achievements or, in
 * UnlockAchievement, on an achievement looked up by identifier. GoldenSpirit holds the visibility
 * and collection state; the spirit helpers change it only through SetHidden. The IResettable
 * components read their state back in the order they wrote it.
 */
using UnityEngine;


public class AchievementAcceptanceLoops : MonoBehaviour
{
    void OnTriggerEnter2D( Collider2D other )
    {
        // dontaccept needs five steps, so the fifth entry unlocks it.
        if ( other.GetComponent<Player>() )
            InBetween.Achievements.A12_AcceptanceLoops.Progress();
    }
}


public class AchievementDeathless : MonoBehaviour
{
    void OnTriggerEnter2D( Collider2D collider )
    {
        if ( collider.GetComponent<StoryPlayer>() != null )
        {
            // Acceptance unlocks on every entry; Deathless only when the stored "HasDied" value
            // reads "false", which is also the default when the key is absent.
            InBetween.Achievements.A06_Acceptance.Unlock();
            Debug.Log(Startup.m_cloudProvider);
		    Debug.Log(StorageInspector.repository.GetString("HasDied", "false"));
            if (StorageInspector.repository.GetString("HasDied", "false") == "false")
            {
                InBetween.Achievements.A07_Deathless.Unlock();
            }
        }
    }
}


public class AchievementDefyGravity : MonoBehaviour
{
    /// <summary>
    /// The values are gravity angles compared with GetGravityAngle, e.g. Up unlocks only while the
    /// angle is 180.
    /// </summary>
    public enum Direction
    {
        Left = 270,
        Right = 90,
        Up = 180,
        Down = 0
    }    
    public Direction direction;
    
    void OnTriggerEnter2D( Collider2D collider )
    {
        MainPlayer player = collider.GetComponent<MainPlayer>();
        if( player != null && player.GetGravityAngle() == (int) direction )
            InBetween.Achievements.A10_GravityZoneJump.Unlock();
    }
}


public class DisableSpiritOnMovement : MonoBehaviour, IResettable
{
    public GoldenSpirit spirit;
    private Vector3 startPosition;

    void Start()
    {
        startPosition = this.transform.position;
    }

    void Update()
    {
        float distance = (this.transform.position - startPosition).sqrMagnitude;
        // A squared distance of 0.01 means this object moved more than 0.1 units from where it
        // started.
        if ( distance > 0.01f )
        {
            spirit.SetHidden( true );
            // Disabling stops further checks; a restored enabled state re-arms the check against
            // the position taken in Start.
            this.enabled = false;
        }
    }

    public void SaveObjectState( System.IO.BinaryWriter writer )
    {
        writer.Write( this.enabled );
    }

    public void RestoreObjectState( System.IO.BinaryReader reader )
    {
        this.enabled = reader.ReadBoolean();
    }
}


public class GoldenSpirit : MonoBehaviour, IResettable
{
    public bool isHidden = false;
    public int goldenSpiritID = 0;
    /// <summary>
    /// Collection survives hiding, so a collected spirit stays silent even after SetHidden(false).
    /// </summary>
    bool wasCollected = false;

    ParticleSystem myPSystem;
    AudioSource myAudio;
    Transform hopeLight;

    void Awake()
    {
        myPSystem = this.GetComponentInChildren<ParticleSystem>();
        myAudio = this.GetComponent<AudioSource>();
        hopeLight = this.transform.Find("dyn_hopeLight");
    }

    void OnEnable()
    {
        SetHidden( isHidden );
    }

	void Update ()
    {
        float time = Time.time * 5;
        // make the light movement look random by combining 2 movements.
        float a = 2 / (3 - Mathf.Cos( 2 * time ));
        float x = a * Mathf.Cos( time );
        float y = a * Mathf.Sin( 2 * time ) / 2;

        hopeLight.localPosition = new Vector3( x * 0.3f, y * 0.3f, 0f );
	}

    public void SetHidden( bool hidden )
    {
        isHidden = hidden;
        if ( isHidden || wasCollected )
        {
            if (myPSystem.isPlaying)  myPSystem.Stop();
            if (myAudio.isPlaying)    myAudio.Stop();
        }
        else
        {
            if (!myPSystem.isPlaying) myPSystem.Play();
            if (!myAudio.isPlaying)   myAudio.Play();
        }
    }

    void OnTriggerEnter2D( Collider2D other )
    {
        if ( isHidden == false && !wasCollected && other.GetComponent<Player>() )
        {
            wasCollected = true;
            SetHidden( true );
            // goldenSpiritID is the checklist item; spirits sharing an ID count as one.
            InBetween.Achievements.A15_GoldenSpirits.CheckItem( goldenSpiritID );
            AudioManager.Instance().Play2D( "catch-golden-spirit" );
            LightTrigger();
        }
    }

    public void LightTrigger()
    {
        LightFade.FadeIn(0, 0.2f, 0, delegate()
        {
            LightFade.FadeOut(0, 1f, 0, delegate()
            {

            });
        });
    }

    public void SaveObjectState( System.IO.BinaryWriter writer )
    {
        writer.Write( this.isHidden );
        writer.Write( this.wasCollected );
    }

    public void RestoreObjectState( System.IO.BinaryReader reader )
    {
        // Reads in the order SaveObjectState wrote, then SetHidden reapplies particles and audio.
        this.isHidden = reader.ReadBoolean();
        this.wasCollected = reader.ReadBoolean();
        SetHidden( this.isHidden );
    }
}


public class HideSpiritByProximity : MonoBehaviour
{
    public GoldenSpirit spirit;
    public float minRevealDistance;

    void Update()
    {
        var distance = Vector3.Distance( this.transform.position, spirit.transform.position );
        // Runs every frame, so while enabled it overrides other show or hide calls on the same
        // spirit.
        if( distance >= minRevealDistance )
        {
            spirit.SetHidden( false );
        }else{
            spirit.SetHidden( true );
        }
    }
}


public class ShowSpirit : MonoBehaviour
{
    public GoldenSpirit spirit;

    void OnTriggerEnter2D( Collider2D other )
    {
        if ( other.GetComponent<Player>() )
            spirit.SetHidden( false );
    }
}


public class ShowSpiritOnTrigger : MonoBehaviour, ITriggerable
{
    public GoldenSpirit spirit;
    public float revealTime;
    float revealCounter = 0f;

    public void Trigger( bool activated )
    {
        if ( activated )
        {
            spirit.SetHidden( false );
            revealCounter = revealTime;
        }
    }

    void Update()
    {
        // The counter starts at 0, so the spirit is hidden on the first frame; with revealTime 3
        // it stays shown about 3 seconds after activation. Deactivation is ignored.
        revealCounter = Mathf.MoveTowards( revealCounter, -1, Time.deltaTime );
        if ( revealCounter < 0f )
            spirit.SetHidden( true );
    }
}


public class UnlockAchievement : MonoBehaviour, ITriggerable
{
    public enum UnlockCondition
    {
        OnLoad,
        OnTriggered,
        OnTriggerZoneEnter
    }

    [StringDropdown( typeof( InBetween.Achievements ), "Names" )]
    public string achievementID;
    public UnlockCondition unlockCondition = UnlockCondition.OnLoad;

    void Start()
    {
        if ( unlockCondition == UnlockCondition.OnLoad )
        {
            // FindByName matches the identifier; an unknown ID silently does nothing, as in the
            // other two handlers.
            var achievement = Achievement.FindByName( achievementID );
            if ( achievement != null )
                achievement.Unlock();
        }
    }

    public void Trigger( bool activated )
    {
        if ( unlockCondition == UnlockCondition.OnTriggered )
        {
            var achievement = Achievement.FindByName( achievementID );
            if ( achievement != null ) 
                achievement.Unlock();
        }
    }

    void OnTriggerEnter2D( Collider2D other )
    {
        if ( unlockCondition == UnlockCondition.OnTriggerZoneEnter && other.GetComponent<Player>() )
        {
            var achievement = Achievement.FindByName( achievementID );
            if ( achievement != null )
                achievement.Unlock();
        }
    }
}
