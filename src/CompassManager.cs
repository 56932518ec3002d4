/*
 * Pools compass markers that are cloned from the Model template under this object. Awake publishes
 * the static Instance and creates five hidden markers. GetCompass hands out the first inactive
 * marker, and adds two more to the pool when none is free. A returned marker stays hidden until
 * the caller activates it, for example through SetDestination.
 */
using System.Collections.Generic;
using UnityEngine;

public class CompassManager : MonoBehaviour
{
    public static CompassManager Instance;

    public CompassUI Model;

    public Sprite HealthyCompass;
    public Sprite PartlyCompass;
    public Sprite DestroyedCompass;


    List<CompassUI> CompassesList = new List<CompassUI>();
    private void Awake()
    {
        Instance = this;
        GenerateCompasses(5);
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    public CompassUI GetCompass()
    {
        foreach (var item in CompassesList)
        {
            if (item.isActiveAndEnabled == false)
            {
                return item;
            }
        }

        GenerateCompasses(2);
        // The last of the two new markers is returned, and the other stays hidden for a later
        // call.
        return CompassesList[CompassesList.Count-1];
    }


    void GenerateCompasses(int count)
    {
        for (int i = 0; i < count; i++)
        {
            var _Compass = GenerateCompass();
            CompassesList.Add(_Compass);
        }
    }


    CompassUI GenerateCompass()
    {
        var _Compass = Instantiate<CompassUI>(Model, transform);

        _Compass.gameObject.SetActive(false);
        return _Compass;
    }
}
