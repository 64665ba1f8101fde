/*
 * Asset tuning the speed-up from tapping: its strength, its duration, how much each tap adds and
 * how fast it falls back.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "touchParams", menuName = "Baloonimals Store/touchParams")]
public class touchParamsScriptableObject : ScriptableObject {

    [Header("Ускорение от пальца")]
    public float touchPower = 2.0f;

    [Header("Время на которое ускоряется")]
    public float touchPowerTime = 1f;

    [Header("Сколько прибавляется к тачу")]
    public float touchPowerInc = 0.35f;

    [Header("Как быстро откатывается")]
    public float touchPowerReInc = 0.5f;

}
