/*
 * Holds the app host and the image host as plain data.
 */
using UnityEngine;

public class NetworkHost
{
    public string appHost;
    public string imageHost;
};
