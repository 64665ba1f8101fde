/*
 * Asset listing the sprites of the available character skins.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ScinCharSet", menuName = "Baloonimals Store/ScinCharSet")]
public class CharSetScriptableObject : ScriptableObject {

    public Sprite[] scins;

}
