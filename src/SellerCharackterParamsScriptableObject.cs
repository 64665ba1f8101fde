/*
 * Asset holding the seller character's base sprite, background sprite and list of upgrade objects.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SellerCharackterParams", menuName = "Baloonimals Store/SellerCharackterParams")]
public class SellerCharackterParamsScriptableObject : ScriptableObject {

    [Header("Базовый спрайт персонажа")]
    public Sprite baseCharSprite;

    [Header("Фон персонажа")]
    public Sprite backSprite;

    public UpgradeObj[] upgrades;

}
