/*
 * Holds the three tuning gains of a PID controller as serializable fields.
 */
using System;
using UnityEngine;

[Serializable]
public class PidSettings
{
    public float kp;
    public float ki;
    public float kd;
}
