/*
 * Runs a two-fighter duel whose caller must call ManualStart first: it takes the child Player
 * components (first as hero, second as enemy), starts them with their swords, reads the enemy
 * locus points from JSON and pools hit and lethal particle effects. StartPlaying then takes the
 * splines the LocusDrawer has fitted plus a start time. From then on, each ManualUpdate advances
 * the clock and steers both swords toward their locus points at clock times swordSpeed, before
 * updating every player. ManualFixedUpdate gives each fighter the other's center, and OnHit reuses
 * pooled effects in turn.
 */
using System.Collections.Generic;
using Beltelio.HyperCasual;
using UnityEngine;

public class Level : MonoBehaviour
{
    [SerializeField]
    private TextAsset locusJson;

    /// <summary>
    /// Same object as players[0]; Enemy is players[1].
    /// </summary>
    private Player hero;
    private IList<Vector3> enemyLocusPoints;
    private Player[] players;
    private List<ParticleSystem> lethalEffects;
    /// <summary>
    /// Index of the next lethal effect to reuse; wraps at the pool size.
    /// </summary>
    private int lethalEffectIndex;
    private List<ParticleSystem> hitEffects;
    private int hitEffectIndex;

    private bool bladeContact;

    private int seVersion;
    private Player.Settings playerSettings;

    private int heroSwordSeChannelIndex;
    private int enemySwordSeChannelIndex;

    private Vector3 heroSwordTipVelocity;
    private Vector3 enemySwordTipVelocity;

    private Vector3 prevHeroSwordTipPosition;
    private Vector3 prevEnemySwordTipPosition;

    private float swordSpeed;
    private LocusDrawer locusDrawer;
    /// <summary>
    /// Starts at the value given to StartPlaying and grows only while playing; times swordSpeed
    /// gives the time on both loci.
    /// </summary>
    private float time;
    private bool playing;
    private ISpline3d heroLocus;
    private ISpline3d enemyLocus;

    public Player Hero => hero;
    public Player Enemy => players[1];
    public IList<Vector3> EnemyLocusPoints => enemyLocusPoints;

    /// <summary>
    /// Both loci have been run to their ends.
    /// </summary>
    public bool LocusEnded => playing && time * swordSpeed >= Mathf.Max(heroLocus.EndTime, enemyLocus.EndTime);

    /// <summary>
    /// The fighter left standing once the other is dead or out of HP; null while both stand.
    /// </summary>
    public Player Winner
    {
        get
        {
            bool heroDown = hero.Dead || hero.MainHp <= 0f;
            bool enemyDown = Enemy.Dead || Enemy.MainHp <= 0f;
            // Equal flags (both down or both standing) give null. Example: hero HP 0 and enemy
            // alive gives heroDown true and enemyDown false, so Enemy wins.
            return heroDown == enemyDown ? null : heroDown ? Enemy : hero;
        }
    }

    /// <summary>
    /// Starts the fighters (the first is the hero) with their equipment and pools the effects.
    /// </summary>
    public void ManualStart(Player.Settings playerSettings, IVibrator vibrator, LocusDrawer locusDrawer, float swordSpeed, int seVersion,
        Sword heroSwordPrefab, Material heroBladeMaterial, Sword enemySwordPrefab, Material enemyBladeMaterial, Helmet enemyHelmetPrefab,
        ParticleSystem hitEffectPrefab, int hitEffectCapacity, ParticleSystem lethalEffectPrefab, int lethalEffectCapacity)
    {
        this.playerSettings = playerSettings;
        this.swordSpeed = swordSpeed;
        this.locusDrawer = locusDrawer;
        this.seVersion = seVersion;
        // The first Player found under this object becomes the hero; at least two are needed,
        // since players[1] is indexed right after.
        players = GetComponentsInChildren<Player>();
        hero = players[0];
        // The hero gets no helmet, only the enemy receives the helmet prefab.
        hero.ManualStart(this, 0, playerSettings, vibrator, heroSwordPrefab, heroBladeMaterial, null);
        players[1].ManualStart(this, 1, playerSettings, vibrator, enemySwordPrefab, enemyBladeMaterial, enemyHelmetPrefab);
        // The points are only kept here and exposed through EnemyLocusPoints; they are not fitted
        // or drawn.
        enemyLocusPoints = JsonUtility.FromJson<LocusDrawer.LocusData>(locusJson.text).points;
        // Each capacity must be at least one, as OnHit indexes the pool and takes the index modulo
        // its count.
        hitEffects = CreatePool(hitEffectPrefab, hitEffectCapacity);
        lethalEffects = CreatePool(lethalEffectPrefab, lethalEffectCapacity);
    }

    public void EquipHeroSword(Sword swordPrefab, Material bladeMaterial)
    {
        hero.EquipSword(swordPrefab, bladeMaterial);
    }

    /// <summary>
    /// Play starts at the given time on both drawn loci; each sword then runs its locus at the sword
    /// speed.
    /// </summary>
    public void StartPlaying(float startTime)
    {
        // The spline objects are captured now; later AddHeroPoint calls build new ones, so play
        // keeps these until StartPlaying runs again. Both must be non-null, that is, each locus
        // must fit to at least two equalized points.
        heroLocus = locusDrawer.HeroSpline;
        enemyLocus = locusDrawer.EnemySpline;
        time = startTime;
        playing = true;
        foreach (var player in players)
        {
            player.OnStartPlay(player.transform.position);
        }
    }

    public void ManualUpdate(float deltaTime)
    {
        if (playing)
        {
            // Example: time 2 and swordSpeed 1.5 give t = 3 on both loci; each sword gets the
            // offset from its player's position to that point.
            time += deltaTime;
            float t = time * swordSpeed;
            hero.MoveSword(heroLocus.Evaluate(t) - hero.transform.position);
            Enemy.MoveSword(enemyLocus.Evaluate(t) - Enemy.transform.position);
        }
        // Players are updated every frame, even before play starts.
        foreach (var player in players)
        {
            player.ManualUpdate(deltaTime);
        }
    }

    public void ManualFixedUpdate(float deltaTime)
    {
        hero.ManualFixedUpdate(deltaTime, Enemy.CenterPosition);
        Enemy.ManualFixedUpdate(deltaTime, hero.CenterPosition);
    }

    /// <summary>
    /// Plays the next pooled hit effect, or lethal effect, at the contact point.
    /// </summary>
    public void OnHit(Vector3 point, bool lethal)
    {
        // With a capacity of 3 the indices go 0, 1, 2, 0, so the oldest effect is moved and played
        // again.
        var effect = lethal ? lethalEffects[lethalEffectIndex] : hitEffects[hitEffectIndex];
        if (lethal) lethalEffectIndex = (lethalEffectIndex + 1) % lethalEffects.Count;
        else hitEffectIndex = (hitEffectIndex + 1) % hitEffects.Count;
        effect.transform.position = point;
        effect.Play();
    }

    private List<ParticleSystem> CreatePool(ParticleSystem prefab, int capacity)
    {
        var pool = new List<ParticleSystem>();
        for (int i = 0; i < capacity; i++)
        {
            // Parented to the level so the pooled effects live under it.
            pool.Add(Instantiate(prefab, transform));
        }
        return pool;
    }
}
