/*
 * Lists a parent's child transforms in child order, which MapObjectBehaviour uses as its ground
 * markers. It also runs a callback on randomly drawn distinct position indices.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapsGeneratorManager : SingletonNotPersistent<MapsGeneratorManager>
{
    public Transform[] GetPositions(Transform positionParent)
    {
        Transform[] pos = new Transform[positionParent.childCount];

        for (int i = 0; i < positionParent.childCount; i++)
        {
            pos[i] = positionParent.GetChild(i);
        }

        return pos;
    }

    /// <summary>
    /// Draws indices in [0, positionsLength) and redraws any duplicate, calling onHandleSpawn once
    /// per distinct index until maxAmount calls are made.
    /// </summary>
    public void HandleSpawn(int maxAmount, int positionsLength, System.Action<int> onHandleSpawn)
    {
        List<int> usedPositions = new List<int>();

        while (maxAmount > 0)
        {
            int positionIndex = Random.Range(0, positionsLength);

            if (usedPositions.Contains(positionIndex))
                continue;

            usedPositions.Add(positionIndex);

            onHandleSpawn(positionIndex);

            maxAmount--;
        }
    }
}
