/*
 * Computes the aux send for a box sized by the transform's world scale: full inside, fading
 * linearly to zero across a band rollOffDistance wide inside the faces.
 */
using System;
using UnityEngine;



public class AkBoxEnvironment : AkAuxSend
{
	public override float GetAuxSendValueForPosition(Vector3 in_pos)
	{
        Vector3 offset = in_pos - this.transform.position;
        offset.x = Math.Abs(offset.x);
        offset.y = Math.Abs(offset.y);
        offset.z = Math.Abs(offset.z);
        Vector3 halfSize = this.transform.lossyScale / 2f;
        // Clamping to the half size makes a point beyond a face score like one lying on it.
        Vector3 clampedOffset = Vector3.Min(offset, halfSize);
        Vector3 innerHalfSize = halfSize - new Vector3(this.rollOffDistance, this.rollOffDistance, this.rollOffDistance);
        float axisOffset = this.rollOffDistance;
        float axisInner = 0.0f;

        // Axes are tested in the order x, z, y, and only the first one inside the band is used.
        // Example: scale 10 and rollOff 2 give half 5 and inner 3, so an x offset of 4 yields 1 -
        // (4 - 3) / 2 = 0.5.
        if (clampedOffset.x > innerHalfSize.x)
        {
            axisOffset = clampedOffset.x;
            axisInner = innerHalfSize.x;
        }
        else if (clampedOffset.z > innerHalfSize.z)
        {
            axisOffset = clampedOffset.z;
            axisInner = innerHalfSize.z;
        }
        else if (clampedOffset.y > innerHalfSize.y)
        {
            axisOffset = clampedOffset.y;
            axisInner = innerHalfSize.y;
        }

        // If no axis reached the roll-off band, axisInner is still 0, so the send is full.
        if (axisInner == 0f)
            return 1f;
        return 1f - (axisOffset - axisInner) / this.rollOffDistance;
    }
}
