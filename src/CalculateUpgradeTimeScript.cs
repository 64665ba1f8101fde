/*
 * Estimates how long a workshop needs to earn the price of the next workshop when it also buys
 * upgrades along the way. It also searches for the price that makes that time match a target.
 * _Calculatetime makes the estimate with help from CalculateIntegral, and CalculatePrice calls it
 * repeatedly. The context-menu methods only log results in the editor.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class CalculateUpgradeTimeScript : MonoBehaviour {

    public WorkshopScript workshopObj1;
    public WorkshopScript WorkshopObj2;

    public static float CalculateTime(WorkshopScript workshop, WorkshopScript nextWorkshop) {

        int level;
        return _Calculatetime(workshop, nextWorkshop.buildingCost, out level);

    }

    [ContextMenu("CalculateTime")]
    public void Calc() {

        int level;
        float result = _Calculatetime(workshopObj1, WorkshopObj2.buildingCost, out level);

        Debug.Log("Calculated time "+result+" l="+level);

    }

    [ContextMenu("CalculateAllTimes")]
    public void  CalculateAllTimes() {

        List<WorkshopScript> workshops = GetComponent<MainScript>().workshops;

        workshops.Sort((a,b)=> a.workshopLevel < b.workshopLevel ? -1: 1);

        for (int i = 0; i < workshops.Count-1; ++i) {
            Debug.Log("Time to open "+i+" "+CalculateTime(workshops[i], workshops[i+1]));
        }




    }


    /// <summary>
    /// Total time for l upgrades is the integral of UpgradeCost over MoneyPerSecondInternal from 0
    /// to l, plus price over the income at level l. l grows while the total keeps falling, and the
    /// method returns the least total and its l.
    /// </summary>
    static float _Calculatetime(WorkshopScript workshop, double price, out int l) {

        l = 0;
        float result = (float)(price / workshop.MoneyPerSecondInternal(l));
        float prev = 2f * result;

        while (result < prev) {
            l++;
            prev = result;

            result = CalculateIntegral(x => (float)(workshop.UpgradeCost(x) / workshop.MoneyPerSecondInternal(x)), 0, l) + (float)(price / workshop.MoneyPerSecondInternal(l));
        }

        l--;
        return prev;

    }

    public void Calc2(WorkshopScript workshop) {

        for (int i = 1; i < 50; ++i) {
        }

    }

    /// <summary>
    /// Вычисляет цену, накопление которой займёт desiredTime
    /// </summary>
    /// <param name="desiredTime">Требуемое время, часов</param>
    public static double CalculatePrice(WorkshopScript workshop, WorkshopScript nextWorkshop, float desiredTime) {

        double result = nextWorkshop.buildingCost;
        double l = 0;
        if (desiredTime < 1.0f) desiredTime = 1.0f;
        desiredTime *= 3600f;
        if (result < 1000.0) result = 1000.0;

        int level;
        float time = _Calculatetime( workshop, result, out level);

        // Doubling brackets the answer: l keeps the last price whose time stayed below
        // desiredTime, and result keeps the first price that reached it.
        while (time < desiredTime) {
            l = result;
            result *= 2.0;
             time = _Calculatetime(workshop, result, out level);

        }

        // isPrecise is evaluated only here. Unless the bracket already lands within 5 percent, all
        // 30 halvings run, which narrows the range about a billion times.
        bool isPrecise = Mathf.Abs(1f - time / desiredTime) < 0.05f;

        double left = l, right = result;

        int count = 0;

        while (!isPrecise && count++ < 30) {

            float time2 = _Calculatetime(workshop, result, out level);

            
            result = (left + right) / 2.0;
            time = _Calculatetime(workshop, result, out level);

            if (time < desiredTime) left = result;
            else right = result;

        }

        return result;

    }



    public static float CalculateIntegral(Func<float,float> f, float x1, float x2) {

        float dx = x1;
        // This is a left Riemann sum over about 1000 slices. For bounds 0 and 3 the step is 0.003,
        // f is summed at 0, 0.003, 0.006 and so on, and the sum is multiplied by 0.003. The
        // 0.000001 floor keeps equal bounds from looping forever.
        float step = Mathf.Max((x2 - x1) / 1000, 0.000001f);
        float result = 0;

        while(dx <= x2) {
            result += f(dx);
            dx += step;
        }

        result *= step;

        return result;
    }

}
