using UnityEngine;
using NodeEditorFramework.Utilities;
using NodeEditorFramework.IO;
using NodeEditorFramework;
using NodeEditorFramework.Standard;
using System;

/// <summary>
/// Identifies a room by its counter id so it can be serialized and compared without holding the
/// node itself.
/// </summary>
[System.Serializable]
public class RoomReference
{
    /// <summary>
    /// -1 is the default when no room is set; ids handed out by the canvas start at the counter's
    /// value.
    /// </summary>
    public int roomCounterId = -1;

    public RoomReference(int roomCounterId = -1)
    {
        this.roomCounterId = roomCounterId;
    }

    /// <summary>
    /// Equality is by id only, so two separate references to the same room compare equal.
    /// </summary>
    public override bool Equals(System.Object obj)
    {
        // If parameter is null or of another type return false.
        if (obj == null || this.GetType() != obj.GetType())
        {
            return false;
        }

        // Return true if the fields match:
        return (roomCounterId == ((RoomReference)obj).roomCounterId);
    }

    /// <summary>
    /// Casting to object inside avoids calling this operator again, which would recurse forever.
    /// </summary>
    public static bool operator ==(RoomReference b1, RoomReference b2)
    {
        // If both are null, or both are same instance, return true.
        if (System.Object.ReferenceEquals(b1, b2))
        {
            return true;
        }

        // If one is null, but not both, return false.
        if (((object)b1 == null) || ((object)b2 == null))
        {
            return false;
        }

        return b1.Equals(b2);
    }

    public static bool operator !=(RoomReference b1, RoomReference b2)
    {
        return !(b1 == b2);
    }

    /// <summary>
    /// Hash is the id itself, consistent with Equals, so references work as dictionary keys.
    /// </summary>
    public override int GetHashCode()
    {
        return roomCounterId;
    }

    public override string ToString()
    {
        return roomCounterId.ToString();
    }
}

/// <summary>
/// Identifies a gate by its counter id, with the same id-only equality rules as RoomReference.
/// </summary>
[System.Serializable]
public class GateReference
{
    public int gateCounterId = -1;

    public override bool Equals(System.Object obj)
    {
        // If parameter is null return false.
        if (obj == null || this.GetType() != obj.GetType())
        {
            return false;
        }

        // Return true if the fields match:
        return (gateCounterId == ((GateReference)obj).gateCounterId);
    }

    /// <summary>
    /// Null-safe: two nulls are equal, one null is never equal to a reference.
    /// </summary>
    public static bool operator ==(GateReference b1, GateReference b2)
    {
        // If both are null, or both are same instance, return true.
        if (System.Object.ReferenceEquals(b1, b2))
        {
            return true;
        }

        // If one is null, but not both, return false.
        if (((object)b1 == null) || ((object)b2 == null))
        {
            return false;
        }

        return b1.Equals(b2);
    }

    public static bool operator !=(GateReference b1, GateReference b2)
    {
        return !(b1 == b2);
    }

    public override int GetHashCode()
    {
        return gateCounterId;
    }

    public override string ToString()
    {
        return gateCounterId.ToString();
    }
}
