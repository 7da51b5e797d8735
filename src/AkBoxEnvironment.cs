using System;
using UnityEngine;



public class AkBoxEnvironment : AkAuxSend
{
	public override float GetAuxSendValueForPosition(Vector3 in_pos)
	{
        Vector3 vector3_1 = in_pos - this.transform.position;
        vector3_1.x = Math.Abs(vector3_1.x);
        vector3_1.y = Math.Abs(vector3_1.y);
        vector3_1.z = Math.Abs(vector3_1.z);
        Vector3 vector3_2 = this.transform.lossyScale / 2f;
        Vector3 vector3_3 = Vector3.Min(vector3_1, vector3_2);
        Vector3 vector3_4 = vector3_2 - new Vector3(this.rollOffDistance, this.rollOffDistance, this.rollOffDistance);
        float num1 = this.rollOffDistance;
        float num2 = 0.0f;

        // Only the first axis, checked in x, z, y order, whose offset lies past the inner box
        // (half size minus rollOffDistance) sets the falloff.
        if ((double) vector3_3.x > (double) vector3_4.x)
        {
            num1 = vector3_3.x;
            num2 = vector3_4.x;
        }
        else if ((double) vector3_3.z > (double) vector3_4.z)
        {
            num1 = vector3_3.z;
            num2 = vector3_4.z;
        }
        else if ((double) vector3_3.y > (double) vector3_4.y)
        {
            num1 = vector3_3.y;
            num2 = vector3_4.y;
        }

        // If no axis reached the roll-off band, num2 is still 0, so the send is full.
        if ((double) num2 == 0.0)
            return 1f;
        // Linear fade across the band. With scale.x 10, roll-off 2 and offset.x 4, the result is 1
        // - (4 - 3) / 2 = 0.5, falling to 0 at the box face.
        return (float) (1.0 - ((double) num1 - (double) num2) / (double) this.rollOffDistance);
    }
}
