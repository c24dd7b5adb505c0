using System.Collections.Generic;
using UnityEngine;

public class Level : MonoBehaviour
{
    [SerializeField]
    private TextAsset locusJson;

    private Player hero;
    private IList<Vector3> enemyLocusPoints;
    private Player[] players;
    private List<ParticleSystem> lethalEffects;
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
}
