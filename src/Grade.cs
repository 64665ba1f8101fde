using UnityEngine;

/*
 * --- Grade ---
 *  One step of the upgrade switcher: the label it shows and how many levels a press buys
*/

[System.Serializable]
public class Grade
{
    // Grade
    public string name;     // Label on the switcher
    public int value;       // Levels per press; 0 or less buys as many as the coins allow

    // Constructor
    public Grade()
    {
    }
}
