using UnityEngine;

/*
 * --- Grade ---
 *  Used to store information about an Student's grade
*/

[System.Serializable]
public class Grade
{
    // Grade
    public string name;     // Course name
    public int value;       // Grade value

    // Constructor
    public Grade()
    {
    }
}
