/*
 * Builds evenly spaced X coordinates once in Awake and shuffles them, so each ship ID maps to its
 * own lane; in boss levels lanes follow ID order instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShipDestinationManager : MonoBehaviour {
    public static ShipDestinationManager Instance;

    public float MinXCoord;
    public float MaxXCoord = 500f;
    public float DistBetweenXCoord = 20f;

    public List<float> XCoordList { get; private set; }

    void Awake()
    {
        Instance = this;

        XCoordList = new List<float>();
        // With Min 0, Max 500 and spacing 20 the bound is 25, giving 0 to 480; a bound of 25.5
        // (Max 510) adds a 26th entry at 500.
        for (int i = 0; i < (MaxXCoord - MinXCoord) / DistBetweenXCoord; i++)
        {
            XCoordList.Add(MinXCoord + i * DistBetweenXCoord);
        }

        RandomizeXCoords();
    }

    public void RandomizeXCoords()
    {
        // Swaps each slot with a random slot from the whole list, so entries stay distinct but not
        // every order is equally likely.
        for (int i = 0; i < XCoordList.Count; i++)
        {
            float Tmp = XCoordList[i];
            int Rand = Random.Range(0, XCoordList.Count);
            
            XCoordList[i] = XCoordList[Rand];
            XCoordList[Rand] = Tmp;
        }
    }

    /// <summary>
    /// Outside boss levels ShipID must be below XCoordList.Count.
    /// </summary>
    public float GetXCoord(int ShipID)
    {
        if (GamemodeManager.Instance.IsBossLevel)
            return MinXCoord + ShipID * DistBetweenXCoord;

        return XCoordList[ShipID];
    }
}
