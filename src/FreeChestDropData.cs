/*
 * Serialized game data: an array of drop entries (type, min, max, id and a rate limited to 0–100
 * in the inspector) plus a byte amount.
 */
using System;
using UnityEngine;
using Yoonity;

public class FreeChestDropData : AbsGameData
{
    [Serializable]
    public class FreeChestDrop
    {
        public byte type;
        public short min;
        public short max;
        public string id;
        [Range(0, 100)]
        public int rate;
    }

    [SerializeField, BetterArrayDrawer]
    public FreeChestDrop[] data;

    [SerializeField]
    public byte amount;
}
