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
    int gridIterator = 0;
    public List<Grade> grades = new List<Grade>();
    MainScript main;
    // Use this for initialization
    void Start()
    {
        main = Camera.main.GetComponent<MainScript>();
        gradeText.text = grades[gridIterator].name;
    }

    public void SwitchGrade()
    {
        // Wraps to the first grade after the last; the list must not be empty.
        gridIterator++;
        if (gridIterator >= grades.Count)
        {
            gridIterator = 0;
        }
        gradeText.text = grades[gridIterator].name;

        main.UpdateWorkshopsParametres();
        main.UpgradeButtons();
    }

    public int GetGrade()
    {
        return grades[gridIterator].value;
    }

    public string GetGradeName()
    {
        return grades[gridIterator].name;
    }
}
