/*
 * Stretches a line-shaped bullet's art between two points. The distance becomes the x scale of the
 * first object. With two or three objects, the second is moved to the far end of the line at local
 * x equal to that length, and a third is placed at the start.
 */
using System;
using UnityEngine;


internal class BulletResRefresh
{
    GameObject[] m_BulletResObjs;

    public BulletResRefresh(GameObject[] objs)
    {
        m_BulletResObjs = objs;
    }

    public void RefeshLinkLine(Vector2 beginPos, Vector2 endPos, UnitLeftOrRight lor)
    {
        if (m_BulletResObjs == null)
            return;
        Vector2 movePos =   endPos - beginPos;
        // This is the distance between the points; an offset of (3,4) gives 5.
        float scale = (float)Math.Sqrt(movePos.sqrMagnitude);
        float value_length = 0f;
        value_length = scale;
        RefeshLinkLine(value_length, lor);
    }

    /// <summary>
    /// Layouts exist for one, two or three objects; any other count leaves the objects untouched.
    /// </summary>
    public void RefeshLinkLine(float scale, UnitLeftOrRight lor)
    {
        if (m_BulletResObjs == null)
            return;

        if (m_BulletResObjs.Length == 1)
        {
            m_BulletResObjs[0].transform.localScale = new Vector3(scale, 1, 1);
        }
        else if (m_BulletResObjs.Length == 2)
        {
            m_BulletResObjs[0].transform.localScale = new Vector3(scale, 1, 1);
            m_BulletResObjs[1].transform.localPosition = new Vector3(scale, 0, -1);
            if (lor == UnitLeftOrRight.Right)
            {
                // The end object is rotated only for a right-facing owner.
                m_BulletResObjs[1].transform.localRotation = new Quaternion(0, 0, 180, 0);
            }
        }
        else if (m_BulletResObjs.Length == 3)
        {
            m_BulletResObjs[0].transform.localScale = new Vector3(scale, 1, 1);
            m_BulletResObjs[1].transform.localPosition = new Vector3(scale, 0, -2);
            m_BulletResObjs[2].transform.localPosition = new Vector3(0, 0, -1);
        }
    }

    public void SetActive(bool state)
    {
        if (m_BulletResObjs == null)
            return;
        foreach (var go in m_BulletResObjs)
        {
            go.SetActive(state);
        }
    }
}
