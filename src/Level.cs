/*
 * Serializable per-level data: references to the four vehicles and their parking spots, the task
 * list and a progress index. InitializeLevel fills the references from a level object's children,
 * and areAllTasksComplete reads progress from m_Tasks.
 */
using UnityEngine;
using System;

[Serializable]
public class MyGameobjectTransform
{
    public Transform m_Transform;
    public bool shouldMove;
}

[Serializable]
public class Level
{
    #region Variables
    /// <summary>
    /// Created at declaration so the forwarding properties below have an object to write into.
    /// </summary>
    public MyGameobjectTransform CrusherObjectTransform = new MyGameobjectTransform();
    public MyGameobjectTransform CraneObjectTransform = new MyGameobjectTransform();
    public Transform m_CarTransform;
    public Transform m_DumperTransform;
    public GameObject CrusherParking;
    public GameObject CraneParking;
    
    public GameObject CarParking;
    public GameObject DumperParking;
    public Task[] m_Tasks;
    public int currentTaskNo;
    public bool hasCrusher;
    public bool hasCrane;
    public bool hasCar;
    public bool hasDumper;
    #endregion

    #region ForwardingProperties
    public Transform m_CrusherTransform
    {
        set
        {
            CrusherObjectTransform.m_Transform = value;
        }
        get
        {
            return CrusherObjectTransform.m_Transform;
        }
    }

    public Transform m_CraneTransform
    {
        set
        {
            CraneObjectTransform.m_Transform = value;
        }
        get
        {
            return CraneObjectTransform.m_Transform;
        }
    }

    public bool ShouldCrusherMove
    {
        set
        {
            CrusherObjectTransform.shouldMove = value;
        }
        get
        {
            return CrusherObjectTransform.shouldMove;
        }
    }
    public bool ShouldCraneMove
    {
        set
        {
            CraneObjectTransform.shouldMove = value;
        }
        get
        {
            return CraneObjectTransform.shouldMove;
        }
    }
    #endregion 

    #region PublicVariables
    public bool areAllTasksComplete
    {
        get
        {
            // Example: with two tasks followed by Task.none, currentTaskNo 2 gives true, 1 gives
            // false, and -1 gives false through the guard; an index at or past the array length
            // throws.
            if (m_Tasks != null && currentTaskNo > -1)
            {
                return m_Tasks[currentTaskNo] == Task.none;
            }
            else
            {
                return false;
            }
        }
    }


    #endregion

    #region PublicMethods
    public void InitializeLevel(GameObject Level)
    {
        // Resets progress so areAllTasksComplete reports false until a task index is set.
        currentTaskNo = -1;
        // Children must be ordered crusher, crane, car, dumper, then their four parking spots, so
        // the level object needs at least eight children or GetChild throws.
        m_CrusherTransform = Level.transform.GetChild(0);
        m_CraneTransform = Level.transform.GetChild(1);
        m_CarTransform = Level.transform.GetChild(2);
        m_DumperTransform = Level.transform.GetChild(3);
        CrusherParking = Level.transform.GetChild(4).gameObject;
        CraneParking = Level.transform.GetChild(5).gameObject;
        CarParking = Level.transform.GetChild(6).gameObject;
        DumperParking = Level.transform.GetChild(7).gameObject;
        ShouldCrusherMove = false;
        ShouldCraneMove = false;
    }
    #endregion
 
}
