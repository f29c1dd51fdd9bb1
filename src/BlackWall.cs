/*
 * Advances a wall along wallDirection toward the player, backs it off while the player faces it if
 * doesRetreat is set, and kills the player once they are more than deathDistance behind the wall.
 * Every frame it sends hole size, hardness and the player's position to the material's
 * _HoleParameters vector, and sets the audio volume from the player's distance. After a kill,
 * deathFade shrinks the hole and keeps the wall advancing. Save and restore write and read the
 * transform and four floats in the same order, and restore also clears deathFade.
 */
using System.IO;
using UnityEngine;

//Wall of Black
public class BlackWall : MonoBehaviour, IResettable
{
    public Vector2 wallDirection = Vector2.right;
    public Player player;

    public float holeSize = 2.75f;
    public float holeHardness = 0.2f;
    public float deathDistance = 3f;

    public bool doesRetreat = true;

    public float maxRetreatDistance = 10f;
    public float advanceSpeed = 3.5f;
    public float retreatSpeed = 1.5f;
    public float accelerationTime = 0.5f;

    float velocity;
    float velocityChange;

    bool deathFade;

    Renderer myRenderer;


    public float maxAudibleDistance = 10f;
    [Range(0f, 1f)]
    public float maxVolume;
    AudioSource myAudioSource;

    void Awake(){
        myRenderer = GetComponent<Renderer>();
        myAudioSource = GetComponent<AudioSource>();

        // On minimal effects quality, noise from a texture is written into the mesh's vertex
        // colors and the shader is switched to its per-vertex keyword.
        if (Startup.qfxQuality == Startup.QFXQuality.Minimal)
        {
            Mesh m = GetComponent<MeshFilter>().mesh;
            m.colors = new Color[m.vertices.Length];
            m.colors = GetNoiseForVertexColor(76, 76);
            myRenderer.material.DisableKeyword("PERVERTEX_OFF");
            myRenderer.material.EnableKeyword("PERVERTEX_ON");
        }
    }
    void Start()
    {
        if (player == null)
            player = FindObjectOfType<MainPlayer>();
        velocity = 0;
        velocityChange = 0;

        gameObject.layer = LayerMask.NameToLayer("Lighting2D");

        myRenderer.sortingLayerName = "Level";
        myRenderer.sortingOrder = 12;
    }


    void Update()
    {
        // This runs before the freeze check, so the closing effect continues even while objects
        // are frozen.
        if (deathFade)
        {
            // The hole closes at 1 unit per second; from 2.75 it takes 2.75 seconds.
            holeSize = Mathf.MoveTowards(holeSize, 0f, Time.deltaTime * 1f);
            velocity = Mathf.SmoothDamp(velocity, advanceSpeed, ref velocityChange, accelerationTime);
            transform.Translate(Time.deltaTime * velocity * wallDirection, Space.World);
        }

        Vector4 holeInfo = new Vector4(holeSize, holeHardness, player.transform.position.x, player.transform.position.y);
        myRenderer.material.SetVector("_HoleParameters", holeInfo);


        if (LevelManager.Instance().freezeObjects)
        {
            return;
        }
        Vector2 playerPosition = player.transform.position - transform.position;
        float distance = Vector2.Dot(playerPosition, wallDirection);

        // Volume falls off linearly with distance. With maxAudibleDistance 10 and maxVolume 0.8, a
        // player 4 units ahead gives 0.6 × 0.8 = 0.48; 10 or more units gives 0; a player behind
        // the wall gets the full 0.8.
        float myVolume = (Mathf.Clamp((maxAudibleDistance - distance) / maxAudibleDistance, 0f, 1f)) * maxVolume;

        myAudioSource.volume = AudioManager.Instance().AdjustSoundVolume(myVolume);

        // While the player faces against wallDirection and retreat is on, the wall backs off only
        // within maxRetreatDistance and otherwise holds still; in every other case it advances.
        if (Vector2.Dot(player.GetFacing(), wallDirection) < -0.5f && doesRetreat)
        {
            if (distance < maxRetreatDistance)
            {
                // Any forward velocity is dropped at once, so the retreat starts from rest instead
                // of easing out of the advance; these checks apply only when wallDirection has a
                // nonzero x.
                if (wallDirection.x < 0f && velocity > 0f)
                    velocity = 0f;
                if (wallDirection.x > 0f && velocity > 0f)
                    velocity = 0f;

                velocity = Mathf.SmoothDamp(velocity, -retreatSpeed, ref velocityChange, accelerationTime);
                transform.Translate(Time.deltaTime * velocity * wallDirection, Space.World);
            }
        }
        else
        {
            // Likewise, a backward velocity is cleared before the wall accelerates forward again.
            if (wallDirection.x < 0f && velocity < 0f)
                velocity = 0f;
            if (wallDirection.x > 0f && velocity < 0f)
                velocity = 0f;

            velocity = Mathf.SmoothDamp(velocity, advanceSpeed, ref velocityChange, accelerationTime);
            transform.Translate(Time.deltaTime * velocity * wallDirection, Space.World);
        }

        // Kill is called on every frame that this condition holds.
        if (distance < -deathDistance)
        {
            player.Kill(Player.CauseOfDeath.BlackWall);
            deathFade = true;
        }
    }

    /// <summary>
    /// The texture is loaded once and shared by all walls. If it is missing, a warning is logged,
    /// null is returned, and the load is tried again on the next call.
    /// </summary>
    static Texture2D noiseTex = null;
    public static Color[] GetNoiseForVertexColor(int width, int height)
    {
        if (noiseTex == null)
        {
            noiseTex = Resources.Load("T_fx_blackWallNoiseAtlas") as Texture2D;

            if (noiseTex == null)
            {

                Debug.LogWarning("NO mobileNoiseTex found!");
                return null;
            }
        }

        // Reads a width × height block from the texture's bottom-left corner, row by row.
        Color[] pixels = noiseTex.GetPixels(0, 0, width, height);

        return pixels;
    }

    public void SaveObjectState(BinaryWriter writer)
    {
        writer.WriteTransform(transform);
        writer.Write(holeSize);
        writer.Write(holeHardness);
        writer.Write(velocity);
        writer.Write(velocityChange);
    }

    public void RestoreObjectState(BinaryReader reader)
    {
        reader.ReadTransform(transform);
        holeSize = reader.ReadSingle();
        holeHardness = reader.ReadSingle();
        velocity = reader.ReadSingle();
        velocityChange = reader.ReadSingle();

        // deathFade is not saved, so a restore always ends the death fade.
        deathFade = false;
    }
}
