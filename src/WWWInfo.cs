/*
 * Wraps a WWW request with flags for asset data, caching and forced skipping. The three-argument
 * constructor sets every field except forceSkip, which stays false.
 */
using UnityEngine;
using System;

[System.Serializable]
public class WWWInfo
{
    public WWW www;
    public bool isAssetData;
    public bool isCached;
    public bool forceSkip;

    public WWWInfo()
    {

    }
    public WWWInfo(WWW _www, bool _isAssetData, bool _isCached)
    {
        www = _www;
        isAssetData = _isAssetData;
        isCached = _isCached;
    }
};
