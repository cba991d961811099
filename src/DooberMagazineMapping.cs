/*
 * An inspector-edited table from doober type to shell data. The lookup returns the first entry of
 * the requested type that has shell data, or null. Entries with null shell data are skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DooberMagazineMapping : MonoBehaviour
{
    public enum DooberType
    {
        Coin,
        PachinkoCoin_INVALID,
        FTUECoin,
        CoinLight
    }

    [Serializable]
    public class DooberShellEntry
    {
        public DooberType type;
        public DooberShellData shellData;
    }

    public List<DooberShellEntry> dooberShells = new List<DooberShellEntry>();

    public DooberShellData getDooberShellData(DooberType type)
    {
        foreach (var entry in this.dooberShells)
        {
            if (entry.type == type && entry.shellData != null)
            {
                return entry.shellData;
            }
        }
        return null;
    }
    
}
