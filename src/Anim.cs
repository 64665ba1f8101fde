/*
 * Serializable value naming an animation and giving its row and frame count.
 */
using System;

[Serializable]
public struct Anim
{
    public string name;

    public int row;

    public int framesCount;
}
