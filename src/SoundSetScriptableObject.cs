/*
 * Asset grouping the game's sound clips. FlyingElementsManager plays flyingCoins through
 * AudioManager whenever it spawns reward icons.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SoundSet", menuName = "Baloonimals Store/SoundSet")]
public class SoundSetScriptableObject : ScriptableObject {

    public AudioClip button;
    public AudioClip buyWorkshop;
    public AudioClip buyUpgerade;
    public AudioClip buyBonus;
    public AudioClip coackroachKill;
    public AudioClip acceleration;
    public AudioClip loadspeaker;
    public AudioClip buyClothes;
    public AudioClip flyingCoins;
}
