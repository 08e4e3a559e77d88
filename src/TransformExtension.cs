/*
 * Extension methods for Transform that list or destroy its direct children and reset local scale,
 * position and rotation, plus an int range check.
 */
using UnityEngine;
using System;

public static class TransformExtension
{
    // Get all children as Transform[] array
    public static Transform[] GetallChilds(this Transform trans)
    {
        Transform[] allChildren = new Transform[trans.childCount];

        // Only direct children are collected, in sibling order.
        for(int i=0;i<trans.childCount;i++)
        {
            allChildren[i] = trans.GetChild(i);
        }

        return allChildren;
    }


    // Destroy All Child
    public static void ClearallChilds(this Transform trans)
    {
        // Destroy is deferred to frame end, so childCount stays fixed and every child is reached.
        for(int i=0;i<trans.childCount;i++)
        {
            UnityEngine.Object.Destroy(trans.GetChild(i).gameObject);
        }
    }

    // Reset local scale
    public static void ResetScale(this Transform trans)
    {
        trans.localScale = Vector3.one;
    }

    // Reset localPosition
    public static void ResetPosition(this Transform trans)
    {
        trans.localPosition = Vector3.zero;
    }

    // Reset localEulerAngles
    public static void ResetRotation(this Transform trans)
    {
        trans.localEulerAngles = Vector3.zero;
    }
    

    // Integer value is between no1 and no2
    public static bool isBetween(this int val, int no1, int no2)
    {
        //Handle Backwards
        if (no1 > no2) { int temp = no2; no2 = no1; no1 = temp; }

        // Half-open range: isBetween(5, 10, 5) swaps bounds to 5..10, so 5 is true and 10 false.
        if (val >= no1 && val < no2)
        {
            return true;
        }
        else
            return false;
    }

}
