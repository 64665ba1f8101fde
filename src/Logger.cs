/*
 * The ads code's log: each line goes to the Unity console.
 */
using UnityEngine;

public class Logger
{
    static Logger instance;

    public static Logger Instance()
    {
        if (instance == null)
        {
            instance = new Logger();
        }
        return instance;
    }

    public void Log(string message)
    {
        Debug.Log(message);
    }
}
