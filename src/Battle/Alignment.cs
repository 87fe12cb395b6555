/*
 * Orders two alignments as angles on a circle: 0 when they are equal or either is BALANCED,
 * otherwise by which way the shorter turn goes.
 */
using UnityEngine;

namespace Battle
{
    public class Alignment
    {
        public Alignment()
        {
            
        }

        //debug
        public static void Test()
        {
        }

        public static int Compare(AlignmentType typeA, AlignmentType typeB)
        {
            if (typeA == typeB)
                return 0;

            if (typeA == AlignmentType.BALANCED || typeB == AlignmentType.BALANCED)
                return 0;

            // DeltaAngle gives the shortest signed turn from A to B; from 0 to 90 it is 90, so A
            // ranks -1.
            float angle = Mathf.DeltaAngle((int)typeA, (int)typeB);
            if (angle > 0)
                return -1;
            else
                return 1;
        }
    }
}
