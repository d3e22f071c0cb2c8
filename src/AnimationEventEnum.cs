/*
 * What a timeline event does: an attack (its value is the attack id the fight uses, Attack1 = 0),
 * a block or a stun. The names double as the fighters' animation names.
 */
public enum AnimationEventEnum
{
    Attack1,
    Attack2,
    Attack3,
    Attack4_BamboStick,
    Attack5_Samurai,
    Attack6_SwordAndSheild,
    Attack7_Dagger,
    Attack8_BlackSticks,
    Attack9_BillyStick,
    Attack10_Uzi,
    Attack11_Revolver,
    Block,
    Stun
}
