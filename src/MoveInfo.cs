using System;
using UnityEngine;

/// <summary>
/// The movement of a ship or drone: its destination, warp state and current position and angle.
/// </summary>
public class MoveInfo
{
    /// <summary>
    /// World units per second.
    /// </summary>
    public const double Speed = 1d;

    private SetNewDest _newDest;

    public bool IsWarping { get; set; }
    public WarpingState WarpingState { get; set; }
    public MoveParameter CurrentParameter = new MoveParameter();

    /// <summary>
    /// The destination; setting it points the movement there.
    /// </summary>
    public SetNewDest NewDest
    {
        get { return _newDest; }
        set
        {
            _newDest = value;
            if (value != null)
            {
                CurrentParameter.DestPosition = new PointD(value.X, value.Y);
            }
        }
    }

    /// <summary>
    /// True when the object is at its destination.
    /// </summary>
    public bool IsFinishPoint()
    {
        return CurrentParameter.CurrentPosition.x == CurrentParameter.DestPosition.x
            && CurrentParameter.CurrentPosition.y == CurrentParameter.DestPosition.y;
    }

    /// <summary>
    /// Moves one frame toward the destination and turns to face it.
    /// </summary>
    public void UpDate()
    {
        if (IsFinishPoint())
        {
            return;
        }
        var current = CurrentParameter.CurrentPosition;
        var dest = CurrentParameter.DestPosition;
        var dx = dest.x - current.x;
        var dy = dest.y - current.y;
        var distance = Math.Sqrt(dx * dx + dy * dy);
        var step = Speed * Time.deltaTime;
        CurrentParameter.CurrentAngle = Math.Atan2(-dx, dy) * 180 / Math.PI;
        if (step >= distance)
        {
            CurrentParameter.CurrentPosition = new PointD(dest.x, dest.y);
        }
        else
        {
            CurrentParameter.CurrentPosition = new PointD(current.x + dx / distance * step, current.y + dy / distance * step);
        }
    }
}
