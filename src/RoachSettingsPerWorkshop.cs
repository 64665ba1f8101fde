/*
 * Serializable per-workshop values: a money-giving time and a chance range.
 */
using System;

[Serializable]
public struct RoachSettingsPerWorkshop
{
    public float giveMoneyTime;

    public int chanceRange;
}
