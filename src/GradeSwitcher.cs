/*
 * Cycles through a list of grades on each button press, shows the current name, and lets
 * MainScript recompute workshops and buttons for the new value.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GradeSwitcher : MonoBehaviour
{
    public Text gradeText;
    int gradeIndex = 0;
    public List<Grade> grades = new List<Grade>();
    MainScript main;
    // Use this for initialization
    void Start()
    {
        main = Camera.main.GetComponent<MainScript>();
        gradeText.text = grades[gradeIndex].name;
    }

    public void SwitchGrade()
    {
        // Wraps to the first grade after the last; the list must not be empty.
        gradeIndex++;
        if (gradeIndex >= grades.Count)
        {
            gradeIndex = 0;
        }
        gradeText.text = grades[gradeIndex].name;

        main.UpdateWorkshopsParametres();
        main.UpgradeButtons();
    }

    public int GetGrade()
    {
        return grades[gradeIndex].value;
    }

    public string GetGradeName()
    {
        return grades[gradeIndex].name;
    }
}
