/*
 * Payload passed to MyEventManager event handlers. Each constructor fills one field and leaves the
 * others at their defaults, so a handler should read only the field the event's raiser set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

//------------------------------------------------------------------
[System.Serializable]
public class MyEventData
{
    public int param_int;
    public float param_float;
    public string param_string;
    public Vector2 param_v2;
    /// <summary>
    /// Empty payload for events that carry no data.
    /// </summary>
    public MyEventData()
    {

    }
    public MyEventData(int param_int)
    {
        this.param_int = param_int;
    }
    public MyEventData(float param_float)
    {
        this.param_float = param_float;
    }
    public MyEventData(string param_string)
    {
        this.param_string = param_string;
    }
    public MyEventData(Vector2 param_v2)
    {
        this.param_v2 = param_v2;
    }
}
