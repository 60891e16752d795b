/*
 * Serializable on/off switches for attendance features, each starting disabled.
 */
using System;

[Serializable]
public class AttendanceFunctions
{
    public bool Enable = false;
    public bool Monthly25DRewards = false;
    public bool Accumulation30DRewards = false;
    public bool Keep10DRewards = false;
    public bool DailyWheelLottery = false;
}
