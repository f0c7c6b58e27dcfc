using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class BFG
{
    /// <summary>
    /// Native functions linked into the player. They are absent in the editor, which is why every
    /// call below is guarded.
    /// </summary>
    [DllImport("__Internal")] private static extern void _logEvent(string eventName);
    [DllImport("__Internal")] private static extern void _logEventWithParams(string eventName, string parms);
    [DllImport("__Internal")] private static extern void _activateMoreGames();
    [DllImport("__Internal")] private static extern void _activateRating();
    [DllImport("__Internal")] private static extern void _activateAds();
    [DllImport("__Internal")] private static extern void _deactivateAds();
    [DllImport("__Internal")] private static extern void _activateSplash();
    [DllImport("__Internal")] private static extern void _activateSupport();
    [DllImport("__Internal")] private static extern void _buyFullGame();
    [DllImport("__Internal")] private static extern void _tellAFriend();

	/// <summary>
	/// Log an event.
	/// </summary>
	/// <param name="eventName">Event name. </param>
	public static void logEvent(string eventName)
	{
        // In the editor the event is dropped silently.
        if (!Application.isEditor)
        {
            _logEvent(eventName);
        }
	}

	/// <summary>
	/// Log an event with params.
	/// </summary>
	/// <param name="eventName">Event name.</param>
	/// <param name="parms">Parms. These are serialized and comma delimited. </param>
	public static void logEventWithParams(string eventName, Dictionary<string,string>parms)
	{
        // Pairs are joined as key,value. For example {a:1, b:2} gives "a,1,b,2". An empty
        // dictionary sends an empty string. Commas inside keys or values cannot be told apart from
        // separators.
        string parmString = string.Empty;

        foreach (KeyValuePair<string, string>pair in parms) {
            parmString += pair.Key;
            parmString += ",";
            parmString += pair.Value;
            parmString += ",";
         }

        if (parmString.Length > 0)
        {
            // Drops the trailing comma added after the last value.
            parmString = parmString.Substring(0, parmString.Length - 1);
        }

        // The string is still built in the editor but never sent.
        if (!Application.isEditor)
        {
            _logEventWithParams(eventName, parmString);
        }
	}

    /// <summary>
    /// Activate more games.
    /// </summary>
    public static void activateMoreGames()
    {
        if (!Application.isEditor)
        {
            _activateMoreGames();
        }
    }

    /// <summary>
    /// Activate rating.
    /// </summary>
    public static void activateRating()
    {
        if (!Application.isEditor)
        {
            _activateRating();
        }
    }

    /// <summary>
    /// Activate splash.
    /// </summary>
    public static void activateSplash()
    {
        if (!Application.isEditor)
        {
            _activateSplash();
        }
    }

    /// <summary>
    /// Activate ads.
    /// </summary>
    public static void activateAds()
    {
        if (!Application.isEditor)
        {
            _activateAds();
        }
    }

    /// <summary>
    /// Deactivate ads.
    /// </summary>
    public static void deactivateAds()
    {
        if (!Application.isEditor)
        {
            _deactivateAds();
        }
    }

    /// <summary>
    /// Activates support. 
    /// </summary>
    public static void activateSupport ()
    {
        if (!Application.isEditor)
        {
            _activateSupport();
        }
    }

    /// <summary>
    /// Buys the full game.
    /// </summary>
    public static void buyFullGame()
    {
        if (!Application.isEditor)
        {
            _buyFullGame();
        }
    }


    /// <summary>
    /// Tells a friend.
    /// </summary>
    public static void tellAFriend()
    {
        if (!Application.isEditor)
        {
            _tellAFriend();
        }
    }
}
